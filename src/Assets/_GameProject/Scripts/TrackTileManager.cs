/*
 * Gives each music track one tile holding three description lines and a length line, and lays the
 * tiles in a row with the current track at x 0. Each tile slides to its place over 0.3 s through
 * its own TransformController. Tiles are built the first time they are needed and are kept after
 * that. Only the length lines are rewritten later, by updateTrackLength when the speed changes.
 * hideAllTrackTiles turns the tiles off, and the next displayTrackTiles turns them back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackTileManager : MonoBehaviour {

	public float tileWidth = 800f;

	private List<GameObject> trackTileList = new List<GameObject>();
	private List<StringDisplayer> trackLengthDisplayerList = new List<StringDisplayer>();

	public void displayTrackTiles(int curTrackIndex, int totalTrackCount, float curSpeedValue)
	{
		// The loop starts at the number of tiles already built, so each tile is made once. A
		// larger totalTrackCount adds only the missing tiles, and a smaller one removes none.
		for (int i = this.trackTileList.Count; i < totalTrackCount; i++)
		{
			GameObject trackTile = new GameObject("TrackTile" + i);
			trackTile.transform.SetParent(this.transform);
			trackTile.AddComponent<TransformController>();
			TrackInfo trackInfo = MusicTrackManager.getTrackInfo(i);
			this.makeLineDisplayer(trackTile, 150).displayString(trackInfo.trackDesc00, 50, TextDirection.center);
			this.makeLineDisplayer(trackTile, 80).displayString(trackInfo.trackDesc01, 50, TextDirection.center);
			this.makeLineDisplayer(trackTile, 0).displayString(trackInfo.trackDesc02, 40, TextDirection.center);
			// Only the length line is kept. Its index in trackLengthDisplayerList matches the
			// tile's track index, which updateTrackLength relies on.
			this.trackLengthDisplayerList.Add(this.makeLineDisplayer(trackTile, -100));
			this.trackTileList.Add(trackTile);
		}

		for (int i = 0; i < this.trackTileList.Count; i++)
		{
			this.trackTileList[i].SetActive(true);
			// With curTrackIndex 2 and tileWidth 800, tile 0 slides to -1600, tile 2 to 0 and tile
			// 3 to 800.
			this.trackTileList[i].GetComponent<TransformController>().setPosition((i - curTrackIndex) * this.tileWidth, 0, 0.3f);
		}
		this.updateTrackLength(curSpeedValue);
	}

	private StringDisplayer makeLineDisplayer(GameObject trackTile, float posY)
	{
		GameObject lineObject = new GameObject("TrackTileLine");
		lineObject.transform.SetParent(trackTile.transform);
		lineObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, posY);

		StringDisplayer lineDisplayer = new StringDisplayer(lineObject);
		lineDisplayer.loadCharImages(TextType.Digit);
		lineDisplayer.loadCharImages(TextType.LowerAlphabet);
		lineDisplayer.loadCharImages(TextType.UpperAlphabet);
		return lineDisplayer;
	}

	public void updateTrackLength(float curSpeedValue)
	{
		for (int i = 0; i < this.trackLengthDisplayerList.Count; i++)
		{
			// The playing time is the track length divided by the speed, rounded to whole seconds.
			// For example, a length of 150 at speed 1.5 gives 100 s, shown as 1 and 40.
			int trackSeconds = Mathf.RoundToInt(MusicTrackManager.getTrackInfo(i).trackLength / curSpeedValue);
			this.trackLengthDisplayerList[i].displayTimeNumber(trackSeconds / 60, trackSeconds % 60, 40, TextDirection.center);
		}
	}

	public void hideAllTrackTiles()
	{
		foreach (GameObject trackTile in this.trackTileList)
		{
			trackTile.SetActive(false);
		}
	}
}

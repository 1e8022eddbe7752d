/*
 * Drives one track of falling note blocks. startTrack maps each SC value in the track to a column
 * and derives sizes and heights from the camera size. Update advances a tick counter by frame time
 * and spawns a group of blocks for each tick found in musicData. It moves all groups down, and it
 * plays (auto play) or discards the groups that pass the hit or end line. In manual play,
 * touchClosestBlock plays the block nearest the touch in the oldest group. Blocks come from a
 * last-in-first-out pool and go back to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundBlockManager : MonoBehaviour {

	// data dictionaries
	Dictionary<int, List<int>>			musicData = new Dictionary<int, List<int>> ();
	Dictionary<SC, int>	 				codePosIndexDic = new Dictionary<SC, int> ();

	// fixed vars
	float blockStartY = 3f;
	float blockHitY = -1f;
	float blockEndY = -3f;

	// depend on music
	float distancePerTick = 1f;

	// input from inspector
	public MainController	mainController;
	public GameObject		oneSoundBlock;
	public SoundManager		soundManager;
	public AudioSource 		audioSource;
	public GameObject		blockTouchCanvas;
	public GameObject		autoPlayMark;

	// manage gameObject Pool
	List<SoundBlockController>	soundBlockPool = new List<SoundBlockController>();
	/// <summary>
	/// Takes the most recently returned block, or instantiates the prefab and wires the new block
	/// to this manager and audio source; a reused block keeps that wiring.
	/// </summary>
	public SoundBlockController getSoundBlockCtrlFromPool () {
		if (soundBlockPool.Count > 0) {
			SoundBlockController returnCtrl = soundBlockPool [soundBlockPool.Count - 1];
			soundBlockPool.RemoveAt (soundBlockPool.Count - 1);

			return returnCtrl;
		} else {
			GameObject newSoundBlock = GameObject.Instantiate (oneSoundBlock);
			SoundBlockController newCtrl = newSoundBlock.GetComponent<SoundBlockController> ();
			newCtrl.init ();
			newCtrl.soundBlockManager = this;
			newCtrl.audioSource = this.audioSource;

			return newCtrl;
		}
	}
	public void returnSoundBlockCtrlToPool(SoundBlockController soundBlockToReturn) {
		soundBlockPool.Add (soundBlockToReturn);
	}

	// block manage of track
	float		masterSpeed = 1f;
	float		blockWidth = 1f;
	float		oneTickTime = 1f;
	float		elapsedTick = 0f;
	float		blockPosXStart;
	int			curTickIndex;
	int			endTickIndex;
	bool		isAutoPlay;
	bool		isNowPlaying = false;

	/// <summary>
	/// Holds one list per spawned tick, appended in tick order, so index 0 is the oldest group
	/// still in play.
	/// </summary>
	List<List<SoundBlockController>> 	puttedBlockListList = new List<List<SoundBlockController>> ();
	/// <summary>
	/// Maps a tick index to a pending oneTickTime; the change applies once that tick's position
	/// reaches the hit line.
	/// </summary>
	Dictionary<int, float>				oneTickTimeUpdateDic = new Dictionary<int, float> ();

	public void startTrack(TrackFactor pTrackFactor, float pSpeed, bool pIsAutoPlay) {
		this.masterSpeed = pSpeed;
		this.isAutoPlay = pIsAutoPlay;
		if (isAutoPlay) {
			autoPlayMark.SetActive (true);
		} else {
			blockTouchCanvas.SetActive (true);
		}

		clearPuttedBlockList ();
		oneTickTimeUpdateDic = new Dictionary<int, float> ();

		// get data from TrackFactor
		musicData = pTrackFactor.musicData;

		// sort char set and make codePosIndexDic
		List<SC> charList = pTrackFactor.scSet.ToList ();
		charList.Sort ();
		codePosIndexDic = new Dictionary<SC, int> ();
		for (int i = 0; i < charList.Count; i++) {
			codePosIndexDic.Add (charList[i], i);
		}

		// set to MainController.cameraSize, width = 8f(negative 4 ~ positive 4)
		blockWidth = 8f / Mathf.Max (10f, codePosIndexDic.Count + 2f);
		if (codePosIndexDic.Count - 1 == 0) {
			blockPosXStart = 0f;
		} else {
			blockPosXStart = blockWidth * (codePosIndexDic.Count - 1) / -2f;
		}

		// to MainController.cameraSize
		blockStartY = mainController.cameraSize + 0.5f;
		blockHitY = mainController.cameraSize * -0.5f;
		blockEndY = 1f - blockStartY;

		// With tickPerBlock 4, a block falls one unit every 4 ticks, so it needs (5.5 + 2.5) × 4 =
		// 32 ticks to go from start to hit in the example above.
		distancePerTick = 1f / pTrackFactor.tickPerBlock;
		this.oneTickTime = pTrackFactor.oneTickTime;

		elapsedTick = 0f;
		// Starting at -1 means the first frame with elapsedTick above 0 spawns tick 0.
		this.curTickIndex = -1;
		// Gives the last blocks time to fall past the screen. For example, maxTickIndex 100,
		// tickPerBlock 4 and blockStartY 5.5 give 100 + 44 = 144.
		endTickIndex = Mathf.CeilToInt (pTrackFactor.maxTickIndex + pTrackFactor.tickPerBlock * blockStartY * 2);
		isNowPlaying = true;
	}

	public void pauseTrack () {
		this.isNowPlaying = false;
	}

	public void resumeTrack () {
		this.isNowPlaying = true;
	}

	public void stopTrack() {
		this.isNowPlaying = false;
		if (isAutoPlay) {
			autoPlayMark.SetActive (false);
		} else {
			blockTouchCanvas.SetActive (false);
		}
		clearPuttedBlockList ();
	}

	void clearPuttedBlockList () {
		foreach (List<SoundBlockController> blockList in puttedBlockListList) {
			foreach (SoundBlockController ctrl in blockList) {
				ctrl.returnToPool (0f);
			}
		}
		puttedBlockListList = new List<List<SoundBlockController>> ();
	}

	void Update () {
		if (!isNowPlaying) {
			return;	
		}

		// With oneTickTime 0.5 and masterSpeed 2, 4 ticks pass per second.
		elapsedTick += (Time.deltaTime / oneTickTime) * masterSpeed;

		List<int> removeIndexList = new List<int>();
		// update block position
		for (int i = 0; i < puttedBlockListList.Count; i++ ) {
			// Every block in a group shares one tickIndex, so the first block's tick places the
			// whole group.
			float posY = blockStartY - (elapsedTick - puttedBlockListList[i][0].tickIndex) * distancePerTick;
			if (posY <= blockHitY && isAutoPlay) {
				// AUTO PLAY
				foreach(SoundBlockController blockCtrl in puttedBlockListList[i]) {
					blockCtrl.playSound ();
					blockCtrl.setPosY (blockHitY);
				}
				removeIndexList.Add (i);
			} else if(posY <= blockEndY) {
				// MISSED
				foreach(SoundBlockController blockCtrl in puttedBlockListList[i]) {
					blockCtrl.returnToPool (0f);
				}
				removeIndexList.Add (i);
			} else {
				foreach(SoundBlockController blockCtrl in puttedBlockListList[i]) {
					blockCtrl.setPosY (posY);
				}
			}
		}
		// Removing from the highest index down keeps the lower indices still to be removed valid.
		for (int i = removeIndexList.Count - 1; i >= 0; i--) {
			puttedBlockListList.RemoveAt (removeIndexList [i]);
		}

		// update oneTickTime
		foreach (KeyValuePair<int, float> pair in oneTickTimeUpdateDic) {
			float posY = blockStartY - (elapsedTick - pair.Key) * distancePerTick;
			if (posY <= blockHitY) {
				oneTickTime = pair.Value;
				oneTickTimeUpdateDic.Remove (pair.Key);
				break;
			}
		}
		// generate blocks
		if (elapsedTick > curTickIndex + 1) {
			curTickIndex += 1;
			if (musicData.ContainsKey(curTickIndex)) {
				List<int>						blockDatas = musicData [curTickIndex];

				List<SoundBlockController>  	putBlocks = new List<SoundBlockController>();
				for (int i = 0; i < blockDatas.Count; i++) {
					// Values of 1000 or more are not blocks. The value minus 1000, divided by 100,
					// becomes a pending oneTickTime; for example, 1150 gives 1.5.
					if (blockDatas [i] >= 1000) {
						oneTickTimeUpdateDic.Add (curTickIndex, (blockDatas [i] - 1000)/100f);
					} else {
						SoundBlockController newSoundBlockCtrl = getSoundBlockCtrlFromPool ();
						SC sc = (SC)(blockDatas [i]);
						AudioClip audioClip = soundManager.getAudioClip (sc);
						float posX = blockPosXStart + codePosIndexDic [sc] * blockWidth;

						newSoundBlockCtrl.putSoundBlock (curTickIndex, audioClip, blockWidth, 1f, posX, blockStartY);

						putBlocks.Add (newSoundBlockCtrl);
					}
				}

				// A tick that holds only tempo entries adds no group.
				if(putBlocks.Count > 0) {
					puttedBlockListList.Add (putBlocks);
				}
			}
			if (curTickIndex >= endTickIndex) {
				// Music completed
				this.stopTrack ();
				mainController.handleTrackOver ();
			}
		}
	}

	public void touchClosestBlock (BaseEventData data) {
		PointerEventData pointerData = data as PointerEventData;
		// Maps screen x from 0..Screen.width onto -4..4, the same span as the columns; half the
		// screen width gives 0.
		float touchPosX = 8 * pointerData.position.x / Screen.width - 4;
		if (puttedBlockListList.Count == 0) {
			return;
		}
		if (puttedBlockListList [0].Count == 1) {
			puttedBlockListList [0] [0].playSound ();
			puttedBlockListList.RemoveAt (0);
		} else {
			int nearestInArrIndex = 0;
			float nearestDistance = Mathf.Abs (puttedBlockListList [0] [0].posX - touchPosX);
			for (int i = 1; i < puttedBlockListList [0].Count; i++) {
				float distance = Mathf.Abs (puttedBlockListList [0] [i].posX - touchPosX);
				if (distance < nearestDistance) {
					nearestInArrIndex = i;
					nearestDistance = distance;
				}
			}

			puttedBlockListList [0] [nearestInArrIndex].playSound ();
			puttedBlockListList [0].RemoveAt (nearestInArrIndex);
		}
	}
}

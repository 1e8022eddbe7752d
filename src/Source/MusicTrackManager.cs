/*
 * Turns an encoded list of integers into a TrackFactor of per-tick entries, and returns the fixed
 * metadata for each selectable track. The list holds block headers and (tick offset, number)
 * pairs, which makeNewTrackFactor walks in order while keeping a running tick base.
 */
using UnityEngine;
using System.Collections.Generic;
public partial class MusicTrackManager {

    public MusicTrackManager()
    {

    }


    /// <summary>
    /// A non-header value must be followed by its number, since that next element is read and then
    /// skipped. For example, [10004, 0, 5, 10003, 1, 5] with codeAdjust 0 puts 5 at tick 0 and at
    /// tick 5, and gives a length of 7.
    /// </summary>
    static TrackFactor makeNewTrackFactor(float pTickTime, float pTickPerBlock, int codeAdjust, List<int> musicSetList)
    {
        int blockCount = 0;
		int pieceCount = 0;
		HashSet<SC> scChrHash = new HashSet<SC>();
		Dictionary<int,List<int>> pData = new Dictionary<int,List<int>>();

        int lineCount = 0;
        for (int i = 0; i < musicSetList.Count; ++i)
        {
            // A header of 10000 or more closes the previous block by adding its length to the
            // base, then takes its own length from the value minus 10000.
            if (musicSetList[i] >= 10000)
            {
                blockCount += pieceCount;
                pieceCount = musicSetList[i] - 10000;
                lineCount++;
            }
            else
            {

                // Offsets are relative to the current block, so ticks are absolute across the
                // whole track.
                int curTickIndex = blockCount + musicSetList[i];
                if (!pData.ContainsKey(curTickIndex))
                {
                    pData.Add(curTickIndex, new List<int>());
                }

                int tmpScNum = musicSetList[i+1] + codeAdjust;

                bool hasOverlap = false;
                // Scans ceil(pTickPerBlock) ticks ending at the current one, e.g. 2.5 checks the
                // current tick and the two before it, and drops the number if it already appears
                // there.
                for(int checkPrevTickCount = Mathf.CeilToInt(pTickPerBlock), tickCheck = curTickIndex; tickCheck > curTickIndex - checkPrevTickCount ; --tickCheck)
                {
                    if (pData.ContainsKey(tickCheck))
                    {
                        for (int scCheck = 0; scCheck < pData[tickCheck].Count && !hasOverlap; ++scCheck)
                        {
                            if (pData[tickCheck][scCheck] == tmpScNum)
                            {
                                Debug.Log("Overlap Thick And SC - Line Count : " + lineCount 
                                    + " / Thick : " + tickCheck + " / SC : " + (SC)tmpScNum);
                                hasOverlap = true;
                            }
                        }
                    }
                }


                if(!hasOverlap)
                {
                    // The tick's list was created above even when the number is dropped, so a tick
                    // key can map to an empty list.
                    pData[curTickIndex].Add(tmpScNum);

                    if (tmpScNum < 1000)
                    {
                        scChrHash.Add((SC)tmpScNum);
                    }
                }
                ++i;
            }
        }
        
        // The last block's length is only added here, because no later header adds it.
        return new TrackFactor(pTickTime, pTickPerBlock, blockCount + pieceCount, pData, scChrHash);
    }


	public static TrackInfo getTrackInfo(int trackIndex)
	{
		// Indices 0 to 9 map to named tracks, and any other index, including a negative one, falls
		// to the default entry.
		switch(trackIndex)
		{
		case 0:
			return new TrackInfo("lvgrt", "LOVE'S GREETING", string.Empty, "Elgar", 156, TrackOfferType.Free);
		case 1:
			return new TrackInfo("vvdfss", "The Four Seasons", "Spring", "Vivaldi", 104, TrackOfferType.Free);
		case 2:
			return new TrackInfo("mdswm", "WEDDING MARCH", string.Empty, "Mendelssohn", 76, TrackOfferType.Free);
		case 3:
			return new TrackInfo("flwlt", "The Flea Waltz", string.Empty, string.Empty, 54, TrackOfferType.Free);
		case 4:
			return new TrackInfo("btvfe", "For Elise", string.Empty, "Beethoven", 233, TrackOfferType.Free);
		case 5:
			return new TrackInfo("pcbkn", "Kanon", string.Empty, "Pachelbel", 299, TrackOfferType.UnlockWithAds);
		case 6:
			return new TrackInfo("dvrkh", "Humoresque", string.Empty, "Dvorak", 202, TrackOfferType.UnlockWithAds);
		case 7:
			return new TrackInfo("mzrts5", "SONATA K545 Allegro", string.Empty, "Mozart", 174, TrackOfferType.UnlockWithAds);
		case 8:
			return new TrackInfo("hdntc3", "Trumpet Concerto", "III", "Haydn", 211, TrackOfferType.UnlockWithAds);
		case 9:
			return new TrackInfo("mzrtls", "Twinkle Twinkle", "Little Star", "Mozart", 46, TrackOfferType.UnlockWithAds);
		default:
			return new TrackInfo("sndtst", "SOUND TEST", string.Empty, string.Empty, 26, TrackOfferType.Free);
		}
	}
}

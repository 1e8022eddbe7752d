using System.Collections.Generic;

public partial class MusicTrackManager
{
	public static TrackFactor getTrackFactor(int trackIndex)
	{
		switch(trackIndex)
		{
		default:
			// SOUND TEST: every key once, low to high
			List<int> notes = new List<int> { 10037 };
			for (SC sc = SC.C3; sc <= SC.C6; ++sc)
			{
				notes.Add(sc - SC.C3);
				notes.Add((int)sc);
			}
			return makeNewTrackFactor(0.5f, 1f, 0, notes);
		}
	}
}

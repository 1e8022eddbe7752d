/*
 * Holds one track's tick duration, ticks per block, highest tick index, music lists keyed by int,
 * and an SC set, all assigned by the constructor.
 */
using System.Collections.Generic;

public class TrackFactor
{
	public float oneTickTime;
	public float tickPerBlock;
	public HashSet<SC> scSet = new HashSet<SC>();
	public int maxTickIndex;
	public Dictionary<int, List<int>> musicData;

	public TrackFactor(float pTickTime, float pTickPerBlock, int pMaxTickIndex, Dictionary<int, List<int>> pMusicData, HashSet<SC> pScSet)
	{
		this.oneTickTime = pTickTime;
		this.tickPerBlock = pTickPerBlock;
		this.maxTickIndex = pMaxTickIndex;
		this.musicData = pMusicData;
		// Replaces the initializer's empty set with the caller's set, so both share one instance.
		this.scSet = pScSet;
	}
}

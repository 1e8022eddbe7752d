/*
 * Builds tracks 0 to 9, loads the sounds of each one's keys and checks that nothing is written to
 * the console meanwhile. Every track must have a tick with exactly two keys, and track 9 must hold
 * tempo code 1070.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests {

	[Fact]
	public void eachTrackBuildsLoadsItsKeysAndDropsNoNote() {
		Engine.LoadNewScene();
		SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			for (int trackIndex = 0; trackIndex < 10; trackIndex++) {
				TrackFactor trackFactor = MusicTrackManager.getTrackFactor(trackIndex);
				soundManager.prepareAudioClips(trackFactor.scSet);
				Assert.True(soundManager.hasPrepared());
				Assert.Contains(trackFactor.musicData.Values, codes => codes.Count(code => code < 1000) == 2);
			}
		} finally {
			// Restored in finally, so a failing assert can't leave console output captured.
			Console.SetOut(console);
		}
		Assert.Equal("", log.ToString());
		Assert.Contains(MusicTrackManager.getTrackFactor(9).musicData.Values, codes => codes.Contains(1070));
	}
}

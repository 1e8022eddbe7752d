using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The game's jobs, run through the example's scene as a player would run them.
public class GameTests {

	/// <summary>
	/// UseFile(null) empties the saved settings and keeps them off disk, so each game starts on the
	/// first track at speed 1.0. The empty command returns the first screen.
	/// </summary>
	static GameScene startGame() {
		PlayerPrefs.UseFile(null);
		GameScene scene = new GameScene();
		scene.command("");
		return scene;
	}

	/// <summary>
	/// Only the screen after the last press comes back; with times 0 the result is the empty
	/// string.
	/// </summary>
	static string press(GameScene scene, string button, int times) {
		string screen = "";
		for (int i = 0; i < times; i++) {
			screen = scene.command(button);
		}
		return screen;
	}

	[Fact]
	public void startShowsTheSpeedAndTheFirstTrackTile() {
		PlayerPrefs.UseFile(null);
		// The Swedish culture writes a decimal comma, yet the speed must still read "x 1.0". The
		// culture is put back before the asserts run.
		CultureInfo deviceCulture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
		string screen = new GameScene().command("");
		CultureInfo.CurrentCulture = deviceCulture;
		Assert.Contains("text \"x 1.0\"", screen);
		Assert.Contains("text \"LOVE'S GREETING\" at (0, 150)", screen);
		Assert.Contains("text \"Elgar\" at (0, 0)", screen);
		Assert.Contains("text \"02:36\" at (0, -100)", screen);
		Assert.Contains("menu panel up: main menu; shows: prev, next, slower, faster, play, auto", screen);
	}

	[Fact]
	public void nextAndPrevMoveTheCurrentTileAndStopAtTheEnds() {
		GameScene scene = startGame();
		// prev on the first tile leaves it where it is.
		Assert.Contains("\"LOVE'S GREETING\" at (0, 150)", scene.command("prev"));
		Assert.Contains("\"The Four Seasons\" at (0, 150)", scene.command("next"));
		// The nine extra nexts and the five prevs that follow check that the tile stops at the far
		// end and steps back from there.
		Assert.Contains("\"Little Star\" at (0, 80)", press(scene, "next", 9));
		Assert.Contains("\"For Elise\" at (0, 150)", press(scene, "prev", 5));
	}

	[Fact]
	public void slowerAndFasterStepTheSpeedWithinItsBoundsAndTheLengthsFollow() {
		GameScene scene = startGame();
		// One step down gives 02:53, which matches the 156 s of 02:36 divided by 0.9 and cut to
		// whole seconds.
		Assert.Contains("\"02:53\"", scene.command("slower"));
		// Six slower presses from 1.0 would reach 0.4, yet 0.5 is asserted, and 156 / 0.5 gives
		// 05:12. Eleven faster presses then stop at 1.5, and 156 / 1.5 gives 01:44.
		string screen = press(scene, "slower", 5);
		Assert.Contains("\"x 0.5\"", screen);
		Assert.Contains("\"05:12\"", screen);
		screen = press(scene, "faster", 11);
		Assert.Contains("\"x 1.5\"", screen);
		Assert.Contains("\"01:44\"", screen);
	}

	[Fact]
	public void aLockedTrackPlaysOnlyOnceAFinishedAdUnlocksIt() {
		GameScene scene = startGame();
		press(scene, "next", 5);
		// The play button's handler is called on the controller as well as through the play
		// command. After both, the locked track still shows the unlock menu with play hidden.
		scene.mainController.playBtnClicked();
		string screen = scene.command("play");
		Assert.Contains("menu panel up: unlock menu; shows: prev, next, slower, faster, unlock", screen);
		Assert.Contains("play is out of sight", screen);

		// No ad is up yet, so unlock shows the no-ads message. The message is asserted gone once
		// four seconds have passed.
		Assert.Contains("text \"No Ads Available\"", scene.command("unlock"));
		scene.command("wait 3");
		Assert.DoesNotContain("No Ads Available", scene.command("wait 1"));

		Advertisement.PutUpAdForTest("rewardedVideo", ShowResult.Finished);
		Assert.Contains("menu panel up: main menu", scene.command("unlock"));
		// A new GameScene without a new UseFile keeps the in-memory settings, so the unlocked
		// track is still current and now plays.
		scene = new GameScene();
		Assert.Contains("\"Kanon\" at (0, 150)", scene.command(""));
		Assert.Contains("menu panel up: none; shows: stop, pause, touch panel", scene.command("play"));

		Advertisement.PutUpAdForTest("rewardedVideo", ShowResult.Skipped);
		scene = new GameScene();
		scene.command("");
		// From the unlocked track, next moves to a locked one, and a skipped ad leaves that one
		// locked.
		scene.command("next");
		screen = scene.command("unlock");
		Assert.Contains("text \"The ad was skipped before end\"", screen);
		Assert.Contains("menu panel up: unlock menu", screen);
	}

	[Fact]
	public void aTappedTrackRunsToItsEndAndCloseBringsBackTheMenu() {
		GameScene scene = startGame();
		press(scene, "next", 3);
		Assert.Contains("menu panel up: none; shows: stop, pause, touch panel", scene.command("play"));
		string screen = "";
		int tapCount = 0;
		// Tapping stops at the end screen or after 60 taps. The loop's last increment counts the
		// final tap, so tapCount equals the taps sent.
		for (; tapCount < 60 && !screen.Contains("track over image"); tapCount++) {
			screen = scene.command("tap 540");
		}
		Assert.Contains("menu panel up: none; shows: close, track over image", screen);
		Assert.DoesNotContain("blocks:", screen);
		// a tap sounds one block at most; the blocks nobody tapped left at the bottom
		Assert.InRange(scene.soundedNotes.Count, tapCount / 2, tapCount);
		Assert.Contains("\"The Flea Waltz\" at (0, 150)", scene.command("close"));
	}

	[Fact]
	public void autoPlaySoundsAFreeTracksNotesInOrderToItsEnd() {
		GameScene scene = startGame();
		press(scene, "next", 3);
		// the blocks wait for the sounds, here 1.2 s in loading
		AudioClip.loadSecondsForTest = 1.2f;
		Assert.Contains("menu panel up: none; shows: stop, pause", scene.command("auto"));
		// Set back to 0 so that later clip loads finish at once; the field is static and would
		// otherwise carry over into other tests.
		AudioClip.loadSecondsForTest = 0;
		// While the sounds still load, the next screen has no blocks; the screen after that shows
		// the auto play mark.
		Assert.DoesNotContain("blocks:", scene.command(""));
		Assert.Contains("shows: stop, pause, auto play mark", scene.command(""));
		Assert.Contains("shows: close, track over image", scene.command("wait 15"));
		// The expected notes take the codes of every tick in ascending tick order, in list order
		// within a tick, written as SC names.
		TrackFactor trackFactor = MusicTrackManager.getTrackFactor(3);
		Assert.Equal(trackFactor.musicData.OrderBy(pair => pair.Key).SelectMany(pair => pair.Value).Select(code => ((SC)code).ToString()), scene.soundedNotes);
	}

	static string blocksOf(string screen) {
		// Returns everything from "blocks:" to the end of the screen. A screen without blocks
		// makes IndexOf return -1, and Substring then throws.
		return screen.Substring(screen.IndexOf("blocks:"));
	}

	[Fact]
	public void pauseHoldsTheBlocksResumeMovesThemOnAndStopEndsTheTrack() {
		GameScene scene = startGame();
		// a stop while the sounds still load keeps the track from starting
		AudioClip.loadSecondsForTest = 1.2f;
		scene.command("play");
		AudioClip.loadSecondsForTest = 0;
		scene.command("stop");
		// After that stop, a further second of waiting still shows no blocks.
		Assert.DoesNotContain("blocks:", scene.command("wait 1"));
		scene.command("play");
		string pausedBlocks = blocksOf(scene.command("pause"));
		// Two seconds of waiting while paused leave the blocks unchanged; resuming moves them on.
		Assert.Equal(pausedBlocks, blocksOf(scene.command("wait 2")));
		Assert.NotEqual(pausedBlocks, blocksOf(scene.command("resume")));
		string screen = scene.command("stop");
		Assert.Contains("menu panel up: main menu", screen);
		Assert.Contains("\"LOVE'S GREETING\" at (0, 150)", screen);
		Assert.DoesNotContain("blocks:", screen);
	}

	/// <summary>
	/// Starts a made-up track directly through the sound manager and the block manager, with no
	/// menus or ads. Only codes under 1000 are keys, so tempo codes stay out of the set of sounds
	/// to load. The clips are prepared before the track starts.
	/// </summary>
	static GameScene startTrack(Dictionary<int, List<int>> musicData, float tickTime, bool isAutoPlay) {
		GameScene scene = startGame();
		HashSet<SC> scSet = musicData.Values.SelectMany(codes => codes).Where(code => code < 1000).Select(code => (SC)code).ToHashSet();
		scene.mainController.soundManager.prepareAudioClips(scSet);
		scene.mainController.soundBlockManager.startTrack(new TrackFactor(tickTime, 1f, musicData.Keys.Max(), musicData, scSet), 1f, isAutoPlay);
		return scene;
	}

	[Fact]
	public void aTapSoundsTheLowestRowFirstAndInItTheBlockNearestIt() {
		// Tick 0 holds C4 and E4, and tick 2 holds G4. After 0.8 s, three taps at 1080 are
		// expected to sound E4, then C4 from the same lowest row, then G4.
		GameScene scene = startTrack(new Dictionary<int, List<int>> { [0] = new List<int> { 60, 64 }, [2] = new List<int> { 67 } }, 0.25f, false);
		scene.run(0.8f);
		press(scene, "tap 1080", 3);
		Assert.Equal(new[] { "E4", "C4", "G4" }, scene.soundedNotes);
	}

	[Fact]
	public void aTempoCodeSetsThePaceOnceItsTickReachesTheHitLine() {
		// Twelve ticks of C4 at 0.25 s each, with tempo code 1100 added on tick 8.
		Dictionary<int, List<int>> musicData = Enumerable.Range(0, 12).ToDictionary(tick => tick, tick => new List<int> { 60 });
		musicData[8].Add(1100);
		GameScene scene = startTrack(musicData, 0.25f, true);
		List<float> noteTimes = new List<float>();
		// One time is recorded for each frame in which the count of sounded notes grew. The 30 s
		// cap ends the loop if the notes stop.
		while (noteTimes.Count < 10 && scene.gameTime < 30) {
			scene.run(GameScene.frameTime);
			if (scene.soundedNotes.Count > noteTimes.Count) {
				noteTimes.Add(scene.gameTime);
			}
		}
		// The gap up to tick 8 still follows the 0.25 s tick. The gap after tick 8, once its tempo
		// code has reached the hit line, is expected near 1 s.
		Assert.InRange(noteTimes[8] - noteTimes[7], 0.2f, 0.3f);
		Assert.InRange(noteTimes[9] - noteTimes[8], 0.9f, 1.1f);
	}
}

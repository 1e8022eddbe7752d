using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The game's jobs, run through the example's scene as a player would run them.
public class GameTests {

	static GameScene startGame() {
		PlayerPrefs.UseFile(null);
		GameScene scene = new GameScene();
		scene.command("");
		return scene;
	}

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
		string screen = new GameScene().command("");
		Assert.Contains("text \"x 1.0\"", screen);
		Assert.Contains("text \"LOVE'S GREETING\" at (0, 150)", screen);
		Assert.Contains("text \"Elgar\" at (0, 0)", screen);
		Assert.Contains("text \"02:36\" at (0, -100)", screen);
		Assert.Contains("menu panel up: main menu; shows: prev, next, slower, faster, play, auto", screen);
	}

	[Fact]
	public void nextAndPrevMoveTheCurrentTileAndStopAtTheEnds() {
		GameScene scene = startGame();
		Assert.Contains("\"LOVE'S GREETING\" at (0, 150)", scene.command("prev"));
		Assert.Contains("\"The Four Seasons\" at (0, 150)", scene.command("next"));
		Assert.Contains("\"Little Star\" at (0, 80)", press(scene, "next", 9));
		Assert.Contains("\"For Elise\" at (0, 150)", press(scene, "prev", 5));
	}

	[Fact]
	public void slowerAndFasterStepTheSpeedWithinItsBoundsAndTheLengthsFollow() {
		GameScene scene = startGame();
		Assert.Contains("\"02:53\"", scene.command("slower"));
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
		scene.mainController.playBtnClicked();
		string screen = scene.command("play");
		Assert.Contains("menu panel up: unlock menu; shows: prev, next, slower, faster, unlock", screen);
		Assert.Contains("play is out of sight", screen);

		Assert.Contains("text \"No Ads Available\"", scene.command("unlock"));
		scene.command("wait 3");
		Assert.DoesNotContain("No Ads Available", scene.command("wait 1"));

		Advertisement.PutUpAdForTest("rewardedVideo", ShowResult.Finished);
		Assert.Contains("menu panel up: main menu", scene.command("unlock"));
		scene = new GameScene();
		Assert.Contains("\"Kanon\" at (0, 150)", scene.command(""));
		Assert.Contains("menu panel up: none; shows: stop, pause, touch panel", scene.command("play"));

		Advertisement.PutUpAdForTest("rewardedVideo", ShowResult.Skipped);
		scene = new GameScene();
		scene.command("");
		scene.command("next");
		screen = scene.command("unlock");
		Assert.Contains("text \"The ad was skipped before end\"", screen);
		Assert.Contains("menu panel up: unlock menu", screen);
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The game keeps static state (TimerController, ColorManager, PlayerPrefs), so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests {

	[Fact]
	public void soundTestHoldsEveryKeyOnceLowToHighAndLoadsTheirSounds() {
		Engine.LoadNewScene();
		// Track -1 is the sound test. Its ticks, taken in order, hold each SC key once, from C3 up
		// to C6, and its set counts every key.
		TrackFactor soundTest = MusicTrackManager.getTrackFactor(-1);
		Assert.Equal(Enum.GetValues<SC>(), soundTest.musicData.OrderBy(pair => pair.Key).SelectMany(pair => pair.Value).Select(code => (SC)code));
		Assert.Equal(Enum.GetValues<SC>().Length, soundTest.scSet.Count);

		SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
		soundManager.prepareAudioClips(soundTest.scSet);
		Assert.True(soundManager.hasPrepared());
		Assert.Equal("Sounds/GrandPiano_Cs4", soundManager.getAudioClip(SC.Cs4).name);
	}

	/// <summary>
	/// Joins the sprite names of the visible children from left to right. Hidden children are left
	/// out, so letters kept from a longer string don't count.
	/// </summary>
	static string shownSprites(GameObject parent) {
		return string.Join(" ", parent.transform.children.Where(child => child.gameObject.activeSelf)
			.OrderBy(child => ((RectTransform)child).anchoredPosition.x)
			.Select(child => child.GetComponent<Image>().sprite.name.Replace("Letters/", "")));
	}

	[Fact]
	public void stringDisplayerPlacesKnownLettersAndSpacesInItsColour() {
		Engine.LoadNewScene();
		GameObject panel = new GameObject("Panel");
		StringDisplayer displayer = new StringDisplayer(panel);
		displayer.loadCharImages(TextType.Digit);
		displayer.loadCharImages(TextType.LowerAlphabet);
		displayer.setStringColor(Color.yellow);

		// '#' is unknown and dropped; a space takes 40 of 100 and no image
		float width = displayer.displayString("a#b c", 100, TextDirection.center);
		// At size 100 each letter advances by 0.8 of its image width (a 85, b 86, c 74) and the
		// space by 40: 196 + 40 gives 236.
		Assert.Equal((85 + 86 + 74) * 0.8f + 40, width, 3);
		Assert.Equal("lower_a lower_b lower_c", shownSprites(panel));
		List<RectTransform> letters = panel.transform.children.Cast<RectTransform>().ToList();
		// Centred, the string spans -118 to 118, and each letter sits at the middle of its own
		// advance: a at -118 + 34 = -84, c at -118 + 136.8 + 40 + 29.6 = 88.4.
		Assert.Equal(-width / 2 + 85 * 0.4f, letters[0].anchoredPosition.x, 3);
		Assert.Equal(-width / 2 + (85 + 86) * 0.8f + 40 + 74 * 0.4f, letters[2].anchoredPosition.x, 3);
		Assert.Equal(new Vector2(74, 79), letters[2].sizeDelta);
		Assert.Equal(Color.yellow, letters[0].GetComponent<Image>().color);

		displayer.displayString("a", 50, TextDirection.left);
		Assert.Equal("lower_a", shownSprites(panel));
		// The third child made earlier now holds the a. At size 50 its advance is 34, and left
		// alignment ends the string at 0, so its centre is -34 + 17 = -17.
		Assert.Equal(-85 * 0.5f * 0.8f + 85 * 0.5f * 0.4f, letters[2].anchoredPosition.x, 3);

		// a device whose culture writes a decimal comma and its own minus sign still shows the dot and the minus
		CultureInfo deviceCulture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
		displayer.displayIntNumber(-42, 50, TextDirection.center);
		Assert.Equal("minus digit_4 digit_2", shownSprites(panel));
		// With 2 decimals, 3.14159 shows as 3.14; the percentage puts its sign image after 7.5.
		displayer.displayFloatNumber(3.14159f, 50, TextDirection.center, 2);
		Assert.Equal("digit_3 dot digit_1 digit_4", shownSprites(panel));
		displayer.displayPercentageNumber(7.5f, 50, TextDirection.center, 1);
		Assert.Equal("digit_7 dot digit_5 percent", shownSprites(panel));
		CultureInfo.CurrentCulture = deviceCulture;
		// Minutes and seconds come out as two digits each, so 2 and 5 show as 02:05.
		displayer.displayTimeNumber(2, 5, 50, TextDirection.center);
		Assert.Equal("digit_0 digit_2 colon digit_0 digit_5", shownSprites(panel));
		displayer.clearDisplayedString();
		Assert.Equal("", shownSprites(panel));
	}

	[Fact]
	public void timerRunsOnceRepeatsClearsAndRunsAZeroIntervalAtOnce() {
		Engine.LoadNewScene();
		new GameObject("TimerController").AddComponent<TimerController>();
		int onceCount = 0, repeatCount = 0, clearedCount = 0, atOnceCount = 0;
		// Three 0.1 s timeouts are set: one runs once, one repeats, and one is cleared at once by
		// its key. A zero interval runs during the call itself and returns -1 as its key.
		TimerController.setTimeout(0.1f, false, () => onceCount++);
		int repeatKey = TimerController.setTimeout(0.1f, true, () => repeatCount++);
		TimerController.clearTimeout(TimerController.setTimeout(0.1f, false, () => clearedCount++));
		Assert.Equal(-1, TimerController.setTimeout(0, false, () => atOnceCount++));
		Assert.Equal(1, atOnceCount);

		// Eleven frames of 0.03 s pass 0.33 s. By the end the repeating callback must have run
		// twice and the once-only one once; clearing the repeat before the 0.2 s frame keeps it
		// from running again.
		for (int i = 0; i < 11; i++) {
			Engine.RunFrame(0.03f);
		}
		TimerController.clearTimeout(repeatKey);
		Engine.RunFrame(0.2f);
		Assert.Equal((1, 2, 0), (onceCount, repeatCount, clearedCount));
	}

	[Fact]
	public void nextPastelColorGoesRoundTheList() {
		// ColorManager's position is static and earlier calls move it, so the test first finds
		// where its first draw sits in the list. Drawing one more than the list's length checks
		// the wrap back to the start.
		List<Color32> colors = Enumerable.Range(0, ColorManager.pastelColorList.Count + 1).Select(i => ColorManager.getNextPastelColor()).ToList();
		int firstIndex = ColorManager.pastelColorList.IndexOf(colors[0]);
		for (int i = 0; i < colors.Count; i++) {
			Assert.Equal((Color32)ColorManager.pastelColorList[(firstIndex + i) % ColorManager.pastelColorList.Count], colors[i]);
		}
	}

	[Fact]
	public void advertisementResultsReachTheirDelegates() {
		List<string> results = new List<string>();
		ADSuccessDelegate success = () => results.Add("success");
		ADFailDelegate fail = message => results.Add(message);
		// With no ad up, each of showRewardVideo and showVideo reports its own no-ad message. A
		// finished rewarded ad counts as a success and a skipped one as a failure, while a skipped
		// plain video still counts as a success.
		AdvertisementController.showRewardVideo(success, fail);
		Advertisement.PutUpAdForTest("rewardedVideo", ShowResult.Finished);
		AdvertisementController.showRewardVideo(success, fail);
		Advertisement.PutUpAdForTest("rewardedVideo", ShowResult.Skipped);
		AdvertisementController.showRewardVideo(success, fail);
		AdvertisementController.showVideo(success, fail);
		Advertisement.PutUpAdForTest("video", ShowResult.Skipped);
		AdvertisementController.showVideo(success, fail);
		Assert.Equal(new[] { "No Rewarded video available", "success", "The ad was skipped before end", "No video available", "success" }, results);
		Assert.False(AdvertisementController.isRewardVideoReady());
	}
}

// Does the engine's part: builds the scene that the Unity editor would hold, wires the inspector fields,
// runs frames, takes button presses and taps, and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameScene {
	/// <summary>
	/// Sixty frames per second. For example, run(0.5f) steps 30 frames.
	/// </summary>
	public const float frameTime = 1f / 60f;

	public readonly MainController mainController;
	public readonly AudioSource audioSource;
	/// <summary>
	/// Grows in step with audioSource.playedClips, so its Count is the index of the first clip not
	/// yet reported.
	/// </summary>
	public readonly List<string> soundedNotes = new List<string>();
	public float gameTime;

	readonly GameObject blockTouchCanvas, autoPlayMark, trackOverTextImage;
	/// <summary>
	/// Maps a command word to its MainController handler and a test of whether the button can be
	/// seen. command calls the handler only when the test passes, and describeScreen lists every
	/// name whose test passes.
	/// </summary>
	readonly Dictionary<string, (Action handler, Func<bool> inSight)> buttons;
	readonly StringBuilder output = new StringBuilder();

	public GameScene() {
		Engine.LoadNewScene();
		this.mainController = new GameObject("MainController").AddComponent<MainController>();
		this.mainController.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		this.mainController.soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
		this.mainController.trackTileManager = new GameObject("TrackTiles").AddComponent<TrackTileManager>();
		new GameObject("TimerController").AddComponent<TimerController>();

		GameObject soundBlock = makeObject("SoundBlock", false);
		soundBlock.AddComponent<SpriteRenderer>();
		soundBlock.AddComponent<SoundBlockController>();
		this.blockTouchCanvas = makeObject("BlockTouchCanvas", false);
		this.autoPlayMark = makeObject("AutoPlayMark", false);
		SoundBlockManager soundBlockManager = new GameObject("SoundBlockManager").AddComponent<SoundBlockManager>();
		soundBlockManager.mainController = this.mainController;
		soundBlockManager.oneSoundBlock = soundBlock;
		soundBlockManager.soundManager = this.mainController.soundManager;
		// The same AudioSource is given to the manager and kept here, so that run can read the
		// clips it played.
		soundBlockManager.audioSource = this.audioSource = soundBlockManager.gameObject.AddComponent<AudioSource>();
		soundBlockManager.blockTouchCanvas = this.blockTouchCanvas;
		soundBlockManager.autoPlayMark = this.autoPlayMark;
		this.mainController.soundBlockManager = soundBlockManager;

		GameObject mainMenuPanel = this.mainController.mainMenuPanel = makeObject("MainMenuPanel", true);
		GameObject unlockMenuPanel = this.mainController.unlockMenuPanel = makeObject("UnlockMenuPanel", true);
		foreach (GameObject panel in new[] { mainMenuPanel, unlockMenuPanel }) {
			panel.AddComponent<TransformController>();
			// Both menu panels start at y -150, which inSight counts as out of sight. No menu
			// button works until something moves a panel above that.
			panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150);
		}
		this.mainController.speedPanel = makeObject("SpeedPanel", true);
		this.mainController.speedPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 600);
		this.mainController.messagePanel = makeObject("MessagePanel", true);
		this.mainController.messagePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -400);
		GameObject closeBtn = this.mainController.closeBtn = makeObject("CloseBtn", false);
		GameObject miniCloseBtn = this.mainController.miniCloseBtn = makeObject("MiniCloseBtn", false);
		GameObject miniPauseBtn = this.mainController.miniPauseBtn = makeObject("MiniPauseBtn", false);
		GameObject miniResumeBtn = this.mainController.miniResumeBtn = makeObject("MiniResumeBtn", false);
		this.trackOverTextImage = this.mainController.trackOverTextImage = makeObject("TrackOverTextImage", false);

		// a panel at -150 stands out of sight; prev, next, slower and faster sit on both menu panels
		Func<GameObject, bool> inSight = panel => panel.GetComponent<RectTransform>().anchoredPosition.y > -150;
		Func<bool> menuInSight = () => inSight(mainMenuPanel) || inSight(unlockMenuPanel);
		MainController game = this.mainController;
		this.buttons = new Dictionary<string, (Action, Func<bool>)> {
			["prev"] = (game.prevBtnClicked, menuInSight),
			["next"] = (game.nextBtnClicked, menuInSight),
			["slower"] = (game.slowerBtnClicked, menuInSight),
			["faster"] = (game.fasterBtnClicked, menuInSight),
			["play"] = (game.playBtnClicked, () => inSight(mainMenuPanel)),
			["auto"] = (game.autoPlayBtnClicked, () => inSight(mainMenuPanel)),
			["unlock"] = (game.watchAdsAndUnlockBtnClicked, () => inSight(unlockMenuPanel)),
			["close"] = (game.closeBtnClicked, () => closeBtn.activeInHierarchy),
			["stop"] = (game.miniCloseBtnClicked, () => miniCloseBtn.activeInHierarchy),
			["pause"] = (game.miniPauseBtnClicked, () => miniPauseBtn.activeInHierarchy),
			["resume"] = (game.miniResumeBtnClicked, () => miniResumeBtn.activeInHierarchy),
		};
	}

	static GameObject makeObject(string name, bool active) {
		GameObject newObject = new GameObject(name);
		newObject.SetActive(active);
		return newObject;
	}

	// Takes one typed command, then runs half a second and tells what the screen shows; null once the player quits.
	public string command(string line) {
		// Empty entries are dropped, so an empty or all-space line gives the name "". That line
		// reports nothing and only runs the half second and describes the screen, as the first
		// command("") does.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string name = words.Length > 0 ? words[0] : "";
		// quit returns before any frame runs.
		if (name == "quit") {
			return null;
		}
		if (name == "wait") {
			// The invariant culture makes "1.5" parse the same on any machine. "wait 2" runs 120
			// frames here and 30 more below.
			this.run(float.Parse(words[1], CultureInfo.InvariantCulture));
		} else if (name == "tap") {
			// A tap while the touch canvas is inactive is dropped without a message. X becomes the
			// pointer's x, with y 0.
			if (this.blockTouchCanvas.activeInHierarchy) {
				this.mainController.soundTouchPanelTouchDown(new PointerEventData { position = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), 0) });
			}
		} else if (this.buttons.TryGetValue(name, out var button)) {
			if (button.inSight()) {
				button.handler();
			} else {
				this.output.AppendLine(name + " is out of sight");
			}
		} else if (name != "") {
			this.output.AppendLine("commands: " + string.Join(", ", this.buttons.Keys) + ", tap X, wait S, quit");
		}
		// Every command, even an unknown or refused one, moves the game on half a second.
		this.run(0.5f);
		this.describeScreen();
		string text = this.output.ToString();
		// Clearing the buffer makes each call return only the text gathered during that call.
		this.output.Clear();
		return text;
	}

	// Runs frames for the given seconds of game time, telling each note as it sounds.
	public void run(float seconds) {
		// Seconds are rounded to whole frames. For example, 0.01 s gives 0.6, which rounds to 1
		// frame, and 0.008 s gives 0.48, which rounds to 0, so nothing runs.
		for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--) {
			Engine.RunFrame(frameTime);
			this.gameTime += frameTime;
			// A while loop, not an if, so that several clips started in one frame are all
			// reported, in the order they were played.
			while (this.soundedNotes.Count < this.audioSource.playedClips.Count) {
				string note = this.audioSource.playedClips[this.soundedNotes.Count].name.Replace("Sounds/GrandPiano_", "");
				this.soundedNotes.Add(note);
				this.output.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0:0.00} s: note {1}", this.gameTime, note));
			}
		}
	}

	void describeScreen() {
		this.output.AppendLine(string.Format(CultureInfo.InvariantCulture, "== at {0:0.00} s", this.gameTime));
		// Each text is drawn as letter images under one parent, so grouping by parent gives one
		// text per group. Images at the root share the null key, which positionOf maps to (0, 0).
		foreach (var text in GameObject.FindObjectsOfType<Image>().GroupBy(image => image.transform.parent)) {
			Vector2 position = positionOf(text.Key);
			// Only texts whose centre lies within half a screen width of the middle are reported.
			// At width 1080 that is |x| < 540, so track tiles 800 to either side are left out.
			if (Math.Abs(position.x) < Screen.width / 2) {
				this.output.AppendLine(string.Format(CultureInfo.InvariantCulture, "text \"{0}\" at ({1:0}, {2:0})", readText(text), position.x, position.y));
			}
		}
		List<string> shown = this.buttons.Keys.Where(name => this.buttons[name].inSight()).ToList();
		if (this.trackOverTextImage.activeInHierarchy) {
			shown.Add("track over image");
		}
		if (this.blockTouchCanvas.activeInHierarchy) {
			shown.Add("touch panel");
		}
		if (this.autoPlayMark.activeInHierarchy) {
			shown.Add("auto play mark");
		}
		// The main menu is tested first, so it is named when both panels are up.
		string menu = this.buttons["play"].inSight() ? "main menu" : this.buttons["unlock"].inSight() ? "unlock menu" : "none";
		this.output.AppendLine("menu panel up: " + menu + "; shows: " + string.Join(", ", shown));
		List<Vector3> blocks = GameObject.FindObjectsOfType<SoundBlockController>().Select(block => block.transform.position).ToList();
		if (blocks.Count > 0) {
			// Blocks are listed from the highest y down.
			this.output.AppendLine("blocks: " + string.Join(" ", blocks.OrderBy(p => -p.y).Select(p => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.y))));
		}
	}

	/// <summary>
	/// Adds up the anchoredPosition of the transform and of each of its ancestors. Every ancestor
	/// must be a RectTransform, or the cast throws.
	/// </summary>
	static Vector2 positionOf(Transform transform) {
		Vector2 position = new Vector2(0, 0);
		for (; transform != null; transform = transform.parent) {
			position.x += ((RectTransform)transform).anchoredPosition.x;
			position.y += ((RectTransform)transform).anchoredPosition.y;
		}
		return position;
	}

	/// <summary>
	/// Sprite names that stand for punctuation. Any other name gives its last character.
	/// </summary>
	static readonly Dictionary<string, char> markSprites = new Dictionary<string, char> {
		["minus"] = '-', ["percent"] = '%', ["dot"] = '.', ["colon"] = ':', ["apostrophe"] = '\''
	};

	// Reads a text back from its letter images, left to right; a gap of a space's width between two is a space.
	static string readText(IEnumerable<Image> images) {
		StringBuilder text = new StringBuilder();
		// The tallest letter sets the gap that counts as a space.
		float fontHeight = images.Max(image => image.GetComponent<RectTransform>().sizeDelta.y);
		// NaN makes the first comparison false, so no space is written before the first letter.
		float lastRight = float.NaN;
		foreach (RectTransform letter in images.Select(image => image.GetComponent<RectTransform>()).OrderBy(rect => rect.anchoredPosition.x)) {
			// Only the middle 80% of each letter's box is counted as the letter itself.
			float halfWidth = letter.sizeDelta.x * 0.4f;
			// For example, at font height 50 the threshold is 10. A letter at x 0 and width 30
			// ends at 12. The next letter, at x 40 and width 30, starts at 28, leaving a gap of
			// 16, so a space goes between them.
			if (letter.anchoredPosition.x - halfWidth - lastRight > fontHeight * 0.2f) {
				text.Append(' ');
			}
			lastRight = letter.anchoredPosition.x + halfWidth;
			string spriteName = letter.GetComponent<Image>().sprite.name.Replace("Letters/", "");
			if (!markSprites.TryGetValue(spriteName, out char letterChar)) {
				// A name starting with "upper" gives its last character in upper case, so "upperq"
				// gives 'Q'.
				letterChar = spriteName.StartsWith("upper") ? char.ToUpper(spriteName[spriteName.Length - 1]) : spriteName[spriteName.Length - 1];
			}
			text.Append(letterChar);
		}
		return text.ToString();
	}
}

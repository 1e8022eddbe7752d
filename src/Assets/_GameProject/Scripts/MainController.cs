/*
 * Drives the menu and play flow, moving between three GameStatus states that each button handler
 * checks before acting. The selected track index and speed are read from and written to
 * PlayerPrefs on every access, so they survive restarts. Starting a track asks SoundManager to
 * prepare clips, then polls through TimerController until they are ready before handing the track
 * to SoundBlockManager. Tracks offered as ad unlocks stay locked until a rewarded ad finishes and
 * sets a per-track PlayerPrefs flag. Timer keys are kept so pending start and message timeouts can
 * be cancelled.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public enum GameStatus
{
	MainMenu, PlayingTrack, TrackOver
}

public class MainController : MonoBehaviour {

	public Camera mainCamera;

	public SoundManager soundManager;
	public SoundBlockManager soundBlockManager;
	public TrackTileManager trackTileManager;

	public GameObject mainMenuPanel;
	public GameObject unlockMenuPanel;
	public GameObject speedPanel;
	public GameObject messagePanel;

	public GameObject closeBtn;
	public GameObject miniCloseBtn;
	public GameObject miniPauseBtn;
	public GameObject miniResumeBtn;

	public GameObject trackOverTextImage;

	public float cameraSize = 5.0f;

	private StringDisplayer speedDisplayer;
	private StringDisplayer messageDisplayer;

	/// <summary>
	/// -1 means no timeout has been set yet; each key lets a later call cancel its pending timeout
	/// before it fires.
	/// </summary>
	private int showMessageTimerKey = -1;
	private int hideMessageTimerKey = -1;
	private int startTrackTimerKey = -1;

	/// <summary>
	/// There is no cached copy, so ++ and -- write straight through to PlayerPrefs.
	/// </summary>
	private int curTrackIndex
	{
		get
		{
			return PlayerPrefs.GetInt(curTrackIndexKey, 0);
		}
		set
		{
			PlayerPrefs.SetInt(curTrackIndexKey, value);
		}
	}

	public float curSpeedValue
	{
		get
		{
			return PlayerPrefs.GetFloat(curSpeedValueKey, 1.0f);
		}
		set
		{
			PlayerPrefs.SetFloat(curSpeedValueKey, value);
		}
	}

	/// <summary>
	/// Changing these keys makes previously saved selections read back as their defaults.
	/// </summary>
	const string curTrackIndexKey = "ctik";
	const string curSpeedValueKey = "csvk";

	private GameStatus curGameStatus;
	/// <summary>
	/// Valid track indices are therefore 0 to 9.
	/// </summary>
	private readonly int totalTrackCount = 10;

	void Start()
	{
		UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
		// Example: a 1080x1920 screen gives 4 * 1920 / 1080 ≈ 7.11. That is a half-height of about
		// 14.22 units, which shows a width of 8 units; any aspect ratio shows 8 units across.
		cameraSize = 4.0f * Screen.height / Screen.width;

		mainCamera.orthographicSize = cameraSize;

		this.speedDisplayer = new StringDisplayer(speedPanel);
		this.speedDisplayer.loadCharImages(TextType.Digit);
		this.speedDisplayer.loadCharImages(TextType.LowerAlphabet);

		// showMainMenuUI calls displayCurSpeed, so speedDisplayer must be created before this
		// call.
		this.showMainMenuUI();

		AdvertisementController.initAdvertisement("YOUR_APPLE_GAME_ID", "YOUR_GOOGLE_GAME_ID");

		this.messageDisplayer = new StringDisplayer(messagePanel);
		messageDisplayer.loadCharImages(TextType.Digit);
		messageDisplayer.loadCharImages(TextType.LowerAlphabet);
		messageDisplayer.loadCharImages(TextType.UpperAlphabet);
		messageDisplayer.setStringColor(Color.yellow);
	}

	private void startTrack(int trackIndex, bool pIsAutoPlay)
	{
		TrackFactor trackFactor = MusicTrackManager.getTrackFactor(trackIndex);
		soundManager.prepareAudioClips(trackFactor.scSet);
		// The first check comes after 0.5 s; if clips are not ready yet, later checks repeat every
		// 0.2 s.
		this.startTrackTimerKey = TimerController.setTimeout(0.5f, false, () => {
			this.checkIfSoundManagerPreparedAndStartTrack(trackFactor, pIsAutoPlay);
		});
	}

	private void checkIfSoundManagerPreparedAndStartTrack(TrackFactor trackFactor, bool pIsAutoPlay)
	{
		if (soundManager.hasPrepared())
		{
			soundBlockManager.startTrack(trackFactor, curSpeedValue, pIsAutoPlay);
		}
		else
		{
			// Each retry overwrites the key with the newest pending timeout, so clearing that key
			// stops the whole chain.
			this.startTrackTimerKey = TimerController.setTimeout(0.2f, false, () => {
				this.checkIfSoundManagerPreparedAndStartTrack(trackFactor, pIsAutoPlay);
			});
		}
	}

	/// <summary>
	/// The in-play buttons hide at once; the track-over image and close button appear 1 s later,
	/// and closeBtnClicked acts only in this TrackOver state.
	/// </summary>
	public void handleTrackOver()
	{
		curGameStatus = GameStatus.TrackOver;
		this.miniCloseBtn.SetActive(false);
		this.miniPauseBtn.SetActive(false);
		TimerController.setTimeout(1, false, () => {
			this.trackOverTextImage.SetActive(true);
			this.closeBtn.SetActive(true);
		});
		
	}

	public void prevBtnClicked()
	{
		// The decrement is saved first. If it drops below 0, the index is restored to 0 and the
		// tiles are not redrawn; the same pattern caps the index at 9 in nextBtnClicked.
		this.curTrackIndex --;
		if (this.curTrackIndex < 0)
		{
			this.curTrackIndex = 0;
			return;
		}
		trackTileManager.displayTrackTiles(this.curTrackIndex, this.totalTrackCount, this.curSpeedValue);
		this.updateMainMenuUI();
	}

	public void nextBtnClicked()
	{
		this.curTrackIndex ++;
		if (this.curTrackIndex >= this.totalTrackCount)
		{
			this.curTrackIndex = totalTrackCount - 1;
			return;
		}
		trackTileManager.displayTrackTiles(this.curTrackIndex, this.totalTrackCount, this.curSpeedValue);
		this.updateMainMenuUI();
	}

	public void slowerBtnClicked()
	{
		// Speed moves in 0.1 steps within 0.5 to 1.5. Example: 0.5 - 0.1 gives 0.4, which is
		// clamped back to 0.5.
		this.curSpeedValue -= 0.1f;
		if (this.curSpeedValue < 0.5f)
		{
			this.curSpeedValue = 0.5f;
		}
		this.displayCurSpeed();
		this.updateTrackLength();
	}

	public void fasterBtnClicked()
	{
		this.curSpeedValue += 0.1f;
		if (this.curSpeedValue > 1.5f)
		{
			this.curSpeedValue = 1.5f;
		}
		this.displayCurSpeed();
		this.updateTrackLength();
	}

	public void displayCurSpeed()
	{
		// Example: 1.2 shows as "x 1.2"; the invariant culture keeps a dot as the separator in any
		// locale.
		this.speedDisplayer.displayString("x " + this.curSpeedValue.ToString("0.0", CultureInfo.InvariantCulture), 30, TextDirection.center);
	}

	private void updateTrackLength()
	{
		trackTileManager.updateTrackLength(this.curSpeedValue);
	}

	public void playBtnClicked()
	{
		if (this.curGameStatus != GameStatus.MainMenu)
		{
			return;
		}

		// On a locked track, Play only refreshes the menu, which then shows the unlock panel.
		if (this.isToWatchAds(this.curTrackIndex))
		{
			this.updateMainMenuUI();
		}
		else
		{
			curGameStatus = GameStatus.PlayingTrack;
			trackTileManager.hideAllTrackTiles();
			this.setPlayUI();
			startTrack(this.curTrackIndex, false);
		}
		
	}

	public void watchAdsAndUnlockBtnClicked()
	{
		if (this.curGameStatus != GameStatus.MainMenu)
		{
			return;
		}

		if (this.isToWatchAds(this.curTrackIndex))
		{
			if (AdvertisementController.isRewardVideoReady())
			{
				// Success saves the track's unlock flag and refreshes the menu so the play panel
				// replaces the unlock panel; a skip or failure only shows a message.
				AdvertisementController.showRewardVideo(delegate() {
					this.updateAdsSeen(this.curTrackIndex);
					this.updateMainMenuUI();
				}, delegate(string failMessage) {
					this.showMessage(failMessage);
				});
			}
			else
			{
				this.showMessage("No Ads Available");
			}
		}
		else
		{
			this.updateMainMenuUI();
		}
	}

	private void showMessage(string messageToShow)
	{
		// Cancelling both earlier timeouts stops an older message's hide timer from clearing this
		// new message early.
		TimerController.clearTimeout(showMessageTimerKey);
		TimerController.clearTimeout(hideMessageTimerKey);
		messageDisplayer.clearDisplayedString();

		// The message appears after 0.1 s and is cleared at 4 s, so it stays on screen for about
		// 3.9 s.
		this.showMessageTimerKey = TimerController.setTimeout(0.1f, false, () => {
			messageDisplayer.displayString(messageToShow, 20, TextDirection.center);
		});

		this.hideMessageTimerKey = TimerController.setTimeout(4, false, () => {
			messageDisplayer.clearDisplayedString();
		});
	}

	public void autoPlayBtnClicked()
	{
		if (this.curGameStatus != GameStatus.MainMenu)
		{
			return;
		}
		curGameStatus = GameStatus.PlayingTrack;
		trackTileManager.hideAllTrackTiles();
		this.setPlayUI();
		startTrack(this.curTrackIndex, true);
	}

	public void closeBtnClicked()
	{
		if (this.curGameStatus != GameStatus.TrackOver)
		{
			return;
		}
		this.curGameStatus = GameStatus.MainMenu;
		this.trackOverTextImage.SetActive(false);
		this.closeBtn.SetActive(false);
		this.showMainMenuUI();
	}

	public void miniCloseBtnClicked()
	{
		if (this.curGameStatus != GameStatus.PlayingTrack)
		{
			return;
		}

		curGameStatus = GameStatus.MainMenu;
		// Stopping the pending readiness poll keeps a track whose clips were still loading from
		// starting after the return to the menu.
		TimerController.clearTimeout(this.startTrackTimerKey);
		this.soundBlockManager.stopTrack();

		this.miniCloseBtn.SetActive(false);
		this.miniPauseBtn.SetActive(false);
		this.miniResumeBtn.SetActive(false);

		this.showMainMenuUI();
	}

	public void miniPauseBtnClicked()
	{
		if (this.curGameStatus != GameStatus.PlayingTrack)
		{
			return;
		}
		this.miniPauseBtn.SetActive(false);
		this.miniResumeBtn.SetActive(true);
		this.soundBlockManager.pauseTrack();
	}

	public void miniResumeBtnClicked()
	{
		if (this.curGameStatus != GameStatus.PlayingTrack)
		{
			return;
		}
		this.miniPauseBtn.SetActive(true);
		this.miniResumeBtn.SetActive(false);
		this.soundBlockManager.resumeTrack();
	}

	private void showMainMenuUI()
	{
		this.displayCurSpeed();
		trackTileManager.displayTrackTiles(this.curTrackIndex, this.totalTrackCount, this.curSpeedValue);	
		this.updateMainMenuUI();
	}

	private void updateMainMenuUI()
	{
		if (this.isToWatchAds(this.curTrackIndex))
		{
			this.setMainMenuPanel(2);
		}
		else
		{
			this.setMainMenuPanel(1);
		}
	}

	// 0 : main menu invisible
	// 1 : play button visible
	// 2 : unlock button visible
	private void setMainMenuPanel(int setType)
	{
		// The panel being shown is placed at y 0 and any hidden panel at y -150.
		switch(setType)
		{
		case 1:
			mainMenuPanel.GetComponent<TransformController>().setPosition(0, 0, 0.3f);
			unlockMenuPanel.GetComponent<TransformController>().setPosition(0, -150, 0.3f);
			break;
		case 2:
			mainMenuPanel.GetComponent<TransformController>().setPosition(0, -150, 0.3f);
			unlockMenuPanel.GetComponent<TransformController>().setPosition(0, 0, 0.3f);
			break;
		default:
			mainMenuPanel.GetComponent<TransformController>().setPosition(0, -150, 0.3f);
			unlockMenuPanel.GetComponent<TransformController>().setPosition(0, -150, 0.3f);
			break;
		}
	}

	/// <summary>
	/// A track is locked when its offer type is UnlockWithAds and its flag is still 0; a missing
	/// key also reads as 0, and updateAdsSeen sets the flag to 1.
	/// </summary>
	private bool isToWatchAds(int trackIndex)
	{
		TrackInfo trackInfo = MusicTrackManager.getTrackInfo(this.curTrackIndex);
		if (trackInfo.trackOfferType == TrackOfferType.UnlockWithAds)
		{
			if (PlayerPrefs.GetInt(trackInfo.trackKey, 0) == 0)
			{
				return true;
			}
		}
		return false;
	}

	private void updateAdsSeen(int trackIndex)
	{
		TrackInfo trackInfo = MusicTrackManager.getTrackInfo(this.curTrackIndex);
		PlayerPrefs.SetInt(trackInfo.trackKey, 1);
	}

	private void setPlayUI()
	{
		this.setMainMenuPanel(0);

		this.miniCloseBtn.SetActive(true);
		this.miniPauseBtn.SetActive(true);
	}

	public void soundTouchPanelTouchDown(BaseEventData data)
	{
		// Touches on the sound panel go straight to SoundBlockManager, which picks the closest
		// block.
		this.soundBlockManager.touchClosestBlock(data);
	}
}

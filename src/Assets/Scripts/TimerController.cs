/*
 * Keeps timeouts in a static registry. setTimeout stores a callback under an increasing key. Each
 * Update of a TimerController instance subtracts the frame time, fires callbacks whose time has
 * run out, rearms repeating ones and then drops finished one-shots. Timers advance only while such
 * an instance is updating.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void TimeoutDelegate ();

public class TimeoutInfo {
	public float timeLeft;
	public float timeoutInterval;
	public bool isRepeat;
	public TimeoutDelegate timeoutDelegate;

	public TimeoutInfo (float pInterval, bool pIsRepeat, TimeoutDelegate pDelegate) {
		timeLeft = pInterval;
		timeoutInterval = pInterval;
		isRepeat = pIsRepeat;
		timeoutDelegate = pDelegate;
	}
}

public class TimerController : MonoBehaviour {

	void Update () {
		List<int> deleteKeyList = new List<int> ();
		// Iterating over a copy of the keys lets callbacks add or clear timers; the ContainsKey
		// check skips timers cleared earlier in the same frame.
		List<int> timerKeyList = new List<int> (timeoutDic.Keys);

		foreach (int key in timerKeyList) {
			if (timeoutDic.ContainsKey (key)) {
				TimeoutInfo info = timeoutDic [key];
				info.timeLeft -= Time.deltaTime;
				if (info.timeLeft <= 0) {
					if (info.timeoutDelegate != null) {
						info.timeoutDelegate ();
					}

					if (info.isRepeat) {
						// Rearms with the full interval, so any overshoot from this frame is not
						// carried over.
						info.timeLeft = info.timeoutInterval;
					} else {
						deleteKeyList.Add (key);
					}
				}
			}
		}

		foreach (int key in deleteKeyList) {
			timeoutDic.Remove (key);
		}
	}

	static int timerCount = -1;
	static Dictionary<int, TimeoutInfo> timeoutDic = new Dictionary<int, TimeoutInfo> ();

	public static int setTimeout (float pInterval, bool isRepeat, TimeoutDelegate pTimerDelegate) {
		// Intervals of zero or less fire at once and return -1, which is never a stored key.
		if (pInterval <= 0) {
			pTimerDelegate ();
			return -1;
		}

		TimeoutInfo newTimeOutInfo = new TimeoutInfo (pInterval, isRepeat, pTimerDelegate);
		if (timerCount == int.MaxValue) {
			timerCount = -1;
		}
		timerCount++;
		timeoutDic.Add (timerCount, newTimeOutInfo);
		return timerCount;
	}

	public static void clearTimeout (int timerKey) {
		if (timeoutDic.ContainsKey (timerKey)) {
			timeoutDic.Remove (timerKey);
		}
	}

}

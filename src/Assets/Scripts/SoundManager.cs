/*
 * Caches one AudioClip per SC value. prepareAudioClips unloads and drops clips whose key left the
 * set, then loads the missing clips from Resources. hasPrepared reports whether every cached clip
 * has finished loading or failed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SoundManager : MonoBehaviour {
	Dictionary<SC, AudioClip>	audioClipDic = new Dictionary<SC, AudioClip>();

	// 1) unload audio clip not included
	// 2) load audio clip included
	public void prepareAudioClips (HashSet<SC> scSet) {
		// The keys are copied first so entries can be removed during the loop.
		List<SC> unloadKeys = new List<SC> (audioClipDic.Keys);
		foreach(SC key in unloadKeys) {
			if(!scSet.Contains(key)) {
				audioClipDic [key].UnloadAudioData();
				audioClipDic.Remove (key);
			}
		}
		foreach(SC sc in scSet) {
			if (!audioClipDic.ContainsKey (sc)) {
				AudioClip nextAudioClip = Resources.Load ("Sounds/GrandPiano_" + sc.ToString ()) as AudioClip;
				nextAudioClip.LoadAudioData ();
				audioClipDic.Add (sc, nextAudioClip);
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException for a value that was not in the last prepared set.
	/// </summary>
	public AudioClip getAudioClip(SC sc) {
		return audioClipDic [sc];
	}

	/// <summary>
	/// Returns true for an empty cache, and also when some clips failed to load.
	/// </summary>
	public bool hasPrepared () {
		foreach (AudioClip clip in audioClipDic.Values) {
			switch (clip.loadState) {
			case AudioDataLoadState.Loaded:
			case AudioDataLoadState.Failed:
				break;
			default:
				return false;
			}
		}

		return true;
	}
}

// Stands in for the Unity engine: saved settings, resources, sprites, sound and camera, with the members that the game's scripts and example/ call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	// Kept in the file that the host names, in memory while it names none.
	public static class PlayerPrefs {
		static string filePath;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		public static void UseFile(string path) {
			filePath = path;
			values = new Dictionary<string, string>();
			if (path != null && File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path)) {
					string[] pair = line.Split('=', 2);
					values[pair[0]] = pair[1];
				}
			}
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return values.TryGetValue(key, out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f) {
			return values.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value) {
			set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value) {
			set(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		static void set(string key, string value) {
			values[key] = value;
			// Writes the file on every set, unlike Unity, which keeps changes in memory until
			// PlayerPrefs.Save or quit.
			if (filePath != null) {
				File.WriteAllLines(filePath, values.Select(pair => pair.Key + "=" + pair.Value));
			}
		}
	}

	// Loads the files of the game's Resources folder, which the build copies beside its output.
	public static class Resources {
		public static Object Load(string path) {
			string filePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(filePath + ".png")) {
				return new Sprite { name = path };
			}
			if (File.Exists(filePath + ".wav")) {
				return new AudioClip { name = path, filePath = filePath + ".wav" };
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path) as T;
		}
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Component {
		public Color color;
		public Vector2 size;
	}

	public class Camera : Component {
		public float orthographicSize;
	}

	public enum AudioDataLoadState {
		Unloaded, Loading, Loaded, Failed
	}

	// A clip loads at once, unless a test sets how many seconds of game time a background load takes.
	public class AudioClip : Object {
		public static float loadSecondsForTest;
		internal string filePath;
		byte[] audioData;
		float loadedTime;

		public AudioDataLoadState loadState => this.audioData == null ? AudioDataLoadState.Unloaded : Time.time < this.loadedTime ? AudioDataLoadState.Loading : AudioDataLoadState.Loaded;

		public bool LoadAudioData() {
			this.audioData = File.ReadAllBytes(this.filePath);
			this.loadedTime = Time.time + loadSecondsForTest;
			return true;
		}

		public bool UnloadAudioData() {
			this.audioData = null;
			return true;
		}
	}

	// Plays nothing aloud: it keeps the clips played, in order, for the host to show.
	public class AudioSource : Component {
		public readonly List<AudioClip> playedClips = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip) {
			this.playedClips.Add(clip);
		}
	}
}

// Stands in for the Unity engine: its value types and static helpers, with the members that the game's scripts and example/ call.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion {
		/// <summary>
		/// Unity's identity is the rotation (0, 0, 0, 1). This stub holds no components, so it
		/// carries no rotation at all.
		/// </summary>
		public static Quaternion identity => new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1f, 1f, 1f);
		public static Color yellow => new Color(1f, 0.92f, 0.016f);

		public static Color HSVToRGB(float H, float S, float V) {
			Func<float, float> channel = n => {
				float k = (n + H * 6f) % 6f;
				return V - V * S * Math.Clamp(Math.Min(k, 4f - k), 0f, 1f);
			};
			return new Color(channel(5f), channel(3f), channel(1f));
		}

		public static implicit operator Color(Color32 c) {
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color32(Color c) {
			Func<float, byte> toByte = v => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
			return new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a));
		}
	}

	public static class Mathf {
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static void InitState(int seed) {
			generator = new System.Random(seed);
		}

		// From min up to, not including, max.
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	// The host sets the size; a phone's portrait screen until then.
	public static class Screen {
		/// <summary>
		/// Unity's Screen.width and Screen.height are read-only and report the real display. Here
		/// they are settable and start at fixed portrait values.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}
}

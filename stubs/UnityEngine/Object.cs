// Stands in for the Unity engine: its objects, components and frame loop, with the members that the game's scripts and example/ call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Copies a GameObject with a copy of each of its components.
		public static GameObject Instantiate(GameObject original) {
			// Children are not copied, unlike Unity's Instantiate, which copies the whole
			// hierarchy.
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.transform.position = original.transform.position;
			foreach (Component component in original.components.Skip(1)) {
				Component componentCopy = (Component)component.MemberwiseClone();
				componentCopy.gameObject = copy;
				copy.components.Add(componentCopy);
			}
			copy.SetActive(original.activeSelf);
			return copy;
		}

		// The components of type T on the active objects of the scene.
		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.sceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			this.components.Add(new RectTransform { gameObject = this });
			Engine.sceneObjects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);
		public Transform transform => (Transform)this.components[0];

		public void SetActive(bool value) {
			this.activeSelf = value;
		}

		public T GetComponent<T>() {
			return this.components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			this.components.Add(component);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => this.gameObject.transform;

		public T GetComponent<T>() {
			return this.gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion localRotation;
		public Transform parent { get; private set; }
		public readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Only relinks parent and children. Unity's SetParent keeps the world position, rotation
		/// and scale by changing the local ones.
		/// </summary>
		public void SetParent(Transform newParent) {
			this.parent?.children.Remove(this);
			this.parent = newParent;
			newParent?.children.Add(this);
		}
	}

	public class RectTransform : Transform {
		public Vector3 localScale;
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	// The engine's frame loop, driven by the host that stands in for the player (example/, tests).
	public static class Engine {
		internal static List<GameObject> sceneObjects = new List<GameObject>();
		static HashSet<MonoBehaviour> startedBehaviours = new HashSet<MonoBehaviour>();

		// Loads a new, empty scene: the objects of the one before drop out.
		public static void LoadNewScene() {
			sceneObjects = new List<GameObject>();
			startedBehaviours.Clear();
		}

		// Runs one frame: Start once on each behaviour of an active object before its first Update, then Update.
		public static void RunFrame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> behaviours = sceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (startedBehaviours.Add(behaviour)) {
					call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy)) {
				call(behaviour, "Update");
			}
		}

		static void call(MonoBehaviour behaviour, string methodName) {
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}

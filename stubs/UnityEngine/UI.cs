// Stands in for the Unity engine's UI and event system, with the members that the game's scripts and example/ call.
namespace UnityEngine.UI {
	public class Image : Component {
		public Sprite sprite;
		public Color color;
		public bool raycastTarget = true;
	}
}

namespace UnityEngine.EventSystems {
	public class BaseEventData {
	}

	public class PointerEventData : BaseEventData {
		public Vector2 position;
	}
}

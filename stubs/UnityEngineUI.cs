// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and its event system
// (UnityEngine.EventSystems): only the members that the game's scripts and its host call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void RemoveAllListeners() {
			listeners.Clear();
		}

		public void Invoke() {
			foreach(UnityAction call in listeners.ToList()) {
				call();
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Component {
		public Color color = new Color(1, 1, 1, 1);

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}
	}

	public class Button : Component {
		public UnityEvent onClick = new UnityEvent();
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}
}

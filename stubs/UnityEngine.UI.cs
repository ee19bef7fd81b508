// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems), not a rebuild:
// only the members that src/ and the example call. A button's screen rectangle is set by the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
		public Color color = Color.white;
	}

	public class Slider : MonoBehaviour {
		public float value;
		public float maxValue = 1f;
	}

	public class Image : MonoBehaviour {
		public Sprite sprite;
	}

	public class Button : MonoBehaviour {
		public Image image;
		public Rect rect;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			List<Action> oyentes = new List<Action>();
			public void AddListener (Action oyente) { oyentes.Add(oyente); }
			public void Invoke () { foreach (Action o in oyentes) o(); }
		}
	}
}

namespace UnityEngine.EventSystems {
	using UnityEngine.UI;

	public class EventSystem : MonoBehaviour {
		public static EventSystem current;
		public EventSystem () { current = this; }

		// The active buttons under the point, topmost (created last) first.
		public void RaycastAll (PointerEventData datos, List<RaycastResult> resultados) {
			foreach (GameObject o in Escena.objetos.Where(o => o.activeSelf).Reverse()) {
				Button b = o.GetComponent<Button>();
				if (b != null && b.rect.Contains(datos.position)) resultados.Add(new RaycastResult { gameObject = o });
			}
		}

		// In a tap's frame the topmost active button under it is clicked.
		void Update () {
			if (!Input.GetMouseButtonDown(0)) return;
			List<RaycastResult> resultados = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) }, resultados);
			if (resultados.Count > 0) resultados[0].gameObject.GetComponent<Button>().onClick.Invoke();
		}
	}

	public class PointerEventData {
		public Vector2 position;
		public PointerEventData (EventSystem sistema) {}
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}
}

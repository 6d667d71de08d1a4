// Stand-in for Unity's UI (UnityEngine.UI) and its event system (UnityEngine.EventSystems): only what the game uses.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.black;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 delta;
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}

// Stand-in for Unity's UnityEngine.UI: Graphic (colour) and Image (sprite); both bring a RectTransform.
namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}
}

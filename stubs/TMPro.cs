// Stand-in for TextMeshPro's TMPro.TextMeshProUGUI: a UI Graphic holding its text.
namespace TMPro {
	public class TextMeshProUGUI : UnityEngine.UI.Graphic {
		public string text = "";
	}
}

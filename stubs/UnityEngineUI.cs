// Stand-in for Unity's UI module (UnityEngine.UI): Image, Slider and Text with the members the game's
// scripts set. Nothing is drawn.
namespace UnityEngine.UI {
	public class Image : Behaviour {
		public float fillAmount;
		public Color color;
	}

	public class Slider : Behaviour {
		public float value;
	}

	public class Text : Behaviour {
		public string text;
	}
}

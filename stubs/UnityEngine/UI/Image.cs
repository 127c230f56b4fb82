// Stand-in for Unity's UnityEngine.UI.Image: holds its sprite; the fill amount is taken and dropped (nothing
// is drawn).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite _sprite;

		public Sprite sprite
		{
			get { return _sprite; }
			set { _sprite = value; }
		}

		public float fillAmount
		{
			set { }
		}
	}
}

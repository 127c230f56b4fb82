// Stand-in for Unity's UnityEngine.UI.Image: holds its sprite and fill amount (clamped to 0..1).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite _sprite;
		private float _fillAmount = 1f;

		public Sprite sprite
		{
			get { return _sprite; }
			set { _sprite = value; }
		}

		public float fillAmount
		{
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp01(value); }
		}
	}
}

// Stand-in for Unity's UnityEngine.UI.Text: holds the string it shows (null is kept as the empty string).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string _text = string.Empty;

		public virtual string text
		{
			get { return _text; }
			set { _text = value ?? string.Empty; }
		}
	}
}

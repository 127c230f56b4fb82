// Stand-in for Unity's UnityEngine.UI.InputField: holds the typed text (null is kept as the empty string) and the
// Graphic shown while it is empty (placeholder, set by the prefab): the placeholder is enabled only while the
// text is empty.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		private string _text = string.Empty;
		private Graphic _placeholder;

		public string text
		{
			get { return _text; }
			set
			{
				_text = value ?? string.Empty;
				updateLabel();
			}
		}

		public Graphic placeholder
		{
			get { return _placeholder; }
			set
			{
				_placeholder = value;
				updateLabel();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			updateLabel();
		}

		private void updateLabel()
		{
			if (_placeholder != null)
				_placeholder.enabled = _text.Length == 0;
		}
	}
}

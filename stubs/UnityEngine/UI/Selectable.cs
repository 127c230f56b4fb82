// Stand-in for Unity's UnityEngine.UI.Selectable: the base of Button, Toggle, Slider, InputField, Dropdown.
// It answers whether it takes input: interactable and not inside a CanvasGroup whose interactable is off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		private bool _interactable = true;
		private Graphic _targetGraphic;

		public bool interactable
		{
			get { return _interactable; }
			set { _interactable = value; }
		}

		public Graphic targetGraphic
		{
			get { return _targetGraphic; }
			set { _targetGraphic = value; }
		}

		public Image image
		{
			get { return _targetGraphic as Image; }
		}

		protected override void Awake()
		{
			base.Awake();
			// Unity's editor points targetGraphic at the Graphic of the same object when the
			// component is added; a prefab built here gets the same.
			if (_targetGraphic == null)
				_targetGraphic = GetComponent<Graphic>();
		}

		public virtual bool IsInteractable()
		{
			if (!_interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable)
					return false;
			}
			return true;
		}
	}
}

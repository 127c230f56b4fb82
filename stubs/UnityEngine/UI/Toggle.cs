// Stand-in for Unity's UnityEngine.UI.Toggle: an on/off switch. Setting isOn to a new value fires onValueChanged;
// a click flips it; inside a ToggleGroup (switching off is never allowed here), turning one on turns the others
// off and the last one on cannot be turned off.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		private ToggleGroup _group;
		private bool _isOn;

		public ToggleGroup group
		{
			get { return _group; }
			set { setToggleGroup(value, true); }
		}

		public bool isOn
		{
			get { return _isOn; }
			set { set(value, true); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			setToggleGroup(_group, false);
		}

		protected override void OnDisable()
		{
			setToggleGroup(null, false);
			base.OnDisable();
		}

		private void setToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (_group != null)
				_group.unregisterToggle(this);
			if (setMemberValue)
				_group = newGroup;
			if (newGroup != null && IsActive())
			{
				newGroup.registerToggle(this);
				if (_isOn)
					newGroup.notifyToggleOn(this);
			}
		}

		// Sets the value; the callback runs only when the value really changes.
		internal void set(bool value, bool sendCallback)
		{
			if (_isOn == value)
				return;
			bool old = _isOn;
			_isOn = value;
			if (_group != null && _group.isActiveAndEnabled && IsActive())
			{
				if (_isOn || !_group.anyTogglesOn())
				{
					_isOn = true;
					_group.notifyToggleOn(this);
				}
			}
			if (sendCallback && _isOn != old)
				onValueChanged.Invoke(_isOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}
}

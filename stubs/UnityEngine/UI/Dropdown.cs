// Stand-in for Unity's UnityEngine.UI.Dropdown: the index of the chosen option; a change fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		private int _value;
		private DropdownEvent _onValueChanged = new DropdownEvent();

		public DropdownEvent onValueChanged
		{
			get { return _onValueChanged; }
		}

		public int value
		{
			get { return _value; }
			set
			{
				if (_value == value)
					return;
				_value = value;
				_onValueChanged.Invoke(_value);
			}
		}
	}
}

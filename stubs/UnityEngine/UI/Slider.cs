// Stand-in for Unity's UnityEngine.UI.Slider: a value kept within minValue..maxValue (rounded when wholeNumbers);
// a change of value fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float _minValue = 0f;
		private float _maxValue = 1f;
		private bool _wholeNumbers;
		private float _value;
		private SliderEvent _onValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return _onValueChanged; }
		}

		public float minValue
		{
			get { return _minValue; }
			set
			{
				if (_minValue == value)
					return;
				_minValue = value;
				set(_value, true);
			}
		}

		public float maxValue
		{
			get { return _maxValue; }
			set
			{
				if (_maxValue == value)
					return;
				_maxValue = value;
				set(_value, true);
			}
		}

		public bool wholeNumbers
		{
			get { return _wholeNumbers; }
			set
			{
				if (_wholeNumbers == value)
					return;
				_wholeNumbers = value;
				set(_value, true);
			}
		}

		public virtual float value
		{
			get { return _wholeNumbers ? Mathf.Round(_value) : _value; }
			set { set(value, true); }
		}

		/// <summary>
		/// Read-only in this stub, unlike Unity's Slider, where setting normalizedValue moves value
		/// to the matching point between minValue and maxValue.
		/// </summary>
		public float normalizedValue
		{
			get
			{
				if (Math.Abs(_maxValue - _minValue) < 1e-6f)
					return 0f;
				return Mathf.Clamp01((value - _minValue) / (_maxValue - _minValue));
			}
		}

		private void set(float input, bool sendCallback)
		{
			float lo = Math.Min(_minValue, _maxValue);
			float hi = Math.Max(_minValue, _maxValue);
			float newValue = Math.Min(hi, Math.Max(lo, input));
			if (_wholeNumbers)
				newValue = Mathf.Round(newValue);
			if (_value == newValue)
				return;
			_value = newValue;
			if (sendCallback)
				_onValueChanged.Invoke(newValue);
		}
	}
}

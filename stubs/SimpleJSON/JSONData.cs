// Stand-in for SimpleJSON's JSONData: a single value (string, number, boolean or null). It keeps its kind:
// string assignment stores a JSON string, AsInt / AsFloat / AsDouble assignment a JSON number, AsBool
// assignment a JSON boolean, and the writer emits each kind as such.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		internal enum Kind { String, Number, Bool, Null }

		//CLASS PROPERTIES
		private string _text;
		private Kind _kind;


		//PUBLIC METHODS

		public JSONData(string value)
		{
			setText(value);
		}

		public JSONData(int value)
		{
			AsInt = value;
		}

		private JSONData(string text, Kind kind)
		{
			_text = text;
			_kind = kind;
		}

		public override string Value
		{
			get { return _kind == Kind.Null ? string.Empty : _text; }
			set { setText(value); }
		}

		public override int AsInt
		{
			get { return base.AsInt; }
			set { setNumber(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public override float AsFloat
		{
			get { return base.AsFloat; }
			set { setNumber(value.ToString("R", CultureInfo.InvariantCulture)); }
		}

		public override double AsDouble
		{
			get { return base.AsDouble; }
			set { setNumber(value.ToString("R", CultureInfo.InvariantCulture)); }
		}

		public override bool AsBool
		{
			get { return base.AsBool; }
			set
			{
				_text = value ? "true" : "false";
				_kind = Kind.Bool;
			}
		}


		//HELPERS

		internal override bool isNull
		{
			get { return _kind == Kind.Null; }
		}

		internal static JSONData nullNode()
		{
			return new JSONData(string.Empty, Kind.Null);
		}

		/// <summary>A number whose text the parser has already checked.</summary>
		internal static JSONData number(string text)
		{
			return new JSONData(text, Kind.Number);
		}

		internal static JSONData boolean(bool value)
		{
			return new JSONData(value ? "true" : "false", Kind.Bool);
		}

		private void setText(string value)
		{
			if (value == null)
			{
				_text = string.Empty;
				_kind = Kind.Null;
			}
			else
			{
				_text = value;
				_kind = Kind.String;
			}
		}

		private void setNumber(string text)
		{
			_text = text;
			_kind = Kind.Number;
		}

		internal override void write(StringBuilder sb)
		{
			switch (_kind)
			{
				case Kind.String: writeString(sb, _text); break;
				case Kind.Null: sb.Append("null"); break;
				default: sb.Append(_text); break;
			}
		}
	}
}

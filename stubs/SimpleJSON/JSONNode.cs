// Stand-in for the SimpleJSON library (the old API with JSONClass / JSONData): JSONNode, the base of every
// node. Written from the game's callers: indexers, Value, Add, the As* readers and writers, AsArray /
// AsObject, the string conversions, the null comparison and Parse. Reading a missing key or index gives a
// "lazy" node that compares equal to null and, when assigned to, creates what it names in its parent.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		//INDEXERS

		/// <summary>The element at index, or a lazy node when there is none.</summary>
		public virtual JSONNode this[int index]
		{
			get { return new JSONLazyNode(this, null); }
		}

		/// <summary>The child under key, or a lazy node when there is none.</summary>
		public virtual JSONNode this[string key]
		{
			get { return new JSONLazyNode(this, key); }
			set { throw new InvalidOperationException("SimpleJSON: " + GetType().Name + " has no keys"); }
		}

		//PROPERTIES

		/// <summary>The plain text of a value node ("" for objects, arrays, null and missing nodes).</summary>
		public virtual string Value
		{
			get { return string.Empty; }
			set { throw new InvalidOperationException("SimpleJSON: cannot set a value on a " + GetType().Name); }
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public virtual JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		public virtual int AsInt
		{
			get { return (int)numberOf(Value); }
			set { throw new InvalidOperationException("SimpleJSON: cannot set a number on a " + GetType().Name); }
		}

		public virtual float AsFloat
		{
			get { return (float)numberOf(Value); }
			set { throw new InvalidOperationException("SimpleJSON: cannot set a number on a " + GetType().Name); }
		}

		public virtual double AsDouble
		{
			get { return numberOf(Value); }
			set { throw new InvalidOperationException("SimpleJSON: cannot set a number on a " + GetType().Name); }
		}

		/// <summary>true / false (any case), or a number: non-zero is true. Anything else is false.</summary>
		public virtual bool AsBool
		{
			get
			{
				string text = Value.Trim();
				if (string.Equals(text, "true", StringComparison.OrdinalIgnoreCase))
					return true;
				if (string.Equals(text, "false", StringComparison.OrdinalIgnoreCase))
					return false;
				return numberOf(text) != 0;
			}
			set { throw new InvalidOperationException("SimpleJSON: cannot set a boolean on a " + GetType().Name); }
		}

		//PUBLIC METHODS

		/// <summary>Adds a child under key (an array ignores the key and appends).</summary>
		public virtual void Add(string key, JSONNode item)
		{
			throw new InvalidOperationException("SimpleJSON: cannot add to a " + GetType().Name);
		}

		/// <summary>Appends a child without a key.</summary>
		public virtual void Add(JSONNode item)
		{
			Add(null, item);
		}

		public static JSONNode Parse(string text)
		{
			return JSONParser.parse(text);
		}

		/// <summary>Compact JSON text of this node.</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			write(sb);
			return sb.ToString();
		}

		//OPERATORS

		public static implicit operator JSONNode(string s)
		{
			return s == null ? (JSONNode)JSONData.nullNode() : new JSONData(s);
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		/// <summary>Reference equality, except that a missing (lazy) node and a JSON null equal null.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			bool aNull = a is null || a.isNull;
			bool bNull = b is null || (b is JSONNode nb && nb.isNull);
			return aNull && bNull;
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		//HELPERS

		/// <summary>True for a JSON null and for a lazy node that has not been assigned.</summary>
		internal virtual bool isNull
		{
			get { return false; }
		}

		internal abstract void write(StringBuilder sb);

		/// <summary>A stored child is never a C# null: null becomes a JSON null node.</summary>
		internal static JSONNode orNull(JSONNode node)
		{
			return node is null ? JSONData.nullNode() : node;
		}

		/// <summary>The number in text ("true" is 1, "false" 0); 0 when it is not a number.</summary>
		internal static double numberOf(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			text = text.Trim();
			if (string.Equals(text, "true", StringComparison.OrdinalIgnoreCase))
				return 1;
			if (string.Equals(text, "false", StringComparison.OrdinalIgnoreCase))
				return 0;
			double d;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			return 0;
		}

		internal static void writeString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}

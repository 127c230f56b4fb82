// Stand-in for SimpleJSON's JSONClass: a JSON object, keys kept in insertion order, plus the Keys list the
// game's SimpleJSONSerializer walks.
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONClass : JSONNode
	{
		//CLASS PROPERTIES
		private readonly List<string> _keys = new List<string>();
		private readonly Dictionary<string, JSONNode> _items = new Dictionary<string, JSONNode>();


		//PUBLIC METHODS

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				if (key != null && _items.TryGetValue(key, out node))
					return node;
				return new JSONLazyNode(this, key);
			}
			set { Add(key, value); }
		}

		/// <summary>The keys in insertion order (a copy, so the object may change while it is walked).</summary>
		public IEnumerable<string> Keys
		{
			get { return _keys.ToArray(); }
		}

		/// <summary>Sets key to item, replacing an existing child and keeping its place.</summary>
		public override void Add(string key, JSONNode item)
		{
			if (key == null)
				throw new InvalidOperationException("SimpleJSON: a JSONClass child needs a key");
			if (!_items.ContainsKey(key))
				_keys.Add(key);
			_items[key] = orNull(item);
		}


		//HELPERS

		internal override void write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < _keys.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				writeString(sb, _keys[i]);
				sb.Append(':');
				_items[_keys[i]].write(sb);
			}
			sb.Append('}');
		}
	}
}

// Stand-in for SimpleJSON's JSONArray: an ordered list of nodes. Add(key, item), the form Add(item) goes
// through, ignores the key and appends.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		//CLASS PROPERTIES
		private readonly List<JSONNode> _items = new List<JSONNode>();


		//PUBLIC METHODS

		public override JSONNode this[int index]
		{
			get
			{
				if (index < 0 || index >= _items.Count)
					return new JSONLazyNode(this, null);
				return _items[index];
			}
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public override void Add(string key, JSONNode item)
		{
			_items.Add(orNull(item));
		}


		//HELPERS

		internal override void write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < _items.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				_items[i].write(sb);
			}
			sb.Append(']');
		}
	}
}

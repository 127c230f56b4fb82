// Stand-in for SimpleJSON's missing-node behaviour: what reading an absent key or index returns. It equals
// null, reads as "" / 0 / false, and on the first assignment (obj["id"].AsInt = 1, obj["x"]["y"] = "s",
// club["ground"].Add(x)) creates the node it stands for in its parent; later calls go to that node.
using System.Text;

namespace SimpleJSON
{
	internal sealed class JSONLazyNode : JSONNode
	{
		//CLASS PROPERTIES
		private readonly JSONNode _parent;
		private readonly string _key;     // null: an array element (appended when created)
		private JSONNode _made;


		//PUBLIC METHODS

		internal JSONLazyNode(JSONNode parent, string key)
		{
			_parent = parent;
			_key = key;
		}

		public override JSONNode this[int index]
		{
			get { return _made is null ? new JSONLazyNode(this, null) : _made[index]; }
		}

		public override JSONNode this[string key]
		{
			get { return _made is null ? new JSONLazyNode(this, key) : _made[key]; }
			set
			{
				if (_made is null)
					make(new JSONClass());
				_made[key] = value;
			}
		}

		public override string Value
		{
			get { return _made is null ? string.Empty : _made.Value; }
			set
			{
				if (_made is null)
					make(new JSONData(value));
				else
					_made.Value = value;
			}
		}

		public override JSONArray AsArray
		{
			get { return _made is null ? null : _made.AsArray; }
		}

		public override JSONClass AsObject
		{
			get { return _made is null ? null : _made.AsObject; }
		}

		public override int AsInt
		{
			get { return base.AsInt; }
			set { valueNode().AsInt = value; }
		}

		public override float AsFloat
		{
			get { return base.AsFloat; }
			set { valueNode().AsFloat = value; }
		}

		public override double AsDouble
		{
			get { return base.AsDouble; }
			set { valueNode().AsDouble = value; }
		}

		public override bool AsBool
		{
			get { return base.AsBool; }
			set { valueNode().AsBool = value; }
		}

		/// <summary>Without a key the missing node becomes an array, with a key an object.</summary>
		public override void Add(string key, JSONNode item)
		{
			if (_made is null)
				make(key == null ? (JSONNode)new JSONArray() : new JSONClass());
			_made.Add(key, item);
		}


		//HELPERS

		internal override bool isNull
		{
			get { return _made is null || _made.isNull; }
		}

		private JSONNode valueNode()
		{
			if (_made is null)
				make(JSONData.nullNode());
			return _made;
		}

		/// <summary>Puts node where this lazy node points (a lazy parent creates itself first).</summary>
		private void make(JSONNode node)
		{
			_made = node;
			_parent.Add(_key, node);
		}

		internal override void write(StringBuilder sb)
		{
			if (_made is null)
				sb.Append("null");
			else
				_made.write(sb);
		}
	}
}

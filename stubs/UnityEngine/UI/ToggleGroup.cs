// Stand-in for Unity's UnityEngine.UI.ToggleGroup: knows the enabled toggles that name it as their group and
// keeps at most one of them on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		private List<Toggle> _toggles = new List<Toggle>();

		// A copied group may carry references to toggles that do not name it; only its own members count.
		private IEnumerable<Toggle> members()
		{
			return _toggles.Where(t => t != null && t.group == this).ToList();
		}

		internal void registerToggle(Toggle toggle)
		{
			if (!_toggles.Contains(toggle))
				_toggles.Add(toggle);
		}

		internal void unregisterToggle(Toggle toggle)
		{
			_toggles.Remove(toggle);
		}

		internal void notifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in members())
			{
				if (t != toggle)
					t.isOn = false;
			}
		}

		internal bool anyTogglesOn()
		{
			return members().Any(t => t.isOn);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return members().Where(t => t.isOn);
		}
	}
}

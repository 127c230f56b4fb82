/*
 * Serializable theme with a name, a thumbnail and an attached Requirement.
 */
using System;

namespace model.data
{
	[Serializable]
	public class Theme
	{
		public int id;
		public string name;
		public string thumb;
		public Requirement require;
	}
}

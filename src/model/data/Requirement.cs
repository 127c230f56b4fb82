/*
 * Serializable set of resource costs and a level, with level defaulting to 20.
 */
using System;

namespace model.data
{
	[Serializable]
	public class Requirement
	{
		public int health;
		public int token;
		public int money;
		public int morale;
		public int condition;
		public int stadium;
		public int level = 20;

		/// <summary>
		/// Every parameter is optional and level defaults to 20, as the field does, so create()
		/// equals new Requirement(); create(money: 500) gives money 500, level 20 and zero for the
		/// rest.
		/// </summary>
		public static Requirement create(int token = 0, int money = 0, int health = 0, int morale = 0, int condition = 0, int level = 20, int stadium = 0) {
			Requirement requirement = new Requirement();
			requirement.token = token;
			requirement.money = money;
			requirement.health = health;
			requirement.morale = morale;
			requirement.condition = condition;
			requirement.level = level;
			requirement.stadium = stadium;
			return requirement;
		}
	}
}

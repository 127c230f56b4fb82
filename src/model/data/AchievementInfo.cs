/*
 * Serializable pair of an achievement id and a season number.
 */
using System;
using SimpleJSON;
using model.data;
using model.data.team;
using model.data.league;

namespace model.data
{
	[Serializable]
	public class AchievementInfo
	{
		public int achievement_id;
		public int season;
	}
}

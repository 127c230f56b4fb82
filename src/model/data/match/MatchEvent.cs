/*
 * Defines the match event log: MatchEventTypes gives the string values for an event's type,
 * MatchEventGroup bundles the events that share one minute, and MatchEvent records a single action
 * with its type, match period, the two player ids and names involved and their team ids.
 */
using System;
using System.Collections.Generic;
using model.data.team;

namespace model.data.match{
	public class MatchEventTypes {
		public const string CROSS = "CROSS";
		public const string PASS = "PASS";
		public const string LONG_PASS = "LONG_PASS";
		public const string SHOOT = "SHOOT";
		public const string ASSIST = "ASSIST";
		public const string PENALTY = "PENALTY";
		public const string PUNCH = "PUNCH";
		public const string CATCH = "CATCH";
		public const string TACKLE = "TACKLE";
		public const string MARK = "MARK";
		public const string BLOCK = "BLOCK";
		public const string BALL_LOST = "BALL_LOST";
		public const string FOUL = "FOUL";
		public const string OUT = "OUT";
		public const string CORNER = "CORNER";
		public const string TOUCH = "TOUCH";
		public const string YELLOW_CARD = "YELLOW_CARD";
		public const string RED_CARD = "RED_CARD";
		public const string INJURY = "INJURY";
		public const string GOAL = "GOAL";
		public const string WHISTLE = "WHISTLE";
		public const string REPLACE_REQUEST = "REPLACE_REQUEST";
		public const string REPLACE_PROCESS = "REPLACE_PROCESS";
	}

	/// <summary>
	/// Match.event_groups holds these; every event in events shares the group's one minute value.
	/// </summary>
	[Serializable]	
	public class MatchEventGroup {
		public int minute;
		public List<MatchEvent> events = new List<MatchEvent>();
	}

	[Serializable]	
	public class MatchEvent {
		// Values of state: the match period an event happens in, in match order.
		public const int STATE_TYPE_FIRST_HALF = 1, STATE_TYPE_FIRST_HALF_BREAK = 2, STATE_TYPE_SECOND_HALF = 3, STATE_TYPE_SECOND_HALF_BREAK = 4,
			STATE_TYPE_ADDITIONAL_FIRST_HALF = 5, STATE_TYPE_ADDITIONAL_FIRST_HALF_BREAK = 6, STATE_TYPE_ADDITIONAL_SECOND_HALF = 7,
			STATE_TYPE_ADDITIONAL_SECOND_HALF_BREAK = 8, STATE_TYPE_PENALTY_KICKS = 9, STATE_TYPE_END_OF_MATCH = 10;
		/// <summary>
		/// A string, so it is compared by value; MatchEventTypes holds the names to compare it
		/// with.
		/// </summary>
		public string type;
		public int state;		
		/// <summary>
		/// from, to and both team ids default to -1 and both names to empty, so a participant that
		/// is never filled in reads as -1 and "" rather than 0 or null.
		/// </summary>
		public int from = -1;
		public int to = -1;				
		public string from_name = string.Empty;
		public string to_name = string.Empty;	
		public int from_team_id = -1;
		public int to_team_id = -1;				
	}
}

/*
 * Serializable set of game settings such as URLs, ratios and prices. Only the four int fields
 * starting at friendly_match_max_hours have defaults; the rest start at zero or null until filled.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;

namespace model.data
{
	[Serializable]
	public class Settings
	{
		public int time;
		public string socket_url ;
		public string asset_url;
		public string host_url;
		public int boost_ratio;
		public int auction_days;
		public float player_agent_value_ratio;
		public float player_auction_value_ratio;
		public float player_auction_bid_ratio;
		public float player_contract_renew_ratio;
		public int player_max_offer;
		public int price_for_clubkit_save;
		public int price_for_club_save;
		public int price_for_player_save;
		public int price_for_auction_bid;
		public int price_for_make_offer;
		public int price_for_player_boost;
		public int friendly_match_max_hours = 5;
		public int friendly_match_min_minutes = 15;
		public int player_min_attribute = 30;
		public int local_notif_advance_time = 200;
		public List<string> club_color_palette;
		/// <summary>
		/// A two-level map from string to string to int; it stays null until set.
		/// </summary>
		public Dictionary<string, Dictionary<string, int>> position_strength_relations;
	}
}

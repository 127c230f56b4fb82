/*
 * Serializable snapshot of client state: save timestamps, a request counter, and one dictionary of
 * records keyed by int id for each proxy. This includes the single-record user and transfer data.
 * Every dictionary starts empty, so a new SavedGame has no null collections.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using model.data;
using model.data.team;
using model.data.league;
using model.data.finance;
using model.data.inbox;
using model.data.ground;
using model.data.training;

namespace model.data
{
	[Serializable]
	public class SavedGame 
	{
		public double localSaveTime;
		public double serverLastUpdateTime;
		/// <summary>
		/// Starts at 0 for a new save.
		/// </summary>
		public int clientReqId = 0;
		/// <summary>
		/// The field names follow the proxies, such as teamProxyDic for TeamProxy's Team data;
		/// sponsorshipDic, achivementDic and transferDic drop the Proxy part.
		/// </summary>
		public Dictionary<int, Team> teamProxyDic = new Dictionary<int, Team>();
		public Dictionary<int, Club> clubProxyDic = new Dictionary<int, Club>();
		public Dictionary<int, Fixture> fixtureProxyDic = new Dictionary<int, Fixture>();	
		public Dictionary<int, BaseBuilding> groundProxyDic = new Dictionary<int, BaseBuilding>();	
		public Dictionary<int, League> leagueProxyDic = new Dictionary<int, League>();	
		public Dictionary<int, Player> playerProxyDic = new Dictionary<int, Player>();	
		public Dictionary<int, Staff> staffProxyDic = new Dictionary<int, Staff>();	
		public Dictionary<int, Standing> standingProxyDic = new Dictionary<int, Standing>();
		public Dictionary<int, BaseTraining> trainingProxyDic = new Dictionary<int, BaseTraining>();
		public Dictionary<int, Settings> settingsProxyDic = new Dictionary<int, Settings>();
		public Dictionary<int, User> userProxyDic = new Dictionary<int, User>();
		public Dictionary<int, Sponsorship> sponsorshipDic = new Dictionary<int, Sponsorship>();
		public Dictionary<int, StoreItem> storeProxyDic = new Dictionary<int, StoreItem>();
		public Dictionary<int, Theme> themeProxyDic = new Dictionary<int, Theme>();
		public Dictionary<int, MessageData> inboxProxyDic = new Dictionary<int, MessageData>();
		public Dictionary<int, Achivement> achivementDic = new Dictionary<int, Achivement>();
		public Dictionary<int, Transfer> transferDic = new Dictionary<int, Transfer>();
	}
}

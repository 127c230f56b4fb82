/*
 * Serializable club record holding resources, facility orders and finance. staffObjs, groundObjs
 * and stadBuildingObj store nothing; each read queries clubProxy or groundProxy through
 * GameManager. Their results therefore follow the proxies' current data and need those proxies
 * loaded.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace model.data
{
	[Serializable]
	public class Club
	{
		public int id;
		public string name = String.Empty;
		public string fb_id = String.Empty;
		public string fb_image_url = String.Empty;
		public string nationality = String.Empty;
		public string manager_name = String.Empty;
		public string location = String.Empty;
		public string stadium = String.Empty;
		public team.ClubKit kit;
		public int user = 0;
		public int token = 0;
		public int money = 0;
		public int morale = 0;
		public int fan = 0;
		public int condition = 0;
		public int health = 0;
		public int training_capacity = 0;
		public int founded = 0;
		public int budget = 0;
		public int stadium_id = 0;
		public finance.Finance finance;
		/// <summary>
		/// Both maps start empty rather than null; each is keyed by int, with an Order holding
		/// start and end times as the value.
		/// </summary>
		public Dictionary<int, Order> ground = new Dictionary<int, Order>();
		public Dictionary<int, Order> staff = new Dictionary<int, Order>();
		public List<int> signed_sponsorships;

		public Dictionary<string, Staff> staffObjs {
			get {return GameManager.instance.clubProxy.getStaffByClubId(id);}
		}

		public Dictionary<string, ground.BaseBuilding> groundObjs {
			get {return GameManager.instance.clubProxy.getGroundBuildingsByClubId(id);}
		}

		public ground.BaseBuilding stadBuildingObj {
			get {return GameManager.instance.groundProxy.getDataById(stadium_id);}
		}
	}
	
	[Serializable]
	public class Order {
		/// <summary>
		/// id defaults to -1, while start_time and end_time default to 0.
		/// </summary>
		public int id = -1;
		public int start_time;
		public int end_time;
	}

	[Serializable]
	public class PlayerOffer
	{
		public int id;
		public int club_id;
		public string club_name;
		public int money;
	}
}

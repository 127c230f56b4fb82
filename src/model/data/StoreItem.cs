/*
 * Serializable store catalogue entry. type holds a StoreItemType as an int, and cross_store_id is
 * the product id that StoreProxy registers with Unity IAP.
 */
using System;
using SimpleJSON;

namespace model.data
{
	[Serializable]
	public class StoreItem
	{

		public int id;
		public int type; //StoreItemType
		public int amount;
		public int price;
		public string cross_store_id = string.Empty;
		public string thumb_url = string.Empty;
		public string adjust_token = string.Empty;
		/// <summary>
		/// Both default to -1; with discount_end_time at -1, StoreProxy.getCampaingByType does not
		/// pick the item.
		/// </summary>
		public int discount_ratio = -1;
		public int discount_end_time = -1;

		/// <summary>
		/// Maps a type to a name string and returns null for any value not listed.
		/// </summary>
		public static string getStoreItemTypeName(StoreItemType type) {
			switch(type) {
			case StoreItemType.Bundle:
				return "Bundle";
			case StoreItemType.Condition:
				return "ConditionBoost";
			case StoreItemType.Health:
				return "HealthBoost";
			case StoreItemType.Money:
				return "Money";
			case StoreItemType.Morale:
				return "MoraleBoost";
			case StoreItemType.Token:
				return "Token";
			}
			return null;
		}
	}
}

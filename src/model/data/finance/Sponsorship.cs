using System;
using model.data;

namespace model.data.finance {
	/// <summary>
	/// type holds a SponsorType value stored as an int.
	/// </summary>
	[Serializable]
	public class Sponsorship
	{
		public int id;
		public int type; //SponsorType 
		public string desc;
		public string title;
		public string thumb_url;
		public int benefit_money;
		public int benefit_token;
		public int sponsor_img;
	}
}

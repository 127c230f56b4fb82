/*
 * Serializable finance data as eight int lists, one for each named income or expense category;
 * each list stays null until filled.
 */
using System;
using System.Collections.Generic;

namespace model.data.finance
{
	[Serializable]
	public class Finance
	{
		public List<int> investment;
		public List<int> ticket_sales;
		public List<int> sponsorship;
		public List<int> transfers_out;
		public List<int> player_wages;
		public List<int> transfers_in;
		public List<int> win_bonusses;
		public List<int> construction;
	}
}

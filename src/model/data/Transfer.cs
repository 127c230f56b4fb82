/*
 * Serializable record of three int lists, kept by TransferProxy as its one record.
 */
using System;
using System.Collections.Generic;

namespace model.data {
	[Serializable]
	public class Transfer 
	{
		public List<int> following_players;
		public List<int> auction_players;
		public List<int> scout_players;
	}
}

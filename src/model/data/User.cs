/*
 * Serializable account record: id defaults to -1 and most strings to empty, but username and
 * friend_club_list stay null until set. UserProxy keeps one User.
 */
using System;
using System.Collections.Generic;

namespace model.data
{
	[Serializable]
	public class User
	{
		public int id = -1;
		public string name = string.Empty;
		public string username;
		public string email = string.Empty;
		public string lang_code = string.Empty;
		public string google_id = string.Empty;
		public string google_name = string.Empty;
		public bool google_auth = false;
		public List<int> friend_club_list;
	}
}

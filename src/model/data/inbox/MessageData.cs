/*
 * Serializable inbox message with an int date, action and image codes, and a string-to-string
 * param map; is_popup is an int, not a bool.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;


namespace model.data.inbox {

	[Serializable]
	public class MessageData
	{
		public int id;
		public int date;
		public string title;
		public string message;
		public int action_type;
		public int image_type;
		public int is_popup;
		public Dictionary<string, string> param;
	}
}

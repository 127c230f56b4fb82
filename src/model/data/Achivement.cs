/*
 * Serializable achievement definition with an int type, an image URL, a title and a description.
 */
using System;
using SimpleJSON;

namespace model.data
{
	[Serializable]
	public class Achivement
	{
		public int id;
		public int type;
		public string image_url;	
		public string title;
		public string desc;
	}
}

/*
 * StaffTypes holds string constants for staff kinds, and Staff is a serializable staff record.
 * Staff.type is a free string, so nothing ties it to those constants.
 */
using System;


namespace model.data
{
	public class StaffTypes
	{
		public const string coach = "coach";
		public const string trainer = "trainer";
		public const string scout = "scout";
		public const string doctor = "doctor";
		public const string therapist = "therapist";
	}
	[Serializable]
	public class Staff
	{
		public int id;
		public string type;
		public int level;
		public string name;
		public string desc;
		public Requirement require;
		public string asset_thumb;
	}
}

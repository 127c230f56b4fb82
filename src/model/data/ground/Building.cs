/*
 * BuildingType collects building type strings, and BaseBuilding holds the fields every building
 * shares, including two Requirements. The subclasses add no fields except StadBuilding's capacity,
 * so otherwise they differ only by class. Club.stadBuildingObj returns a BaseBuilding, so reading
 * capacity needs a cast to StadBuilding.
 */
using System;
using model.data;

namespace model.data.ground
{
	public class BuildingType
	{
		
		public const string Stadium = "stadium";	
		public const string StadiumGrass = "grass";	
		public const string Hospital = "hospital";	
		public const string HospitalHealth = "health";	
		public const string HospitalMorale = "morale";	
		public const string HospitalPhysio = "physio";	
		public const string Training = "training";	
		public const string Hotel = "hotel";	
		public const string Store = "store";	
		public const string Carpark = "carpark";	
		public const string Cafe = "cafe";
	}

	[Serializable]
	public class BaseBuilding
	{
		public int id;
		public string type;
		public int level;
		public int upgrade_needs_time;
		public string asset_name;
		public string asset_thumb;
		public string title;
		public string desc;
		public Requirement require;
		/// <summary>
		/// Separate from require; both Requirement fields stay null until set.
		/// </summary>
		public Requirement quick_require;
	}

	[Serializable]
	public class CafeBuilding : BaseBuilding
	{
	}

	[Serializable]
	public class CarparkBuilding : BaseBuilding
	{
	}

	[Serializable]
	public class HospitalBuilding : BaseBuilding
	{
	}

	[Serializable]
	public class HotelBuilding : BaseBuilding
	{
	}

	[Serializable]
	public class StadBuilding : BaseBuilding
	{
		public int capacity;
	}

	[Serializable]
	public class StoreBuilding : BaseBuilding
	{

	}

	[Serializable]
	public class TrainingBuilding : BaseBuilding
	{
	}
}

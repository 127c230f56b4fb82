/*
 * Training definitions: BaseTraining holds the shared fields, which are name, team flag,
 * description, type, allowed positions, a quick and a normal requirement, duration and XP per
 * attribute group, while subclasses add position_type, skill_type or special_type. TrainingTypes
 * names the type strings.
 */
using System;
using System.Collections.Generic;
namespace model.data.training{
	public class TrainingTypes {
		public const String ABILITY = "ability";
		public const String SKILL = "skill";
		public const String POSITION = "position";
		public const String SPECIAL = "special";
	}

	[Serializable]
	public class BaseTraining  {
		public int id;
		public string name;
		public bool is_team;				
		public string desc;
		public string type;
		public List<string> positions = new List<string>();
		public Requirement quick_require;
		public Requirement require;		
		public int needs_time;
		/// <summary>
		/// One XP field per attribute group, with the same names as Player's _xp fields: defense,
		/// attack, speed, shoot, pass, physical, dribbling, set and gk.
		/// </summary>
		public int defense_xp;
		public int attack_xp;
		public int speed_xp;
		public int shoot_xp;
		public int pass_xp;
		public int physical_xp;		
		public int dribbling_xp;		
		public int set_xp;		
		public int gk_xp;	
	}

	[Serializable]
	public class PositionTraining : BaseTraining {
		public string position_type;
	}

	[Serializable]
	public class SkillTraining : BaseTraining {
		public string skill_type;
	}

	[Serializable]
	public class SpecialTraining : BaseTraining {
		public int special_type;
	}
}

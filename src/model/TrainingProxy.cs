/*
 * Stores trainings of four kinds in one BaseTraining dictionary and hands out typed views of it.
 * The first time an id is seen, updateAsObject creates the subclass named by the JSON "type", then
 * deserializes the JSON into that object. Each typed getter filters dataDic by the type string and
 * casts each entry to its subclass.
 */
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;
using model.data;
using model.data.team;
using model.data.training;

namespace model
{
	public class TrainingProxy : BaseProxy<BaseTraining>
	{
		public TrainingProxy() {
		}

		public override string name {
			get {return "training";}
		}
		protected override void updateAsObject(JSONClass json) {
			int id = json["id"].AsInt;

			// The subclass is chosen only the first time an id appears; later updates deserialize
			// into the existing object whatever their type field says.
			if(dataDic.ContainsKey(id) == false) {
				switch((string)json["type"])
				{
				case "ability":
					dataDic[id] = new AbilityTraining();
					break;
				case "skill":
					dataDic[id] = new SkillTraining();
					break;
				case "position":
					dataDic[id] = new PositionTraining();
					break;
				case "special":
					dataDic[id] = new SpecialTraining();
					break;
				}
			}

			SimpleJSONSerializer.deserialize(json, dataDic[id]);
		}

		public Dictionary<int, AbilityTraining> getPlayerAbilityTrainings() {
			// Keeps only player ability trainings by dropping those with is_team set; keys come
			// from each training's own id field.
			return dataDic.Where(item => item.Value.type == "ability" && !item.Value.is_team).ToDictionary(item => item.Value.id, item => item.Value as AbilityTraining);
		}
		public Dictionary<int, SkillTraining> getSkillTrainings() {
			return dataDic.Where(item => item.Value.type == "skill").ToDictionary(item => item.Value.id, item => item.Value as SkillTraining);
		}
		public Dictionary<int, PositionTraining> getPositionTrainings() {
			return dataDic.Where(item => item.Value.type == "position").ToDictionary(item => item.Value.id, item => item.Value as PositionTraining);
		}
		public Dictionary<int, SpecialTraining> getSpecialTrainings() {
			return dataDic.Where(item => item.Value.type == "special").ToDictionary(item => item.Value.id, item => item.Value as SpecialTraining);
		}

		public SpecialTraining getSpecialTrainingByType(SpecialTrainingType specialType) {
			List<SpecialTraining> specialTrainings = getSpecialTrainings().Values.ToList();
			for(int i=0; i<specialTrainings.Count; i++) {
				// Returns the first special training, in dictionary order, whose special_type
				// matches, or null if none does.
				if(specialTrainings[i].special_type == (int)specialType)
					return specialTrainings[i];
			}
			return null;
		}
		public Dictionary<int, BaseTraining> getAllTrainings() {
			return dataDic;
		}
	}
}

/*
 * Keeps the ground buildings. When a building id is new, it builds the subclass named by the JSON
 * "type" and then fills that object from the JSON. findBuilding looks up a building by type and
 * level.
 */
using System.Linq;

using model.data.ground;
using SimpleJSON;

namespace model
{
    public class GroundProxy: BaseProxy<BaseBuilding>
    {
        public GroundProxy() {}

        public override string name { get { return "ground"; } }

        protected override void updateAsObject(JSONClass json)
        {
            int id = json["id"].AsInt;
            // The subclass is picked only the first time an id appears; later updates deserialize
            // into the existing object, so a changed "type" keeps the first subclass. An unknown
            // type falls back to a plain BaseBuilding.
            if (!dataDic.ContainsKey(id))
                switch ((string)json["type"])
                {
                    case "cafe": dataDic[id] = new CafeBuilding(); break;
                    case "carpark": dataDic[id] = new CarparkBuilding(); break;
                    case "hospital": dataDic[id] = new HospitalBuilding(); break;
                    case "hotel": dataDic[id] = new HotelBuilding(); break;
                    case "stadium": dataDic[id] = new StadBuilding(); break;
                    case "store": dataDic[id] = new StoreBuilding(); break;
                    case "training": dataDic[id] = new TrainingBuilding(); break;
                    default: dataDic[id] = new BaseBuilding(); break;
                }
            SimpleJSONSerializer.deserialize(json, dataDic[id]);
        }

        public BaseBuilding findBuilding(string type, int level)
        {
            // Returns the first building with this exact type and level, or the default value from
            // Find when none matches.
            return dataDic.Values.ToList().Find(obj => obj.type == type && obj.level == level);
        }
    }
}

/*
 * Holds achievement records received under the "achievements" key and filters them by their type.
 */
using System.Collections.Generic;
using System.Linq;
using model.data;

namespace model
{
    public class AchivementProxy : model.BaseProxy<model.data.Achivement>
    {
        public override string name
        {
            get { return "achievements"; }
        }

        public List<data.Achivement> getAchivementsByType(data.AchivementType achivementType)
        {
            // Compares each record's stored int with the enum's numeric value and returns a new
            // list, empty when none match.
            return this.dataDic.Values.ToList().FindAll(delegate(Achivement item) { return item.type == (int)achivementType; });
        }
	}
}

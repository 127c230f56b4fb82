/*
 * Keeps staff records and finds them by type, or by type and level. Both lookups read the
 * staffProxy instance held by GameManager.instance.
 */
using System.Collections.Generic;
using System.Linq;

using model.data;

namespace model
{
    public class StaffProxy : BaseProxy<Staff>
    {
        public StaffProxy() {}
        public override string name { get { return "staff"; } }

        /// <summary>
        /// Returns every staff member of the type, in the order the stored values are enumerated;
        /// the list is empty when none match.
        /// </summary>
        public List<model.data.Staff> getStaffByType(string type)
        {
            List<model.data.Staff> staff = new List<model.data.Staff>();
            List<model.data.Staff> allStaffs = GameManager.instance.staffProxy.dataDic.Values.ToList();
            foreach (model.data.Staff s in allStaffs)
            {
                if (s.type == type)
                    staff.Add(s);
            }
            return staff;
        }
        /// <summary>
        /// Returns the first staff member matching both type and level, or null when none does.
        /// </summary>
        public model.data.Staff getStaffByTypeAndLevel(string type, int level)
        {
            List<model.data.Staff> allStaffs = GameManager.instance.staffProxy.dataDic.Values.ToList();
            foreach (model.data.Staff s in allStaffs)
            {
                if (s.type == type && s.level == level)
                    return s;
            }
            return null;
        }
    }
}

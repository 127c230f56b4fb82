/*
 * Keeps sponsorship records and filters them by sponsor type.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Linq;

using model.data;
using model.data.finance;

namespace model
{
    public class SponsorProxy : BaseProxy<Sponsorship> 
    {
        public SponsorProxy() {}

        public override string name { get { return "sponsorships"; } }

        public List<Sponsorship> getSponsorshipsByType(SponsorType type)
        {
            // Reads GameManager.instance.sponsorProxy rather than this instance, and compares the
            // stored int type with the enum's integer value.
            return GameManager.instance.sponsorProxy.dataDic.Values.ToList().Where(item => item.type == (int)type).ToList();
        }
    }
}

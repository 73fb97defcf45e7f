// Stand-in for Helpshift.Campaigns.HelpshiftCampaigns: campaign properties are logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Helpshift.Campaigns
{
    public class HelpshiftCampaigns
    {
        private static HelpshiftCampaigns _instance;

        private HelpshiftCampaigns()
        {
        }

        public static HelpshiftCampaigns getInstance()
        {
            return _instance ?? (_instance = new HelpshiftCampaigns());
        }

        public void AddProperties(Dictionary<string, object> keyValues)
        {
            Debug.Log("[Helpshift] campaign properties " + string.Join(", ", keyValues.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

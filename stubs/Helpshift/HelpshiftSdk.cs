// Stand-in for Helpshift.HelpshiftSdk: support SDK calls that log; the notification count is always 0, sent to the game's callback object as the SDK does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        /// <summary>The callback GameObject named in the project's Helpshift config (unityGameObject).</summary>
        private const string UnityGameObject = "HelpshiftServiceProxy";

        private static HelpshiftSdk _instance;

        private HelpshiftSdk()
        {
        }

        public static HelpshiftSdk getInstance()
        {
            return _instance ?? (_instance = new HelpshiftSdk());
        }

        public void install()
        {
            Debug.Log("[Helpshift] installed");
        }

        public void registerForPush(string senderId)
        {
            Debug.Log("[Helpshift] registered for push " + senderId);
        }

        public void registerDelegates()
        {
        }

        public void setUserIdentifier(string identifier)
        {
            Debug.Log("[Helpshift] user " + identifier);
        }

        public void updateMetaData(Dictionary<string, object> metaData)
        {
            Debug.Log("[Helpshift] metadata " + string.Join(", ", metaData.Select(p => p.Key + "=" + (p.Value is string[] tags ? string.Join("|", tags) : p.Value))));
        }

        public void showFAQs()
        {
            Debug.Log("[Helpshift] showing the FAQs");
        }

        public void showSingleFAQ(string publishId)
        {
            Debug.Log("[Helpshift] showing FAQ " + publishId);
        }

        /// <summary>There are never notifications: 0, returned, or sent next frame to the callback object when asynchronous.</summary>
        public int getNotificationCount(bool isAsync)
        {
            if (!isAsync)
            {
                return 0;
            }

            EngineLoop.NextFrame(() =>
            {
                var receiver = GameObject.Find(UnityGameObject);
                if (receiver != null)
                {
                    receiver.SendMessage("didReceiveNotificationCount", "0");
                }
            });
            return -1;
        }
    }
}

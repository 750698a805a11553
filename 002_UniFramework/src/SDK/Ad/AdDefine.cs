/*
 * Payloads parsed from an ad event's JSON extra text: load-failure code and message, and revenue.
 */
using UnityEngine.Events;


namespace SDK.Ad
{
    public class EAdLoadFailedMsg
    {
        public int    code;
        public string msg;
    }


    public class EAdRevenuePainedMsg
    {
        public string revenue;
        public string unitId;
    }
}

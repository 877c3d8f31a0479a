// Stand-in for the Fabric / Crashlytics Answers SDK (Fabric.Answers): events are written to the log, not sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            string attrs = customAttributes == null ? "" : string.Join(", ", customAttributes.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Answers: " + eventName + " {" + attrs + "}");
        }
    }
}

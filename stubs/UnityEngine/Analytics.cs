// Stand-in for Unity Analytics (UnityEngine.Analytics), used because the real analytics service cannot run here.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parameters = new List<string>();
            foreach (var pair in eventData)
            {
                parameters.Add(pair.Key + " = " + pair.Value);
            }
            Debug.Log("Analytics: " + customEventName + " { " + string.Join(", ", parameters) + " }");
        }
    }
}

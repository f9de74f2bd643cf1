// Stand-in for the analytics service (AppMetrica). Nothing is sent: each event is kept with its
// parameters and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppMetrica
{
    public static AppMetrica Instance = new AppMetrica();
    public readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

    public void ReportEvent(string name, Dictionary<string, object> parameters)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, parameters));
        Runtime.Log("[metrica] " + name + " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}");
    }
}

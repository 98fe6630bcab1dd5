// Stand-in for the publisher's analytics service: it keeps the events it was given.
using System.Collections.Generic;

public class MGAnalytics
{
    static readonly MGAnalytics instance = new MGAnalytics();

    public readonly List<string> events = new List<string>();

    public static MGAnalytics getInstance()
    {
        return instance;
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        events.Add(category + "/" + action + "/" + label + "/" + value);
    }
}

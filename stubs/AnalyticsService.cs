// Stand-in for the analytics service that SoldeFen.IgaworksManager reports to: prints each event.
using System;

public static class AnalyticsService
{
    public static void Send(string kind, string activity, string subActivity)
    {
        Console.WriteLine("analytics: {0} {1}{2}", kind, activity, string.IsNullOrEmpty(subActivity) ? string.Empty : " / " + subActivity);
    }
}

/*
 * Forwards analytics events to AnalyticsService.Send as a category ("first time", "retention" or
 * "buy"), an activity and a sub-activity; the one-argument overloads pass an empty sub-activity.
 */
namespace SoldeFen
{
    /// <summary>
    /// Reports the analytics events: first-time experiences, retention and purchases.
    /// </summary>
    public static class IgaworksManager
    {
        public static void FirstTimeExperience(string activity)
        {
            FirstTimeExperience(activity, string.Empty);
        }

        public static void FirstTimeExperience(string activity, string subActivity)
        {
            AnalyticsService.Send("first time", activity, subActivity);
        }

        public static void Retention(string activity)
        {
            Retention(activity, string.Empty);
        }

        public static void Retention(string activity, string subActivity)
        {
            AnalyticsService.Send("retention", activity, subActivity);
        }

        public static void Buy(string productName, string subActivity)
        {
            AnalyticsService.Send("buy", productName, subActivity);
        }
    }
}

/*
 * Sends Unity Analytics custom events: "openApp" and "tapPHSlam" with no parameters, "levelWin"
 * with the level and stars, and "levelFail" with the level and an isLose flag.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class UnityAnalyticsManager
{
    public static void OpenAppAnalytics()
    {
        Analytics.CustomEvent("openApp", null);
    }

    public static void LevelWin(int level, int stars)
    {
        Analytics.CustomEvent("levelWin", new Dictionary<string, object> { { "level", level }, { "stars", stars } });
    }

    public static void LevelFail(int level, bool isLose)
    {
        Analytics.CustomEvent("levelFail", new Dictionary<string, object> { { "level", level }, { "isLose", isLose } });
    }

    public static void TapPHSlam()
    {
        Analytics.CustomEvent("tapPHSlam", null);
    }
}

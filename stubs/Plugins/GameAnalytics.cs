// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): every call is printed, one line each,
// "[analytics] ga <kind> ...".
using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Only Error exists here. The GameAnalytics SDK also has Debug, Info, Warning and Critical.
    /// </summary>
    public enum GAErrorSeverity
    {
        Error
    }

    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Console.WriteLine("[analytics] ga initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("[analytics] ga design " + eventName);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Console.WriteLine("[analytics] ga error " + severity + " " + message);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Console.WriteLine("[analytics] ga progression " + progressionStatus + " " + progression01 + " " + progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Console.WriteLine("[analytics] ga progression " + progressionStatus + " " + progression01 + " " + progression02 + " score=" + score);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType,
            string receipt, string signature)
        {
            // The receipt and signature are dropped. The SDK sends them on for receipt validation.
            Console.WriteLine("[analytics] ga business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            Console.WriteLine("[analytics] ga dimension01 " + customDimension);
        }

        public static void SetCustomDimension02(string customDimension)
        {
            Console.WriteLine("[analytics] ga dimension02 " + customDimension);
        }
    }
}

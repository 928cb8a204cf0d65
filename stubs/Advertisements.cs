// Stand-in for Unity's ad service (UnityEngine.Advertisements), which needs the Unity player and
// the ad network. There is no network here: initialising records the game id and test mode, an ad
// is ready once the service is initialised, and showing one prints that it was shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>True unless set otherwise, as on a platform without ads.</summary>
        public static bool isSupported { get; set; } = true;
        public static bool isInitialized { get; internal set; }
        public static string gameId { get; private set; }
        public static bool testMode { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            isInitialized = true;
        }

        public static bool IsReady() => isInitialized;

        public static void Show() => Debug.Log("Ad shown for game " + gameId + (testMode ? " (test mode)" : ""));
    }
}

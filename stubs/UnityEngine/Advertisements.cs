// Stand-in for the Unity Ads service (UnityEngine.Advertisements): an ad is ready and reports Finished
// once shown; a test may set it to be unready or to report Skipped or Failed.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() { return ready; }

        public static void Show(string placementId, ShowOptions options) {
            Console.WriteLine("[ad shown]");
            options.resultCallback(result);
        }

        internal static void Reset() {
            ready = true;
            result = ShowResult.Finished;
        }
    }
}

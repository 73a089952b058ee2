// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that is not rebuilt: Init answers at
// once, logging in grants the permissions asked for, ShareLink prints what is shared; each answers through
// its callback with a non-empty raw result.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }

    class Result : ILoginResult, IShareResult {
        public string Error { get { return null; } }
        public bool Cancelled { get { return false; } }
        public string RawResult { get; set; }
    }

    public static class FB {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
            IsInitialized = true;
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            IsLoggedIn = true;
            Console.WriteLine("[facebook] logged in with " + string.Join(", ", permissions));
            callback(new Result { RawResult = "{\"granted_permissions\":\"" + string.Join(",", permissions) + "\"}" });
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback) {
            Console.WriteLine("[facebook] shared " + contentURL + " \"" + contentTitle + "\" " + contentDescription);
            callback(new Result { RawResult = "{\"posted\":\"" + contentTitle + "\"}" });
        }

        internal static void Reset() {
            IsInitialized = false;
            IsLoggedIn = false;
        }
    }
}

// Stand-in for the Facebook SDK for Unity (the plug-in is not on this machine): the device is never logged in
// to Facebook; Init succeeds, a login ends cancelled, Graph calls and app links answer with an error, app
// events are printed.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppLinkResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    public class AccessToken
    {
        /// Null: nobody is logged in on this device.
        public static AccessToken CurrentAccessToken { get; private set; }

        public string UserId { get; private set; }
        public string TokenString { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class AppEventName
    {
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    public static class FB
    {
        public static string AppId { get { return "YOUR_FACEBOOK_APP_ID"; } }
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Always false in this stub, whereas the SDK reports true once a user has logged in.
        /// </summary>
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// No login dialog opens here: the callback at once gets a cancelled result with no error,
        /// whereas the SDK lets the user log in.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("[Facebook] login with read permissions: cancelled");
            if (callback != null)
            {
                callback(new Result(null, true));
            }
        }

        /// <summary>
        /// The query is never sent. The callback always gets a "not logged in" error, unlike the
        /// SDK, which makes the Graph request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(new Result("not logged in", false));
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var text = "[Facebook] app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "");
            if (parameters != null)
            {
                foreach (var pair in parameters)
                {
                    text += " " + pair.Key + "=" + pair.Value;
                }
            }
            Debug.Log(text);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback(new Result("no app link", false));
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new Result("not logged in", false));
                }
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new Result("no deferred app link", false));
                }
            }
        }

        class Result : ILoginResult, IGraphResult, IAppLinkResult, IAccessTokenRefreshResult
        {
            public Result(string error, bool cancelled)
            {
                Error = error;
                Cancelled = cancelled;
                RawResult = error == null ? "{\"cancelled\":true}" : "{\"error\":\"" + error + "\"}";
                ResultDictionary = new Dictionary<string, object>();
            }

            public string Error { get; private set; }
            public string RawResult { get; private set; }
            public IDictionary<string, object> ResultDictionary { get; private set; }
            public bool Cancelled { get; private set; }
        }
    }
}

namespace Facebook.MiniJSON
{
    /// The SDK's JSON helper; the project's example files only import its namespace.
    public static class Json
    {
    }
}

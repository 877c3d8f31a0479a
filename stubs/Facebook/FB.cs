// Stand-in for the Facebook SDK for Unity (Facebook.Unity): there is no Facebook service here.
// Init completes at once, nobody is ever logged in, a log-in answers cancelled, Graph API calls answer an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public sealed class AccessToken
    {
        // Nobody is logged in, so there is never a current token.
        public static AccessToken CurrentAccessToken { get; private set; }
        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
        private AccessToken() { }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("FB: ActivateApp (no Facebook service)");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Answered on the next frame, as the SDK answers after its dialog closes.
            EngineLoop.Post(() =>
            {
                Debug.Log("FB: log-in cancelled (no Facebook service)");
                callback?.Invoke(new Result(null, true));
            });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            callback?.Invoke(new Result("not connected", false));
        }

        private sealed class Result : ILoginResult, IGraphResult
        {
            public Result(string error, bool cancelled) { Error = error; Cancelled = cancelled; }
            public string Error { get; }
            public bool Cancelled { get; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
            public Texture2D Texture => null;
        }
    }

    public static class Utilities
    {
        // Typed read of a Graph result value: true only when the key is there and holds a T.
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out object o) && o is T t) { value = t; return true; }
            value = default;
            return false;
        }
    }
}

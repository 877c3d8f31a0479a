// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): there is no Tapjoy service here. Connect succeeds,
// placements never have content, and the currency balance is zero (so a spend never succeeds).
#pragma warning disable CS0067 // events a missing service never raises
using System;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;

        public static bool IsConnected { get; private set; }

        public static void Connect(string sdkKey)
        {
            IsConnected = true;
            Debug.Log("Tapjoy: connected (no Tapjoy service)");
            OnConnectSuccess?.Invoke();
        }

        // The wallet is empty: answers a balance of 0 once connected.
        public static void GetCurrencyBalance()
        {
            if (IsConnected) OnGetCurrencyBalanceResponse?.Invoke(string.Empty, 0);
        }

        // A zero balance cannot pay for a spend, so no spend response ever comes.
        public static void SpendCurrency(int amount)
        {
            Debug.Log("Tapjoy: spend of " + amount + " refused (balance 0)");
        }
    }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentDismiss;

        private readonly string name;
        private TJPlacement(string name) { this.name = name; }

        public static TJPlacement CreatePlacement(string placementName) => new TJPlacement(placementName);
        public string GetName() => name;

        // No content is ever available, so OnContentReady is never raised.
        public void RequestContent() => Debug.Log("Tapjoy: no content for placement \"" + name + "\"");
        public void ShowContent() { }
    }

    public class TapjoyRuntimeCallbacks
    {
        public virtual string GetFyberUserId() => null;
    }
}

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static void Install() { }
    }

    // The plugin's view of Unity, filled by TapjoyUnityInit; nothing here reads it (no Tapjoy service).
    public static class UnityDependency
    {
        public static TapjoyFunc<int> sceneCount;
        public static TapjoyFunc<SceneCompat> GetActiveScene;
        public static TapjoyFunc<int, SceneCompat> GetSceneAt;
        public static TapjoyFunc<object, string> ToJson;

        public static void OnActiveSceneChanged(SceneCompat previous, SceneCompat next) { }
        public static void OnSceneLoaded(SceneCompat scene, int mode) { }
        public static void OnSceneUnloaded(SceneCompat scene) { }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    public delegate T TapjoyFunc<T>();
    public delegate TResult TapjoyFunc<T, TResult>(T arg);

    public sealed class SceneCompat
    {
        public readonly object Scene;
        public readonly bool IsValid;
        public readonly int BuildIndex;
        public readonly string Name;
        public readonly string Path;

        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            Scene = scene; IsValid = isValid; BuildIndex = buildIndex; Name = name; Path = path;
        }
    }
}

// Stand-in for the Spil Games SDK (Spil, SpilGames.Unity): there is no Spil service here.
// The SDK object exists, but its privacy settings screen is not available, no ad network answers (no ad of
// any kind is ever available, so none is shown), events are written to Debug.Log, and no privacy choice
// (consent, no-ads) was ever recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// src only imports these two; a namespace exists in a referenced assembly only when it holds a type.
namespace Spil.Events { public static class NamespaceMarker { } }
namespace Spil.Requests { public static class NamespaceMarker { } }

namespace SpilGames.Unity
{
    public sealed class Spil
    {
        public static Spil Instance { get; } = new Spil();
        private Spil() { }

        public void ShowPrivacyPolicySettings() => Debug.Log("Spil: privacy policy settings not available (no Spil service)");

        public bool IsAdAvailable(string adType) => false;

        // Nothing to show: answers at once that the ad was not shown (so nothing is rewarded).
        public void ShowAd(string adType, Action<bool> onClosed)
        {
            Debug.Log("Spil: no " + adType + " ad available (no Spil service)");
            onClosed?.Invoke(false);
        }

        public bool HasGivenFullConsent => false;
        public bool HasNoAdsSetting => false;

        public void TrackEvent(string eventName, Dictionary<string, object> data = null)
        {
            string attrs = data == null ? "" : string.Join(", ", data.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Spil event: " + eventName + " {" + attrs + "}");
        }
    }
}

namespace SpilGames.Unity.Base.Implementations
{
    public class SpilUnityImplementationBase
    {
        public enum BannerPosition { BOTTOM }
        public enum BannerAdSize { SMART_BANNER }
    }
}

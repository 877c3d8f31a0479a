// Stand-in for the Spil Games SDK (Spil, SpilGames.Unity): there is no Spil service here.
// The SDK object exists, but its privacy settings screen is not available.
using UnityEngine;

namespace Spil.Events { }
namespace Spil.Requests { }

namespace SpilGames.Unity
{
    public sealed class Spil
    {
        public static Spil Instance { get; } = new Spil();
        private Spil() { }

        public void ShowPrivacyPolicySettings() => Debug.Log("Spil: privacy policy settings not available (no Spil service)");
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

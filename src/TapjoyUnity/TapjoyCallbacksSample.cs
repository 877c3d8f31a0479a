using UnityEngine;

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        /// <summary>
        /// An empty string means no Fyber user ID is supplied.
        /// </summary>
        public override string GetFyberUserId()
        {
            // Devs can integrate their own Fyber UserID here (if they have one)
            return string.Empty;
        }
    }
}

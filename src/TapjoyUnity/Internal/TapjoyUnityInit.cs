using TapjoyUnity.Internal;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityScene = UnityEngine.SceneManagement.Scene;

namespace TapjoyUnity.Internal
{
    /// <summary>
    /// Connects Unity scene events and scene queries to UnityDependency for the Tapjoy plugin.
    /// </summary>
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        private static bool initialized;

        private static TapjoyFunc<object, string> to_json_func;
        private static UnityAction<UnityScene, UnityScene> activeSceneChanged;
        private static UnityAction<UnityScene, LoadSceneMode> sceneLoaded;
        private static UnityAction<UnityScene> sceneUnloaded;
        private static TapjoyFunc<int> getSceneCount;
        private static TapjoyFunc<SceneCompat> getActiveScene;
        private static TapjoyFunc<int, SceneCompat> getSceneAt;

        /// <summary>
        /// !!! Please do not modify or remove this call! ###
        /// Initializes the plugin by installing the platform-specific Tapjoy bindings and gathering Unity data.
        /// This must be done before calling any other plugin calls that need information from Unity.
        /// Only the first call has any effect.
        /// </summary>
        private void Awake()
        {
            // The static flag lets only the first instance install anything. A later Awake, such
            // as one in a newly loaded scene, does nothing, so handlers are never added twice.
            if (!initialized)
            {
                initialized = true;

                // The Android bindings are installed on every platform, not only Android.
                ApiBindingAndroid.Install();

                // The Unity callbacks are named nearly the same and share equivalent semantics to the TapjoyUnity callbacks
                // Here is a side-by-side comparison:
                // Unity: activeSceneChanged (before/after param) - TapjoyUnity: OnActiveSceneChanged (before/after param)
                // Unity: sceneLoaded (scene/mode param) - TapjoyUnity: OnSceneLoaded (scene/mode param)
                // Unity: sceneUnloaded (scene param) - TapjoyUnity: OnSceneUnloaded (scene param)
                if (activeSceneChanged == null)
                    activeSceneChanged = (oldScene, newScene) =>
                        UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                // Each handler is created once and kept in a static field, so this same delegate
                // instance is the one subscribed. Removing it with -= would need this reference.
                SceneManager.activeSceneChanged += activeSceneChanged;

                if (sceneLoaded == null)
                    sceneLoaded = (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int) mode);
                SceneManager.sceneLoaded += sceneLoaded;

                if (sceneUnloaded == null)
                    sceneUnloaded = scene => UnityDependency.OnSceneUnloaded(Wrap(scene));
                SceneManager.sceneUnloaded += sceneUnloaded;

                if (getSceneCount == null)
                    getSceneCount = () => SceneManager.sceneCount;
                // Queries are handed over as delegates, so the plugin reads live SceneManager
                // state on every call rather than a stored snapshot.
                UnityDependency.sceneCount = getSceneCount;

                if (getActiveScene == null)
                    getActiveScene = () => Wrap(SceneManager.GetActiveScene());
                UnityDependency.GetActiveScene = getActiveScene;

                if (getSceneAt == null)
                    getSceneAt = index => Wrap(SceneManager.GetSceneAt(index));
                UnityDependency.GetSceneAt = getSceneAt;

                if (to_json_func == null)
                {
                    // JsonUtility.ToJson writes only fields Unity can serialise.
                    to_json_func = JsonUtility.ToJson;
                }

                UnityDependency.ToJson = to_json_func;
            }
        }

        /// <summary>
        /// Copies the scene's validity, build index, name and path into a SceneCompat. An invalid
        /// scene is still wrapped, with IsValid false.
        /// </summary>
        private static SceneCompat Wrap(UnityScene scene)
        {
            return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
    }
}

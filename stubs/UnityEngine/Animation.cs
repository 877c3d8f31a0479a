// Stand-in for the Unity engine's animation components: UnityEngine.Animation, AnimationClip, AnimationState, Animator and
// AnimatorStateInfo. Nothing is animated: they keep the clip, states, speeds, parameters and the state last played.
// States and parameters are runtime state: kept per component, not copied by Instantiate.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }
    }

    public class Animation : Behaviour
    {
        private static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> stateTables = new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();
        // Serialized as the scene would hold it: the default clip.
        public AnimationClip clip;
        public bool isPlaying { get; private set; }

        // The state of a clip by name (the default clip's state is made on first use).
        public AnimationState this[string name]
        {
            get
            {
                var states = stateTables.GetOrCreateValue(this);
                if (!states.TryGetValue(name, out var s) && clip != null && clip.name == name)
                    states[name] = s = new AnimationState { clip = clip, name = name };
                return s;
            }
        }

        public bool Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        private static readonly ConditionalWeakTable<Animator, Dictionary<string, float>> parameters = new ConditionalWeakTable<Animator, Dictionary<string, float>>();
        private Dictionary<string, float> floats => parameters.GetOrCreateValue(this);
        private AnimatorStateInfo state;
        public float speed { get; set; } = 1f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;
        public void Play(int stateNameHash, int layer, float normalizedTime) => state = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = normalizedTime };
        // Back to the default state with default parameters.
        public void Rebind() { state = default; floats.Clear(); }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
    }
}

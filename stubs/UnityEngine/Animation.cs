// Stand-in for the Unity engine's animation components: they keep their state and animate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_Time;
        public bool IsName(string name) { return m_Hash == Animator.StringToHash(name); }
        public int shortNameHash { get { return m_Hash; } }
        public int fullPathHash { get { return m_Hash; } }
        public float normalizedTime { get { return m_Time; } }
        /// <summary>
        /// Length is always 0 and loop always false in this stub, unlike Unity, which reports the
        /// playing clip's.
        /// </summary>
        public float length { get { return 0f; } }
        public bool loop { get { return false; } }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        int m_StateHash;
        float m_StateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return h;
            }
        }

        T Get<T>(int id) { return m_Params.TryGetValue(id, out object v) && v is T t ? t : default(T); }
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { m_Params[id] = false; }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        /// <summary>
        /// A negative normalizedTime starts the state at 0 here, while Unity's Play treats the
        /// default negative infinity as "keep the current time".
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { m_StateHash = stateNameHash; m_StateTime = Math.Max(0f, normalizedTime); }
        /// <summary>
        /// Switches at once with no blend, unlike Unity's cross-fade over the given duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }
        public void Stop() { m_StateTime = 0f; }
        public void Rebind() { m_StateHash = 0; m_StateTime = 0f; }
        /// <summary>
        /// Does nothing here, unlike Unity, which advances the state, so normalizedTime stays
        /// wherever Play left it.
        /// </summary>
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Hash = m_StateHash, m_Time = m_StateTime }; }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        string m_Playing;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return m_Playing != null; } }

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name creates an empty state here, unlike Unity, which returns null.
                if (!m_States.TryGetValue(name, out AnimationState s)) { s = new AnimationState { name = name }; m_States[name] = s; }
                return s;
            }
        }

        public bool Play() { return Play(clip != null ? clip.name : ""); }
        public bool Play(PlayMode mode) { return Play(); }
        /// <summary>
        /// Returns true and marks the name as playing even with no clip, unlike Unity, which
        /// returns false when the animation does not exist; since no time passes, isPlaying then
        /// stays true until Stop.
        /// </summary>
        public bool Play(string animation) { m_Playing = animation; this[animation].enabled = true; this[animation].time = 0f; return true; }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { m_Playing = null; foreach (var s in m_States.Values) s.enabled = false; }
        public void Stop(string name) { if (m_Playing == name) m_Playing = null; this[name].enabled = false; }
        public void Rewind() { foreach (var s in m_States.Values) s.time = 0f; }
        public void Rewind(string name) { this[name].time = 0f; }
        public void Sample() { }
        public bool IsPlaying(string name) { return m_Playing == name; }
        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
        public void RemoveClip(string clipName) { m_States.Remove(clipName); }
        public int GetClipCount() { return m_States.Count; }
        public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool isEmitting { get { return isPlaying; } }
        public int particleCount { get { return 0; } }
        public float time { get; set; }
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_Playing = true; m_Paused = false; if (withChildren) ForChildren(p => p.Play(false)); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; time = 0f; if (withChildren) ForChildren(p => p.Stop(false)); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { m_Paused = true; if (withChildren) ForChildren(p => p.Pause(false)); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { time = t; }
        public void Simulate(float t, bool withChildren) { time = t; }
        public void Simulate(float t, bool withChildren, bool restart) { time = t; }
        /// <summary>
        /// Emits nothing, so particleCount stays 0 unlike a real particle system.
        /// </summary>
        public void Emit(int count) { }
        internal Vector3 m_ShapeBox = Vector3.one;
        public ShapeModule shape { get { return new ShapeModule(this); } }

        // like the engine's modules: a handle whose setters write through to the particle system
        public struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public Vector3 box { get { return m_System.m_ShapeBox; } set { m_System.m_ShapeBox = value; } }
        }
        public bool IsAlive() { return m_Playing; }
        public bool IsAlive(bool withChildren) { return m_Playing; }
        void ForChildren(Action<ParticleSystem> a)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p);
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public int priority { get; set; } = 128;
        /// <summary>
        /// Never turns false on its own at the end of the clip, as it would in Unity, because
        /// nothing advances time.
        /// </summary>
        public bool isPlaying { get { return m_Playing && clip != null; } }
        public void Play() { m_Playing = true; time = 0f; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        /// <summary>
        /// PlayOneShot plays nothing and leaves isPlaying unchanged.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Playing = false; time = 0f; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { m_Playing = true; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }
}

// Stand-in for the Unity engine (not the real engine): sound, animation, particles and renderers as state only (no sound, no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float delay;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float time { get; set; }
        public bool isPlaying => playing && !paused;
        public void Play() { playing = true; paused = false; time = 0; delay = 0; }
        /// <summary>
        /// The sample delay is ignored here and playback starts at once, unlike Unity, which waits
        /// that many samples.
        /// </summary>
        public void Play(ulong delaySamples) { Play(); }
        public void PlayDelayed(float seconds) { Play(); delay = seconds; }
        /// <summary>
        /// Does nothing in this stub and leaves isPlaying unchanged, while Unity plays the clip and
        /// reports isPlaying as true while it sounds.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { playing = false; paused = false; time = 0; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }

        internal override void EngineTick(float dt)
        {
            if (!playing || paused || !enabledFlag) return;
            dt = Time.unscaledDeltaTime;
            if (delay > 0) { delay -= dt; return; }
            time += dt * pitch;
            if (clip != null && clip.length > 0 && time >= clip.length)
            {
                if (loop) time %= clip.length; else { playing = false; time = 0; }
            }
        }
    }

    public class AudioListener : Behaviour { public static float volume { get; set; } = 1; public static bool pause { get; set; } }

    // Records every call in `calls` (e.g. "SetTrigger(Show)", "Rebind()") for tests to read.
    public class Animator : Behaviour
    {
        public readonly List<string> calls = new List<string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        void Record(string call, string name, object value)
        {
            calls.Add(call + "(" + name + (value == null ? "" : "," + value) + ")");
            if (value != null) parameters[name] = value;
        }
        public void SetTrigger(string name) { Record("SetTrigger", name, null); parameters[name] = true; }
        public void ResetTrigger(string name) { Record("ResetTrigger", name, null); parameters.Remove(name); }
        public void SetBool(string name, bool value) { Record("SetBool", name, value); }
        public void SetFloat(string name, float value) { Record("SetFloat", name, value); }
        public void SetInteger(string name, int value) { Record("SetInteger", name, value); }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void Play(string stateName) { Record("Play", stateName, null); }
        public void Play(string stateName, int layer) { Play(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
        public void Rebind() { calls.Add("Rebind()"); parameters.Clear(); }
    }

    public class AnimationClip : Object { public float length { get; set; } }

    public class Animation : Behaviour
    {
        bool playing;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool isPlaying => playing;
        public bool Play() { playing = true; return true; }
        public bool Play(string animation) { playing = true; return true; }
        public bool IsPlaying(string name) { return playing; }
        public void Stop() { playing = false; }
        public void Stop(string name) { playing = false; }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isPaused { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; isPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { isPaused = true; }
        public void Clear() { }
        public void Emit(int count) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false here, while Unity reports true when some camera sees the renderer.
        /// </summary>
        public bool isVisible => false;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
        /// <summary>
        /// Here this is the same value as material, while in Unity reading material gives a
        /// per-renderer copy and sharedMaterial the shared one.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        /// <summary>
        /// A zero-size box at the transform's position, unlike Unity's world-space box around the
        /// drawn mesh or sprite.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
}

// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener) and Animator: plain
// state holders, nothing heard or drawn; a clip plays for its length, an animator keeps its state
// and parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;
        float startedAt;
        public bool isPlaying => playing && (loop || clip == null || Time.unscaledTime - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch)));
        public void Play() { playing = clip != null; startedAt = Time.unscaledTime; }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip c) { }
    }

    public sealed class AnimationClip : Object { }

    /// <summary>Keeps the state played and the parameters set; nothing is animated.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int state;

        /// <summary>A fixed hash of the name (FNV-1a), the same on every run.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) => state = stateNameHash;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetBool(string name, bool v) => parameters[StringToHash(name)] = v;
        public void SetInteger(string name, int v) => parameters[StringToHash(name)] = v;
    }
}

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
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int samples => (int)(length * frequency);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;
        public bool playOnAwake = true;
        bool playing;
        float startedAt;
        public int oneShotsPlayed { get; private set; }
        public bool isPlaying => playing && (loop || clip == null || Time.unscaledTime - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch)));
        public float time { get => playing ? Time.unscaledTime - startedAt : 0; set => startedAt = Time.unscaledTime - value; }
        public void Play() { playing = clip != null; startedAt = Time.unscaledTime; }
        public void PlayDelayed(float delay) { Play(); startedAt += delay; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = clip != null;
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) oneShotsPlayed++; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 60f;
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float start, len;
        public int shortNameHash => hash;
        public int fullPathHash => hash;
        public float length => len;
        public float normalizedTime => (Time.time - start) / Math.Max(len, 1e-4f);
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;
        int state;
        float stateStart;
        public string currentStateName { get; private set; } = "";

        /// <summary>A fixed hash of the name (FNV-1a), the same on every run.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                names[(int)h] = name;
                return (int)h;
            }
        }
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            state = stateNameHash;
            stateStart = Time.time;
            currentStateName = names.TryGetValue(stateNameHash, out var n) ? n : stateNameHash.ToString();
        }
        public void CrossFade(string stateName, float duration, int layer = -1) => Play(stateName, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { hash = state, start = stateStart, len = 1f };

        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;
        public void SetBool(string name, bool v) => parameters[StringToHash(name)] = v;
        public void SetBool(int id, bool v) => parameters[id] = v;
        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is bool b && b;
        public void SetInteger(string name, int v) => parameters[StringToHash(name)] = v;
        public void SetInteger(int id, int v) => parameters[id] = v;
        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float v) => parameters[StringToHash(name)] = v;
        public void SetFloat(int id, float v) => parameters[id] = v;
        public float GetFloat(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f;
    }
}

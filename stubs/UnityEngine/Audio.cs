// Stand-in for UnityEngine's audio and animation (Unity 4 shapes): sounds are placeholders that last their clip's length of engine time; animation clips have a length, events sent when their time passes and position curves sampled as they play.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float seconds;
        public float length { get { return seconds; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float start = float.NegativeInfinity, end = float.NegativeInfinity, oneShotEnd = float.NegativeInfinity;
        public float time { get { return isPlaying ? Time.time - start : 0f; } set { start = Time.time - value; } }
        public bool isPlaying { get { return Time.time < end || Time.time < oneShotEnd; } }   // true from Play(delay) on, as Unity's
        public void Play() { Play(0UL); }
        public void Play(ulong delay)
        {
            start = Time.time + delay / 44100f;
            end = start + (clip == null ? 0f : clip.length);
            if (clip != null) Host.Played.Add(clip.name);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            // volumeScale is ignored in this stub; Unity scales the one-shot's volume by it.
            oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
            Host.Played.Add(clip.name);
        }
        public void Stop() { end = oneShotEnd = float.NegativeInfinity; }
        public void Pause() { end = float.NegativeInfinity; }
        internal override void Cloned(Func<object, object> remap) { Stop(); }
    }

    public class AnimationState : TrackedReference
    {
        internal string name;
        internal float len;
        internal bool loop, playing;
        internal List<KeyValuePair<float, KeyValuePair<string, object>>> events = new List<KeyValuePair<float, KeyValuePair<string, object>>>();
        internal List<KeyValuePair<string, float[]>> curves = new List<KeyValuePair<string, float[]>>();   // localPosition of the child at a path, keys (time, x, y, z)
        public float speed = 1f;
        public float time;
        public float length { get { return len; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();
        readonly Queue<string> queued = new Queue<string>();

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
        public bool isPlaying { get { return states.Exists(s => s.playing); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in states) o.playing = false;
            queued.Clear();
            Start(s);
            return true;
        }
        void Start(AnimationState s)
        {
            s.playing = true;
            s.time = s.speed < 0 ? s.len : 0f;
            Fire(s, -1f, s.time);
        }
        /// <summary>
        /// Switches at once and ignores fadeLength, unlike Unity, which fades the other states out
        /// over that time.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }
        /// <summary>
        /// Ignores targetWeight and fadeLength and only starts the state if it is not playing;
        /// Unity moves the state's weight toward targetWeight over fadeLength.
        /// </summary>
        public void Blend(string name, float targetWeight, float fadeLength)
        {
            AnimationState s = this[name];
            if (s != null && !s.playing) Start(s);
        }
        public AnimationState PlayQueued(string name)
        {
            if (isPlaying) queued.Enqueue(name); else Play(name);
            return this[name];
        }
        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0f; } queued.Clear(); }

        internal override void Cloned(Func<object, object> remap)
        {
            var copy = new List<AnimationState>();
            foreach (AnimationState s in states) copy.Add(new AnimationState { name = s.name, len = s.len, loop = s.loop, events = s.events, curves = s.curves, speed = s.speed, time = s.time, playing = s.playing });
            states = copy;
        }

        void Fire(AnimationState s, float from, float to)
        {
            foreach (var e in s.events)
                if ((e.Key > Math.Min(from, to) && e.Key <= Math.Max(from, to)) || (from < 0 && e.Key == 0f))
                    Engine.Send(gameObject, e.Value.Key, e.Value.Value, false);
        }

        // Places the animated transforms where the clip's curves have them at time t (linear between keys).
        void Sample(AnimationState s, float t)
        {
            foreach (var c in s.curves)
            {
                Transform target = c.Key == "" ? transform : transform.Find(c.Key);
                float[] k = c.Value;
                int i = 0;
                while (i + 4 < k.Length && k[i + 4] <= t) i += 4;
                int j = i + 4 < k.Length ? i + 4 : i;
                // Keys are joined by straight lines here, whereas Unity evaluates each curve with
                // its tangents. For example, keys (0,0,0,0) and (1,2,0,0) place the child at x =
                // 0.5 at t = 0.25.
                float f = j == i ? 0f : Mathf.Clamp((t - k[i]) / (k[j] - k[i]), 0f, 1f);
                if (target != null) target.localPosition = Vector3.Lerp(new Vector3(k[i + 1], k[i + 2], k[i + 3]), new Vector3(k[j + 1], k[j + 2], k[j + 3]), f);
            }
        }

        internal static void Tick(float dt)
        {
            foreach (GameObject g in Engine.objects.ToArray())
            {
                Animation a = g.inScene && g.activeInHierarchy ? g.animation : null;
                if (a == null || !a.enabled) continue;
                foreach (AnimationState s in a.states.ToArray())
                {
                    if (!s.playing) continue;
                    float from = s.time;
                    s.time += dt * s.speed;
                    bool over = s.speed >= 0 ? s.time >= s.len : s.time <= 0f;
                    a.Fire(s, from, Mathf.Clamp(s.time, 0f, s.len));
                    if (s.playing) a.Sample(s, Mathf.Clamp(s.time, 0f, s.len));
                    if (!over || !s.playing) continue;
                    if (s.loop) { s.time = s.speed >= 0 ? s.time - s.len : s.time + s.len; a.Fire(s, s.speed >= 0 ? -1f : s.len + 1f, s.time); continue; }
                    s.playing = false;
                    if (a.queued.Count > 0) a.Play(a.queued.Dequeue());
                }
            }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): legacy Animation with named states whose clip lengths the
// host gives, AudioSource/AudioClip/AudioListener and ParticleSystem, all timed by Time.time. Nothing
// moves and nothing sounds: what a person would see or hear goes to Engine.Log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationClip() { name = ""; }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        internal AnimationClip clipRef;
        internal bool on, finished;
        internal float baseTime, baseClock, stopAt = float.PositiveInfinity;
        float spd = 1;
        readonly List<Transform> mixing = new List<Transform>();

        public string name { get; set; }
        public float length => clipRef != null ? clipRef.length : 0f;
        public int layer;
        public float weight;
        public WrapMode wrapMode;

        internal WrapMode Wrap
        {
            get
            {
                var m = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
                return m == WrapMode.Default ? WrapMode.Once : m;
            }
        }
        internal bool Ends => (Wrap == WrapMode.Once) && spd != 0;
        // The clock time at which a playing Once clip reaches its end (or its start, played backwards).
        internal float EndClock
        {
            get
            {
                float target = spd > 0 ? length : 0f;
                float c = baseClock + (target - baseTime) / spd;
                return c < baseClock ? baseClock : c;
            }
        }
        internal float TimeAt(float clock) => on ? baseTime + (clock - baseClock) * spd : baseTime;
        internal void Rebase(float clock) { baseTime = TimeAt(clock); baseClock = clock; }

        public float time
        {
            get { owner.Sync(); return TimeAt(Time.time); }
            set { owner.Sync(); baseTime = value; baseClock = Time.time; finished = false; }
        }
        public float normalizedTime
        {
            get => length > 0 ? time / length : 0f;
            set => time = value * length;
        }
        public float speed
        {
            get => spd;
            set { owner.Sync(); Rebase(Time.time); spd = value; }
        }

        public void AddMixingTransform(Transform mix) => AddMixingTransform(mix, true);
        public void AddMixingTransform(Transform mix, bool recursive) { if (!mixing.Contains(mix)) mixing.Add(mix); }

        internal AnimationState CopyFor(Animation a) =>
            new AnimationState { owner = a, clipRef = clipRef, name = name, wrapMode = clipRef != null ? clipRef.wrapMode : WrapMode.Default };

        public static implicit operator bool(AnimationState s) => !(s is null);
        public static bool operator ==(AnimationState a, AnimationState b) => ReferenceEquals(a, b);
        public static bool operator !=(AnimationState a, AnimationState b) => !ReferenceEquals(a, b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }

    public class Animation : Behaviour, IEnumerable<AnimationState>
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationState> states = new List<AnimationState>();
        List<(AnimationState state, float fade)> queue = new List<(AnimationState, float)>();

        // The host's side: a clip of the given length under a name.
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            var s = new AnimationState { owner = this, clipRef = clip, name = newName, wrapMode = clip.wrapMode };
            states.Add(s);
            if (this.clip == null) this.clip = clip;
        }
        public AnimationState AddClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
        {
            AddClip(new AnimationClip { name = name, length = length, wrapMode = wrapMode }, name);
            return this[name];
        }

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public IEnumerator<AnimationState> GetEnumerator() => states.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public bool isPlaying { get { Sync(); return states.Any(s => s.on); } }

        public bool Play(string name)
        {
            Sync();
            var s = this[name];
            if (s == null) return false;
            float now = Time.time;
            foreach (var o in states) if (o != s && o.on && o.layer == s.layer) StopState(o);
            Start(s, now);
            return true;
        }

        public void CrossFade(string name) => CrossFade(name, 0.3f);
        public void CrossFade(string name, float fadeLength)
        {
            Sync();
            var s = this[name];
            if (s == null) return;
            float now = Time.time;
            foreach (var o in states)
                if (o != s && o.on && o.layer == s.layer)
                {
                    if (fadeLength <= 0) StopState(o);
                    else if (o.stopAt > now + fadeLength) o.stopAt = now + fadeLength;
                }
            Start(s, now);
        }

        public AnimationState CrossFadeQueued(string name, float fadeLength) => CrossFadeQueued(name, fadeLength, QueueMode.CompleteOthers);
        // CompleteOthers: starts once nothing else plays in its layer. The queued state is the named state itself.
        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue)
        {
            Sync();
            var s = this[name];
            if (s == null) return null;
            if (queue == QueueMode.PlayNow) { CrossFade(name, fadeLength); return s; }
            this.queue.Add((s, fadeLength));
            StartQueued(Time.time);
            return s;
        }

        public void Stop()
        {
            Sync();
            queue.Clear();
            foreach (var s in states) StopState(s);
        }
        public void Stop(string name)
        {
            Sync();
            if (this[name] is AnimationState s) StopState(s);
            StartQueued(Time.time);
        }

        // Stopping rewinds, as in Unity.
        static void StopState(AnimationState s)
        {
            s.on = false; s.finished = false; s.baseTime = 0; s.baseClock = Time.time; s.stopAt = float.PositiveInfinity;
        }

        internal void Start(AnimationState s, float clock)
        {
            s.stopAt = float.PositiveInfinity;
            if (s.on) return;
            if (s.finished) { s.baseTime = s.speed >= 0 ? 0f : s.length; s.finished = false; }
            s.on = true;
            s.baseClock = clock;
            Engine.Log("animation: " + gameObject.name + " plays " + s.name);
        }

        void StartQueued(float clock)
        {
            var busy = new HashSet<int>(states.Where(s => s.on).Select(s => s.layer));
            foreach (var q in queue.ToList())
            {
                if (busy.Contains(q.state.layer)) continue;
                queue.Remove(q);
                busy.Add(q.state.layer);
                Start(q.state, clock);
            }
        }

        // Brings the states up to Time.time: clips that reached their end stop (their time stays at the end),
        // faded-out states stop, and queued states start when their layer becomes free, in time order.
        internal void Sync()
        {
            float now = Time.time;
            for (int guard = 0; guard < 10000; guard++)
            {
                AnimationState next = null;
                float at = float.PositiveInfinity;
                bool isEnd = false;
                foreach (var s in states)
                {
                    if (!s.on) continue;
                    if (s.stopAt < at) { at = s.stopAt; next = s; isEnd = false; }
                    if (s.Ends && s.EndClock < at) { at = s.EndClock; next = s; isEnd = true; }
                }
                if (next == null || at > now) break;
                if (isEnd)
                {
                    next.baseTime = next.speed > 0 ? next.length : 0f;
                    next.baseClock = at;
                    next.on = false;
                    next.finished = true;
                    next.stopAt = float.PositiveInfinity;
                }
                else
                {
                    StopState(next);
                    next.baseClock = at;
                }
                StartQueued(at);
            }
        }

        internal static void SyncAll() { foreach (var a in FindObjectsOfType<Animation>()) a.Sync(); }

        internal override void EngineOnEnable()
        {
            if (playAutomatically && clip != null) Play(clip.name);
        }

        // The copy made by Instantiate gets its own states, fresh as Unity's are.
        internal override void AfterCopy()
        {
            states = states.Select(s => s.CopyFor(this)).ToList();
            queue = new List<(AnimationState, float)>();
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
        internal static void ResetAll() { volume = 1f; pause = false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        bool playing;
        AudioClip playingClip;
        float startClock;

        // True until the clip's length has passed (scaled by pitch), or for ever when looping.
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (playingClip == null || destroyed || !isActiveAndEnabled) { playing = false; return false; }
                if (loop) return true;
                float elapsed = (Time.time - startClock) * System.Math.Abs(pitch);
                if (elapsed == 0 || elapsed < playingClip.length) return true;
                playing = false;
                return false;
            }
        }

        bool Muted => mute || AudioListener.volume <= 0 || AudioListener.pause;

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            playing = true;
            playingClip = clip;
            startClock = Time.time;
            Engine.Log("sound: " + clip.name + (Muted ? " (muted)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Engine.Log("sound: stop " + playingClip.name);
            playing = false;
        }

        internal override void EngineOnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        internal override void AfterCopy() => playing = false;
    }

    // Emits for `duration` seconds after Play; alive until then.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool playOnAwake = true;
        bool playing;
        float startClock;

        public bool isPlaying => playing && Time.time - startClock < duration;
        public bool IsAlive() => isPlaying;

        public void Play()
        {
            if (playing && startClock == Time.time) return;
            playing = true;
            startClock = Time.time;
            Engine.Log("particles: " + gameObject.name);
        }
        public void Stop() => playing = false;

        internal override void EngineOnEnable()
        {
            if (playOnAwake) Play();
        }

        internal override void AfterCopy() => playing = false;
    }
}

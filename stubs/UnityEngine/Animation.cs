// Plain stand-in of the Unity engine's legacy Animation and AnimationState: one state per clip
// name whose time advances with its speed each frame (wrap modes applied), whose weight fades
// toward a target (Play, CrossFade, Blend), with layer, enabled and blend mode kept. The states'
// clips pose the transforms their curves name each frame (and on Sample); there is no skeleton.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public sealed class AnimationState
    {
        readonly string m_name;
        internal AnimationClip m_clip;
        float m_weight;
        bool fading;
        float fadeTarget;
        float fadeSpeed;
        bool stopWhenFaded;

        public bool enabled;
        public float time;
        public float speed = 1f;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

        internal AnimationState(string name, AnimationClip clip, WrapMode wrapMode)
        {
            m_name = name;
            m_clip = clip;
            this.wrapMode = wrapMode;
        }

        /// <summary>A state converts to true when it exists, as the engine's tracked references do.</summary>
        public static implicit operator bool(AnimationState state)
        {
            return state != null;
        }

        public string name { get { return m_name; } }
        public AnimationClip clip { get { return m_clip; } }
        public float length { get { return m_clip != null ? m_clip.length : 0f; } }

        /// <summary>Setting the weight ends a fade in progress: the caller's value stands.</summary>
        public float weight
        {
            get { return m_weight; }
            set
            {
                m_weight = value;
                fading = false;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal void Stop()
        {
            enabled = false;
            time = 0f;
            fading = false;
        }

        internal void FadeTo(float target, float fadeLength, bool stopAtZero)
        {
            if (fadeLength <= 0f)
            {
                m_weight = target;
                fading = false;
                if (stopAtZero && target == 0f)
                    Stop();
                return;
            }
            fading = true;
            fadeTarget = target;
            fadeSpeed = Mathf.Abs(target - m_weight) / fadeLength;
            stopWhenFaded = stopAtZero;
        }

        internal void Advance(float deltaTime)
        {
            if (fading)
            {
                m_weight = Mathf.MoveTowards(m_weight, fadeTarget, fadeSpeed * deltaTime);
                if (m_weight == fadeTarget)
                {
                    fading = false;
                    if (stopWhenFaded && fadeTarget == 0f)
                    {
                        Stop();
                        return;
                    }
                }
            }
            time += deltaTime * speed;
            // Loop, PingPong and ClampForever keep counting time past the end as the engine does
            // (normalizedTime passes 1); Once (and Default) stops at the end and rewinds.
            if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
                return;
            if ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f))
                Stop();
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        static HashSet<Animation> running = new HashSet<Animation>();

        // The states belong to the instance they were made for. Instantiate copies an engine
        // component field by field, so a clone finds states made for another id and builds fresh
        // ones from the same clips, as the engine gives a clone its own states.
        List<AnimationState> states = new List<AnimationState>();
        int statesOwner;
        AnimationClip m_clip;
        WrapMode m_wrapMode;

        public bool playAutomatically = true;

        public Animation()
        {
            statesOwner = GetInstanceID();
        }

        List<AnimationState> States
        {
            get
            {
                if (statesOwner != GetInstanceID())
                {
                    var fresh = new List<AnimationState>();
                    foreach (var s in states)
                        fresh.Add(new AnimationState(s.name, s.m_clip, StateWrapMode(s.m_clip)));
                    states = fresh;
                    statesOwner = GetInstanceID();
                }
                return states;
            }
        }

        WrapMode StateWrapMode(AnimationClip c)
        {
            return c != null && c.wrapMode != WrapMode.Default ? c.wrapMode : m_wrapMode;
        }

        /// <summary>The default clip; setting it adds a state for it if none has its name.</summary>
        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && this[value.name] == null)
                    AddClip(value, value.name);
            }
        }

        /// <summary>Setting the wrap mode sets it on every state, as the engine does.</summary>
        public WrapMode wrapMode
        {
            get { return m_wrapMode; }
            set
            {
                m_wrapMode = value;
                foreach (var s in States)
                    s.wrapMode = value;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (var s in States)
                    if (s.name == name)
                        return s;
                return null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (var s in States)
                    if (s.enabled)
                        return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            var s = this[name];
            return s != null && s.enabled;
        }

        /// <summary>Adds a state for the clip, or gives the state of that name the new clip.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("AddClip: the AnimationClip '" + newName + "' is null.");
                return;
            }
            var s = this[newName];
            if (s != null)
                s.m_clip = clip;
            else
                States.Add(new AnimationState(newName, clip, StateWrapMode(clip)));
        }

        public AnimationClip GetClip(string name)
        {
            var s = this[name];
            return s != null ? s.clip : null;
        }

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (m_clip == null)
                return false;
            return Play(m_clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>Stops the other states (of the same layer, or all) and plays this one at full
        /// weight; a state already playing is not rewound.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            var state = Find(animation);
            if (state == null)
                return false;
            foreach (var s in States)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
                    s.Stop();
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        }

        /// <summary>Fades this state in to weight 1 and the other playing states (of the same layer,
        /// or all) out to 0 over fadeLength seconds; those are stopped once faded out.</summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            var state = Find(animation);
            if (state == null)
                return;
            foreach (var s in States)
                if (s != state && s.enabled && (mode == PlayMode.StopAll || s.layer == state.layer))
                    s.FadeTo(0f, fadeLength, true);
            Enable(state);
            state.FadeTo(1f, fadeLength, false);
        }

        public void Blend(string animation)
        {
            Blend(animation, 1f, 0.3f);
        }

        public void Blend(string animation, float targetWeight)
        {
            Blend(animation, targetWeight, 0.3f);
        }

        /// <summary>Fades this state's weight to targetWeight over fadeLength seconds, leaving the
        /// other states alone. The state keeps playing at weight 0.</summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            var state = Find(animation);
            if (state == null)
                return;
            Enable(state);
            state.FadeTo(targetWeight, fadeLength, false);
        }

        /// <summary>Stopping a state disables it and rewinds it.</summary>
        public void Stop()
        {
            foreach (var s in States)
                s.Stop();
        }

        public void Stop(string name)
        {
            var s = this[name];
            if (s != null)
                s.Stop();
        }

        public void Rewind()
        {
            foreach (var s in States)
                s.time = 0f;
        }

        public void Rewind(string name)
        {
            var s = this[name];
            if (s != null)
                s.time = 0f;
        }

        /// <summary>
        /// Poses the objects the clips' curves animate from the enabled states of non-zero weight,
        /// at their times, lowest layer first, each blended over the pose by its weight (additive
        /// states too). Clips without curves (the placeholders) pose nothing.
        /// </summary>
        public void Sample()
        {
            var active = States.FindAll(s => s.enabled && s.weight > 0f && s.m_clip != null && s.m_clip.curves.Count > 0);
            active.Sort((a, b) => a.layer.CompareTo(b.layer));
            foreach (var s in active)
            {
                float t = s.time;
                if (s.wrapMode == WrapMode.Loop && s.length > 0f)
                    t = Mathf.Repeat(t, s.length);
                // Per posed transform: local position x y z, rotation x y z w, scale x y z.
                var posed = new Dictionary<Transform, float[]>();
                foreach (var c in s.m_clip.curves)
                {
                    var target = c.Item1.Length == 0 ? transform : transform.Find(c.Item1);
                    int dot = c.Item3.IndexOf('.');
                    int part = dot < 0 ? -1 : System.Array.IndexOf(new[] { "localPosition", "localRotation", "localScale" }, c.Item3.Substring(0, dot));
                    int axis = dot < 0 ? -1 : "xyzw".IndexOf(c.Item3.Substring(dot + 1));
                    if (target == null || c.Item2 != typeof(Transform) || part < 0 || axis < 0 || (axis == 3 && part != 1))
                        continue;
                    float[] pose;
                    if (!posed.TryGetValue(target, out pose))
                    {
                        Vector3 p = target.localPosition, k = target.localScale;
                        var r = target.localRotation;
                        posed[target] = pose = new[] { p.x, p.y, p.z, r.x, r.y, r.z, r.w, k.x, k.y, k.z };
                    }
                    pose[part == 0 ? axis : part == 1 ? 3 + axis : 7 + axis] = c.Item4.Evaluate(t);
                }
                foreach (var pair in posed)
                {
                    var v = pair.Value;
                    float n = Mathf.Sqrt(v[3] * v[3] + v[4] * v[4] + v[5] * v[5] + v[6] * v[6]);
                    var rotation = n > 0f ? new Quaternion(v[3] / n, v[4] / n, v[5] / n, v[6] / n) : Quaternion.identity;
                    pair.Key.localPosition = Vector3.Lerp(pair.Key.localPosition, new Vector3(v[0], v[1], v[2]), s.weight);
                    pair.Key.localRotation = Quaternion.Slerp(pair.Key.localRotation, rotation, s.weight);
                    pair.Key.localScale = Vector3.Lerp(pair.Key.localScale, new Vector3(v[7], v[8], v[9]), s.weight);
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return States.ToArray().GetEnumerator();
        }

        AnimationState Find(string name)
        {
            var state = this[name];
            if (state == null)
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
            return state;
        }

        // A state that starts playing from a stop fades in from weight 0.
        static void Enable(AnimationState state)
        {
            if (state.enabled)
                return;
            state.enabled = true;
            state.weight = 0f;
        }

        /// <summary>Advances the states of every enabled Animation on an active object. One that
        /// has just become enabled (added, activated, instantiated) first plays its default clip
        /// if playAutomatically is set, as the engine does when it enables the component.</summary>
        internal static void AdvanceAll(float deltaTime)
        {
            var now = new HashSet<Animation>();
            foreach (var go in Runtime.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (var c in go.components.ToArray())
                {
                    var a = c as Animation;
                    if (a == null || a.destroyed || !a.enabledFlag)
                        continue;
                    now.Add(a);
                    if (!running.Contains(a) && a.playAutomatically && a.m_clip != null)
                        a.Play();
                    foreach (var s in a.States.ToArray())
                        if (s.enabled)
                            s.Advance(deltaTime);
                    a.Sample();
                }
            }
            running = now;
        }
    }
}

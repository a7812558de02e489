// Plain stand-in of the Unity engine's AudioSource and AudioListener: a source plays its clip for
// the clip's length (isPlaying, time, loop, pause, one-shots) and keeps its settings; there is no
// sound output.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        static HashSet<AudioSource> running = new HashSet<AudioSource>();

        // The playback belongs to the instance it was started on: Instantiate copies an engine
        // component field by field, and a clone starts silent, as in the engine.
        int playbackOwner;
        AudioClip m_clip;
        bool playing;
        bool paused;
        float m_time;
        List<float> oneShots = new List<float>();
        float m_volume = 1f;

        public bool loop;
        public float pitch = 1f;
        public bool mute;
        public bool playOnAwake = true;
        public int priority = 128;
        public float minDistance = 1f;
        public float panLevel = 1f;

        public AudioSource()
        {
            playbackOwner = GetInstanceID();
        }

        void Own()
        {
            if (playbackOwner == GetInstanceID())
                return;
            playbackOwner = GetInstanceID();
            playing = false;
            paused = false;
            m_time = 0f;
            oneShots = new List<float>();
        }

        /// <summary>Giving the source another clip stops the clip playing.</summary>
        public AudioClip clip
        {
            get { return m_clip; }
            set
            {
                if (m_clip == value)
                    return;
                Own();
                m_clip = value;
                playing = false;
                m_time = 0f;
            }
        }

        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        /// <summary>Seconds into the clip; kept while paused, 0 after Stop or the end.</summary>
        public float time
        {
            get
            {
                Own();
                return m_time;
            }
            set
            {
                Own();
                m_time = m_clip != null ? Mathf.Clamp(value, 0f, m_clip.length) : 0f;
            }
        }

        /// <summary>True while the clip or a one-shot plays and the source is not paused.</summary>
        public bool isPlaying
        {
            get
            {
                Own();
                return !paused && (playing || oneShots.Count > 0);
            }
        }

        /// <summary>Resumes a paused clip; otherwise plays the clip from <see cref="time"/>, from
        /// the start if it was playing already.</summary>
        public void Play()
        {
            if (!CanPlay())
                return;
            bool resume = paused && playing;
            paused = false;
            if (resume || m_clip == null)
                return;
            if (playing)
                m_time = 0f;
            playing = true;
        }

        /// <summary>Plays the clip once beside the source's own clip; Stop and Pause reach it.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay())
                return;
            oneShots.Add(clip.length);
        }

        public void Stop()
        {
            Own();
            playing = false;
            paused = false;
            m_time = 0f;
            oneShots.Clear();
        }

        public void Pause()
        {
            Own();
            if (playing || oneShots.Count > 0)
                paused = true;
        }

        bool CanPlay()
        {
            Own();
            if (enabledFlag && gameObject.activeInHierarchy)
                return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void Advance(float deltaTime)
        {
            if (paused)
                return;
            // A negative pitch plays backwards in the engine; here only the duration counts.
            float step = deltaTime * Mathf.Abs(pitch);
            if (playing)
            {
                m_time += step;
                float length = m_clip.length;
                if (m_time >= length)
                {
                    if (loop && length > 0f)
                    {
                        m_time = Mathf.Repeat(m_time, length);
                    }
                    else
                    {
                        playing = false;
                        m_time = 0f;
                    }
                }
            }
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= step;
                if (oneShots[i] <= 0f)
                    oneShots.RemoveAt(i);
            }
        }

        /// <summary>Advances every enabled source on an active object by deltaTime seconds (audio
        /// runs in real time: pass the unscaled frame time). A source that has just become enabled
        /// (added, activated, instantiated) first plays its clip if playOnAwake is set; one that
        /// has been disabled or deactivated since the last call stops, as in the engine.</summary>
        internal static void AdvanceAll(float deltaTime)
        {
            var now = new HashSet<AudioSource>();
            foreach (var go in Runtime.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (var c in go.components.ToArray())
                {
                    var a = c as AudioSource;
                    if (a == null || a.destroyed || !a.enabledFlag)
                        continue;
                    now.Add(a);
                    a.Own();
                    if (!running.Contains(a) && a.playOnAwake && a.m_clip != null)
                        a.Play();
                    a.Advance(deltaTime);
                }
            }
            foreach (var a in running)
                if (!now.Contains(a) && !a.destroyed)
                    a.Stop();
            running = now;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}

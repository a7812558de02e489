using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Phoenix.Sequence;
using Phoenix.LogicManager;
using Phoenix.Utilities;

[ExecuteInEditMode]
public class Sequence : MonoBehaviour, ISequence
{
    public bool keepBusy = false; //set this to true to keep the sequence from changing the busy sequence counter
    public bool isGUIOff = true; //whether the GUI is turned off when this sequence is playing
    public bool isBackgroundSequence = false; //set this to true, plays in 'background' and doesn't automatically busy the screen
    public bool isStopped = false;
    public bool stoppedEarly = false;
    public bool hideDebugOutput = false;

    private bool busyCounterIncreased = false; // Hack around changes to what is considered a busy sequence.
    private bool guiOffCounterIncreased = false;

    [SerializeField]
    protected byte[] sequenceIdentifierData;
    /// <summary>
    /// The Guid is stored as bytes so that Unity serializes it.
    /// </summary>
    public Guid SequenceIdentifier
    {
        get
        {
            return PosUUID.UuidFromBytes(sequenceIdentifierData);
        }
        set
        {
            sequenceIdentifierData = PosUUID.UuidToBytes(value);
        }
    }

    private bool isPlaying = false; //is this sequence playing now?
    private bool isPaused = false; //is this sequence paused now?
    private DateTime startTime;
    private TimeSpan time;
    private TimeSpan duration;
    private Component other;
    private int nextEvent;
    protected SequenceEnded stopDelegate;

    public class TimedEvent: IEvent, IComparable<TimedEvent>, IEquatable<TimedEvent>  //holds info on events
    {
        public GameObject id;
        public TimeSpan time;
        public TimeSpan timeDuration;
        public int track;

        public TimedEvent (GameObject eventId, TimeSpan eventTime, TimeSpan eventTimeDuration, int eventTrack) 
        {
            id = eventId;
            time = eventTime;
            timeDuration = eventTimeDuration;
            track = eventTrack; 
        }

        /// <summary>
        /// Orders only by start time, and Equals matches only by GameObject, so two entries can
        /// compare equal in sort order while not being Equals.
        /// </summary>
        public int CompareTo(TimedEvent other)
        {
            return time.CompareTo(other.time);
        }

        public bool Equals(TimedEvent other)
        {
            return this.id == other.id;
        }
    }
    public List<TimedEvent> events = new List<TimedEvent>();
    private List<TimedEvent> activeEvents = new List<TimedEvent>();

    public string author = "Not Set"; //info about the sequence to store in the sequence file
    public string modifiedTime = "Unknown"; //info about the sequence to  store in the sequence file
    public string passName = "Unknown"; //info about the sequence to  store in the sequence file
    public DateTime SystemTime = DateTime.Now;

    public class Track
    {
        public string name;
        public bool isActive;

        public Track(string name)
        {
            this.name = name;
            this.isActive = true;
        }
    }
    public ArrayList tracks = new ArrayList();

    public bool IsPlaying
    {
        get { return isPlaying; }
    }

    public bool IsPaused
    {
        get { return isPaused; }
    }

    public TimeSpan CurrentTime
    {
        get { return time; }
    }

    public TimeSpan Duration
    {
        get { return duration; }
        set { duration = value; }
    }

    public void SetTime(TimeSpan t)
    {
        time = t;
    }

    /// <summary>
    /// Takes the event that is last in start order and adds its GameEvent duration. Events must not
    /// be empty, or the index throws ArgumentOutOfRangeException.
    /// </summary>
    public TimeSpan LastEventTime
    {
        get
        {
            TimedEvent lastEvent = events[events.Count - 1];
            return lastEvent.time + lastEvent.id.GetComponent<GameEvent>().duration;
        }
     }

    /// <summary>
    /// Falls back to the current playhead time when the event is not in this sequence.
    /// </summary>
    public TimeSpan CurrentEventTime( GameEvent e )
    {
        foreach( TimedEvent te in events )
        {
            if( te.id.GetComponent<GameEvent>() == e )
            {
                return te.time;
            }
        }

        return time;
    }

    public class Cuepoint : IComparable<Cuepoint>
    {
        public enum CuepointType
        {
            EventStart,
            EventStop
        }

        public CuepointType type;
        public TimeSpan time;

        public Cuepoint(CuepointType eventType, TimeSpan eventTime)
        {
            type = eventType;
            time = eventTime;
        }

        public int CompareTo(Cuepoint other)
        {
            return time.CompareTo(other.time);
        }
    }

    /// <summary>
    /// Orders sequences by object name.
    /// </summary>
    public static int CompareSequences( Sequence s1, Sequence s2 )
    {
        return s1.name.CompareTo( s2.name );
    }

    public int Count
    {
        get { return events.Count; }
    }

    /// <summary>
    /// Creates a sequence under the shared "Sequence Group" object, creating that group the first
    /// time. numTracks of zero or less gives no tracks.
    /// </summary>
    public static Sequence AddSequence (string name, int numTracks, TimeSpan duration) 
    {        
        GameObject emptyObject = new GameObject(name);
        if( GameObject.Find("Sequence Group") != null )
        {
            emptyObject.transform.parent = GameObject.Find("Sequence Group").transform;
        }
        else
        {
            GameObject seq = new GameObject("Sequence Group");
            emptyObject.transform.parent = seq.transform;
        }
        Sequence s = emptyObject.AddComponent("Sequence") as Sequence;
		emptyObject.AddComponent("GetData");
        
        //add tracks.  Add one at first.
        for (int i = 1; i <= numTracks; i++)
        {
            s.tracks.Add(new Track(String.Format("Track {0}", i)));
        }
        s.duration = duration;

        return s;
    }    
    
    /// <summary>
    /// Moves the other sequence's event objects into this one and then destroys only its Sequence
    /// component. Those TimedEvents are changed in place. With appendEvents, they are shifted to
    /// start after this sequence's last event. For example, if the last event ends at 8s, an event
    /// at 2s moves to 10s, and with 3 existing tracks its track 1 becomes track 4.
    /// </summary>
    public void MergeSequence (Sequence s, bool appendEvents){
        //reload to get correct event durations
        s.SendMessage("Reload");

        int originalTrackCount = this.tracks.Count; //make track numbers correct
        TimeSpan startTime = appendEvents ? this.LastEventTime : TimeSpan.Zero;
        
        // add tracks from new sequence to current sequence
        foreach (Track t in s.tracks){
            this.tracks.Add(t);
        }
        //add events from sequence, offset by the length of current sequence
        foreach (TimedEvent te in s.events){
            te.time += startTime; //adjust time by end of last event
            te.track += originalTrackCount;
            this.events.Add(te);
            te.id.transform.parent = this.transform; //make event part of current sequence in the hierarchy
        }
        this.events.Sort();
        this.duration += s.Duration;
        DestroyImmediate(s);
    }

    /// <summary>
    /// Event objects are cloned, but the Track objects are shared with this sequence. Changing a
    /// track's isActive or name affects both sequences.
    /// </summary>
    public Sequence CopySequence (string newSequenceName)
    {
        //create a new sequence
        GameObject emptyObject = new GameObject(newSequenceName);
        if( GameObject.Find("Sequence Group") != null )
        {
			emptyObject.transform.parent = GameObject.Find("Sequence Group").transform;
        }
        else
        {
            GameObject seq = new GameObject("Sequence Group");
            emptyObject.transform.parent = seq.transform;
        }
        Sequence s = emptyObject.AddComponent("Sequence") as Sequence;
        emptyObject.AddComponent("GetData");
        
        //set the duration and load the tracks
        s.duration = duration;
        foreach (Track t in tracks)
        {
            s.tracks.Add(t);
        }
        //copy and move events to the new sequence
        foreach (TimedEvent te in events)
        {
            GameObject go = Instantiate(te.id) as GameObject; //copy the gameobject
            go.name = te.id.name; //name it the same as the copied one
            TimedEvent ne = new TimedEvent(go, te.time, te.timeDuration, te.track); //create a new timed event
            
            //add to events and make it a child of the current sequence
            s.events.Add(ne);
            go.transform.parent = s.transform;
        }
        return s;
    }
    
    public void AddTrack (string name)
    {
        tracks.Add(new Track(name));
    }

    // Insert a track at a given index and bump all events up one track
    // (if they are above it).
    public void InsertTrack (int trackIndex, string name)
    {
        tracks.Insert(trackIndex, new Track(name));

        foreach (TimedEvent te in events)
        {
            if (te.track >= trackIndex)
                te.track += 1;
        }
    }
    
    // Remove any events in the deleted track and decrement any events in a
    // higher track.
    public void RemoveTrack (int trackIndex)
    {
        tracks.RemoveAt(trackIndex);

        int i = 0;
        while (i < events.Count)
        {
            TimedEvent te = events[i];

            if (te.track == trackIndex)
            {
                // Remove the event and continue with the same value of i because the next
                // event will have fallen in to the current position in the list.
                RemoveEvent(te);
            }
            else
            {
                if (te.track > trackIndex)
                    te.track -= 1;

                i += 1;
            }
        }
    }

    /// <summary>
    /// The prefab is loaded from Resources under "Events/" plus eventType. Only a SwitchCameraEvent
    /// gets the camera assigned, and cam must be a Camera for that cast to work.
    /// </summary>
    public TimedEvent AddCamEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object cam)
    {
        //this is temporary. it just bumps out the first use of SwitchCameraEvent
        //once we get a bunch of generic events and more sequences, this will be refactored
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "SwitchCameraEvent":
                go.GetComponent<SwitchCameraEvent>().SetCamera = (Camera)cam;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }
    /// <summary>
    /// disable of 0 keeps the extra camera enabled at the end; any other value sets disableAtEnd.
    /// </summary>
    public TimedEvent AddExtraCamEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object cam, int disable)
    {
        //this is temporary. it just bumps out the first use of ExtraCameraEvent
        //once we get a bunch of generic events and more sequences, this will be refactored
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "ExtraCameraEvent":
                go.GetComponent<ExtraCameraEvent>().extraCamera = (Camera)cam;
                go.GetComponent<ExtraCameraEvent>().extraCameraName = ((Camera)cam).name;
                if (disable == 0)
                {
                    go.GetComponent<ExtraCameraEvent>().disableAtEnd = false;
                }
                else
                {
                    go.GetComponent<ExtraCameraEvent>().disableAtEnd = true;
                }
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    /// <summary>
    /// The event's duration is passed after Reload, which may change it, so the value inserted can
    /// differ from eventDuration.
    /// </summary>
    public TimedEvent AddAnimEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object animObj, AnimationState anAnimState, WrapMode aWrap, int additive)
    {
        //this is temporary. it just bumps out the first use of SwitchCameraEvent
        //once we get a bunch of generic events and more sequences, this will be refactored
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        go.GetComponent<GameEvent>().duration = eventDuration;

        switch (eventType)
        {
            case "AnimEvent":
                go.GetComponent<AnimEvent>().animationClip = anAnimState.clip;
                go.GetComponent<AnimEvent>().obj = (GameObject) animObj;
                go.GetComponent<AnimEvent>().objName = ((GameObject) animObj).name;
                go.GetComponent<AnimEvent>().SetAdditive(additive);
                go.GetComponent<AnimEvent>().animationWrapMode = aWrap;
                go.GetComponent<AnimEvent>().Reload();
                break;
        }
                
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;

        return InsertEvent(go, trackIndex, eventTime, go.GetComponent<GameEvent>().duration);
    }

    //AddLoadLevelEvent
    public TimedEvent AddLoadLevelEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, string levelName)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "LoadLevelEvent":
                go.GetComponent<LoadLevelEvent>().levelName = levelName;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddPlayOtherSequenceEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject seqObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "PlayOtherSequenceEvent":
                go.GetComponent<PlayOtherSequenceEvent>().sequenceToPlay = seqObject;
                go.GetComponent<PlayOtherSequenceEvent>().sequenceName = seqObject.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    /// <summary>
    /// 0 fades out, 1 fades in, and any other value sets neither.
    /// </summary>
    public TimedEvent AddAudioFadeEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject audioObject, int fadeInOut)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "AudioFadeEvent":
                go.GetComponent<AudioFadeEvent>().audioObject = audioObject;
                go.GetComponent<AudioFadeEvent>().audioObjectName = audioObject.name;
                if (fadeInOut == 0)
                {
                    go.GetComponent<AudioFadeEvent>().fadeOut = true;
                }
                else if (fadeInOut == 1)
                {
                    go.GetComponent<AudioFadeEvent>().fadeIn = true;
                }
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    /// <summary>
    /// 0 stops the audio, 1 starts it, and any other value sets neither.
    /// </summary>
    public TimedEvent AddAudioStartStopEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject audioObject, int startStopAudio)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "AudioStartStopEvent":
                go.GetComponent<AudioStartStopEvent>().audioObject = audioObject;
                go.GetComponent<AudioStartStopEvent>().audioObjectName = audioObject.name;
                if (startStopAudio == 0)
                {
                    go.GetComponent<AudioStartStopEvent>().stopAudio = true;
                }
                else if (startStopAudio == 1)
                {
                    go.GetComponent<AudioStartStopEvent>().startAudio = true;
                }
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddWalkEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject walkObject, GameObject markerObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "WalkEvent":
                go.GetComponent<WalkEvent>().obj = walkObject;
                go.GetComponent<WalkEvent>().objName = walkObject.name;
                go.GetComponent<WalkEvent>().destination = markerObject;
                go.GetComponent<WalkEvent>().destinationName = markerObject.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddAutoWalkEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject walkObject, GameObject markerObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "AutoWalkEvent":
                go.GetComponent<AutoWalkEvent>().obj = walkObject;
                go.GetComponent<AutoWalkEvent>().objName = walkObject.name;
                go.GetComponent<AutoWalkEvent>().destination = markerObject;
                go.GetComponent<AutoWalkEvent>().destinationName = markerObject.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddBlinkEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject blinkObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "BlinkEvent":
                go.GetComponent<BlinkEvent>().obj = blinkObject;
                go.GetComponent<BlinkEvent>().objName = blinkObject.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }
    
    public TimedEvent AddEyesLookEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject eyesLookObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "EyesLookEvent":
                go.GetComponent<EyesLookEvent>().obj = eyesLookObject;
                go.GetComponent<EyesLookEvent>().objName = eyesLookObject.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddHeadLookEvent (int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject headLookObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "HeadLookEvent":
                go.GetComponent<HeadLookEvent>().obj = headLookObject;
                go.GetComponent<HeadLookEvent>().objName = headLookObject.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddTeleportEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject telObject, GameObject markerObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "TeleportEvent":
                go.GetComponent<TeleportEvent>().obj = telObject;
                go.GetComponent<TeleportEvent>().objName = telObject.name;
                go.GetComponent<TeleportEvent>().teleportMarker = markerObject;
                go.GetComponent<TeleportEvent>().teleportMarkerName = markerObject.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddEmotionEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject emotionObject, string emotionName)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "EmotionEvent":
                go.GetComponent<EmotionEvent>().obj = emotionObject;
                go.GetComponent<EmotionEvent>().objName = emotionObject.name;
                break;
        }
        // Enum.Parse is case-sensitive and throws ArgumentException when emotionName matches no
        // value. This runs even when eventType is not "EmotionEvent".
        go.GetComponent<EmotionEvent>().emotion = (EmotionEvent.emotionEnum) System.Enum.Parse(typeof(EmotionEvent.emotionEnum), emotionName);
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddEyesEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject eyesObject, int eyesIndex)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "EyesEvent":
                go.GetComponent<EyesEvent>().obj = eyesObject;
                go.GetComponent<EyesEvent>().objName = eyesObject.name;
                // eyesIndex is cast directly to the enum without a range check.
                go.GetComponent<EyesEvent>().eyes = (EyesEvent.eyesEnum)eyesIndex;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddLookAtEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject lookObject, GameObject lookedAtObject)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        switch (eventType)
        {
            case "LookAtEvent":
                go.GetComponent<LookAtEvent>().character = lookObject.transform;
                go.GetComponent<LookAtEvent>().characterName = lookObject.transform.name;
                go.GetComponent<LookAtEvent>().target = lookedAtObject.transform;
                go.GetComponent<LookAtEvent>().targetName = lookedAtObject.transform.name;
                break;
        }
        
        //make it a child of the current sequence
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    public TimedEvent AddEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
    {
        GameObject go = Instantiate(Resources.Load("Events/" + eventType), Vector3.zero, Quaternion.identity) as GameObject;
        go.name = eventName;
        go.GetComponent<GameEvent>().transform.parent = this.transform;
        go.GetComponent<GameEvent>().duration = eventDuration;

        return InsertEvent(go, trackIndex, eventTime, eventDuration);
    }

    /// <summary>
    /// Re-registers a child event object already under this sequence, looked up by name. A missing
    /// child returns null and nothing is added.
    /// </summary>
    public TimedEvent ReloadEvent(int trackIndex, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
    {
    	Transform trans = transform.Find(eventName);
        if (trans == null) {
        	return null;
        }
    	GameObject go = trans.gameObject;
        go.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(go, trackIndex, eventTime, eventDuration);
   }

    

    /// <summary>
    /// Keeps events sorted by start time, which Update and Scrub rely on when they walk nextEvent.
    /// Events that grow past the end stretch the sequence. For example, an event at 8s lasting 3s
    /// in a 10s sequence makes it 11s. List.Sort is not stable, so events with equal start times
    /// may swap order.
    /// </summary>
    private TimedEvent InsertEvent (GameObject e, int trackIndex, TimeSpan eventTime, TimeSpan eventDuration)
    {
        if (eventTime + eventDuration > duration) //if adding event beyond current duration, extend duration to fill
        {
            duration = eventTime + eventDuration;
        }
        TimedEvent te = new TimedEvent(e, eventTime, eventDuration, trackIndex); //make a timed event
        events.Add(te);
        events.Sort();

        return te;
    }

    /// <summary>
    /// Changes the event's GameEvent duration but not the stored timeDuration.
    /// </summary>
    public void EditEvent (TimedEvent te, int trackIndex, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
    {        
        if (eventTime + eventDuration > duration) //if editing event beyond current duration, extend duration to fill
        {
            duration = (eventTime + eventDuration);
        }
        te.track = trackIndex;
        te.id.name = eventName;
        te.time = eventTime;
        te.id.GetComponent<GameEvent>().duration = eventDuration;
        events.Sort(); //sorting range; we don't really care if the specified event moved since the whole thing needs to be sorted....
    }

    /// <summary>
    /// An event that is still running is rewound before its object is destroyed, so it does not
    /// leave its effect behind.
    /// </summary>
    public void RemoveEvent (TimedEvent te)
    {
        // We need to inform an active event that it is no longer needed.
        if( activeEvents.Contains( te ) )
        {
            te.id.GetComponent<GameEvent>().Rewind();
            activeEvents.Remove( te );
        }

        // Any active copy is removed through Equals, which compares only the GameObject.
        events.Remove(te);
        DestroyImmediate(te.id);

        // If we kill an event, nextEvent might be past the end of the array.
        if( nextEvent > events.Count )
        {
            nextEvent = events.Count;
        }
    }

    /// <summary>
    /// The copy keeps the source's duration but goes onto the given track and time.
    /// </summary>
    public TimedEvent CopyEvent (TimedEvent te, int trackIndex, string eventName, TimeSpan eventTime)
    {
        GameObject copy = Instantiate(te.id, Vector3.zero, Quaternion.identity) as GameObject;
        copy.name = eventName;
        copy.GetComponent<GameEvent>().transform.parent = this.transform;
        copy.GetComponent<GameEvent>().duration = te.id.GetComponent<GameEvent>().duration;
        
        return InsertEvent(copy, trackIndex, eventTime, copy.GetComponent<GameEvent>().duration);
    }
    
    public void Play (SequenceEnded endDelegate)
    {   
        if (!hideDebugOutput)
        {
            Debug.Log("Playing sequence " + gameObject.name);
        }
        

        // Special case if we are unpausing.
        if( isPaused )
        {
            // Moves startTime forward by the paused span, so elapsed time resumes from where Pause
            // left it instead of jumping ahead.
            startTime = SystemTime - time;
            bool sortActiveEvents = false;
            foreach( TimedEvent te in activeEvents )
            {
                GameEvent e = te.id.GetComponent<GameEvent>();
                e.SetParent( this );
                e.Play();
                // Update event length tracking
                if( e.duration != te.timeDuration )
                {
                    te.timeDuration = e.duration;
                    TimeSpan timeEnd = te.time + te.timeDuration;
                    // Same duration stretch as in Scrub, for events whose length changed while
                    // paused.
                    if( time + duration <= timeEnd )
                    {
                        duration = timeEnd - time + new TimeSpan( 0, 0, 0, 0, 200 );
                    }

                    sortActiveEvents = true;
                }
            }
            if( sortActiveEvents )
            {
                // Only re-sorts when a duration changed, because that is the only case in which
                // the end-time order can differ.
                activeEvents.Sort( CompareEventsByEndTime );
            }
            isPaused = false;
        }
        else
        {
            startTime = SystemTime;
        }
        // Only busy the screen if this effect does not override the busying.
        if (!isBackgroundSequence) PosGuiLayers.IsBusy = true;
        isPlaying = true;
        isStopped = false;
        // A null delegate keeps any callback already stored. That is how Play() without arguments
        // resumes without losing it.
        if( endDelegate != null )
        {
            stopDelegate = endDelegate;
        }

        // The flags make repeated Play calls, such as resuming after a pause, add to each counter
        // only once.
        if( !busyCounterIncreased && !isBackgroundSequence && !keepBusy )
        {
            busyCounterIncreased = true;
            PosGuiLayers.IncrementBusySequenceCounter();
            if (!hideDebugOutput)
            {
                Debug.Log("Increasing busy counter to " + PosGuiLayers.CurrentBusySequences );
            }
        }

        // Increment the GUI off counter if we are the first one to call this method.
        if( !guiOffCounterIncreased && isGUIOff )
        {
            guiOffCounterIncreased = true;
            PosGuiLayers.IncrementGUIOffCounter();
        }
    }

    /*
     Convenience method to wrap the other play method with a null, so we call the mono version.
     */
    public void Play()
    {
        Play( null );
    }

	/// <summary>
	/// Pauses only the events that are running. Time stops advancing because Update ignores the
	/// clock while isPlaying is false.
	/// </summary>
	public void Pause()
	{
        foreach( TimedEvent e in activeEvents )
        {
            e.id.GetComponent<GameEvent>().Pause();
        }

        isPlaying = false;
        isPaused = true;


	}

    public void Stop()
    {
        if (!hideDebugOutput)
        {
            Debug.Log("Stopped sequence " + gameObject.name);
        }

        // Truncate any events which extend beyond the end of this sequence
        // (there are some normal events that can extend past the sequence, like idles)
        int e = 0;
        while (e < activeEvents.Count)
        {
            GameEvent gameEvent = null;

            DialogEvent de = activeEvents[e].id.GetComponent<DialogEvent>();
            if (de != null)
            {
                gameEvent = de;
            }
            SubtitleEvent se = activeEvents[e].id.GetComponent<SubtitleEvent>();
            if (se != null)
            {
                gameEvent = se;
            }

            if (gameEvent != null)
            {
                Debug.LogWarning("active event stopped due to extending beyond the end of the sequence: " + activeEvents[e].id.name);
                activeEvents[e].id.GetComponent<GameEvent>().Stop();
                activeEvents.RemoveAt(e);
            }
            else
            {
                e++;
            }
        }

        isPlaying = false;
        isPaused = false;
        if (PosGuiLayers.SkippingGameEvent)
        {
			PosGuiLayers.SkippingGameEvent = false;
            Phoenix.Ui.IInterfaceManager logic = LogicManager.InterfaceManager;
            // Puts the time scale back to normal if a skip had sped it up.
            logic.SetTimeScale(1.0f); //restore the time 
        }

        if (!isStopped)
        {
            isStopped = true;
        }

        // Scrubbing to zero resets the playhead and rewinds every event that had started, so the
        // next Play starts clean.
        Scrub(TimeSpan.Zero);

        if( busyCounterIncreased )
        {
            busyCounterIncreased = false;
            PosGuiLayers.DecrementBusySequenceCounter();
            if (!hideDebugOutput)
            {
                Debug.Log("Decreasing busy counter to " + PosGuiLayers.CurrentBusySequences);
            }
		}

        // Must decrement the GUI off counter even if this sequence gets
        // stopped at an odd point.
        if( guiOffCounterIncreased )
        {
            guiOffCounterIncreased = false;
            PosGuiLayers.DecrementGUIOffCounter();
        }

        // The field is cleared before the call, so a callback that starts this sequence again can
        // register a new delegate without it being wiped afterwards.
        if( stopDelegate != null )
        {
            SequenceEnded tmp = stopDelegate;
            stopDelegate = null;
            tmp( null, null );
        }
    }
    
    public int GetNextEvent()
    {
        return nextEvent;
    }

    private void DeactivateEvents()
    {
        // Deactivate any events that extend before the current time, since the
        // list is sorted we iterate until we find an event that overlaps.
        while( activeEvents.Count > 0 )
        {
            // Stops at the first event still running. This only works because activeEvents is kept
            // sorted by end time, so every entry before it has already ended.
            if( ( activeEvents[ 0 ].time + activeEvents[ 0 ].timeDuration ) > time )
            {
                break;
            }

            // The events isn't finished so we should call its Stop method.
            // This fixes the situation where pressing skip right before a video cutscene
            // will not cause the timer to run out.
            activeEvents[ 0 ].id.GetComponent<GameEvent>().Stop();
            activeEvents.RemoveAt( 0 );
        }
    }

    /// <summary>
    /// End time is start plus timeDuration. For example, an event at 2s lasting 3s sorts as ending
    /// at 5s.
    /// </summary>
    private static int CompareEventsByEndTime(TimedEvent x, TimedEvent y)
    {
        return (x.time + x.timeDuration).CompareTo(y.time + y.timeDuration);
    }

    /// <summary>
    /// Adds a new TimedEvent, not the shared entry, so changes to the active copy's timeDuration do
    /// not alter the one in events. Equals compares only id, so Contains and Remove still find the
    /// copy through the original.
    /// </summary>
    private TimedEvent ActivateEvent(int eventIndex)
    {
        TimedEvent te = new TimedEvent(events[eventIndex].id, events[eventIndex].time, events[eventIndex].timeDuration, events[eventIndex].track);

        activeEvents.Add( te );
        // Re-sorting after every insert keeps the end-time order that DeactivateEvents depends on.
        activeEvents.Sort( CompareEventsByEndTime );

        return te;
    }

    /// <summary>
    /// Moves the playhead to any time, forward or back, then rebuilds the active list so only
    /// events that overlap the new time stay running. Forward moves play each passed event in start
    /// order; backward moves rewind the events being passed and play nothing.
    /// </summary>
    public void Scrub(TimeSpan time)
    {
        if (time > this.time)
        {
            // Each passed event is played with this.time set to its own start, so events that only
            // set a value for a moment run in the same order as during playback.
            while (nextEvent < events.Count && events[nextEvent].time <= time)
            {
                this.time = events[nextEvent].time;

                // Deactivate events before Play is called, so events setting values only momentarily
                // are not overwritten by events in the wrong order.
                DeactivateEvents();

                TimedEvent te = ActivateEvent(nextEvent);

                GameEvent e = te.id.GetComponent<GameEvent>();
                e.SetParent(this);
                e.Play();

                // Update which event ends last if its duration has changed;
                if (e.duration != te.timeDuration)
                {
                    te.timeDuration = e.duration;
                    activeEvents.Sort(CompareEventsByEndTime);

                    TimeSpan timeEnd = te.time + te.timeDuration;
                    if (time + duration <= timeEnd)
                    {
                        duration = timeEnd - time + new TimeSpan(0, 0, 0, 0, 200);
                    }
                }

                nextEvent++;
            }

            this.time = time;

            DeactivateEvents();
        }
        else if (time < this.time)
        {
            // Walks back over every event that starts at or after the target time, rewinding it
            // and moving nextEvent so those events start again when time reaches them.
            while (nextEvent > 0 && events[nextEvent - 1].time >= time)
            {
                // Rewind the event to its starting position;
                events[nextEvent - 1].id.GetComponent<GameEvent>().Rewind();
                nextEvent--;
            }

            this.time = time;
        }

        // Keeps clock-driven playback going from the new position: Update computes time as
        // SystemTime minus startTime.
        startTime = SystemTime - time;

        // When scrubbing we should first clear out the active list of events so that we
        // do not scrub one event multiple times.
        activeEvents.Clear();

        for (int i = 0; i < events.Count; i++)
        {
            if (events[i].time > time)
            {
                break;
            }
            // Uses the GameEvent's current duration rather than the stored timeDuration. An event
            // ending exactly at the target time still counts as overlapping and gets scrubbed to
            // its end.
            if (events[i].time + events[i].id.GetComponent<GameEvent>().duration >= time)
            {
                ActivateEvent( i );
                // The offset is relative to the event's own start. For example, an event at 4s
                // with the playhead at 6.5s is scrubbed to 2.5s.
                events[i].id.GetComponent<GameEvent>().Scrub(this.time - events[i].time);
            }
        }
    }

    public void ScrubToEndOfEvent( GameEvent e )
    {
        foreach( TimedEvent te in events )
        {
            if( te.id.GetComponent<GameEvent>() == e )
            {
                Scrub( te.time + e.duration );
                break;
            }
        }
    }

    public void ScrubNearEndOfEvent( GameEvent e )
    {
        foreach ( TimedEvent te in events )
        {
            if ( te.id.GetComponent<GameEvent>() == e )
            {
                // If the event is shorter than 1 second, skipping does not work.
                if( e.duration.TotalSeconds < 1.0f )
                {
                    return;
                }

                // SS-4782 The video event supports skipping right at the end, but it causes us to move on to the 
                // next event on the same frame.  This means that the video gets updated on the next frame after
                // the one on which this scrubbing occurred. Since we want to render the final frame of the video
                // we need to scrub to something that is literally 1 to half a second before the end.  Doing the
                // scrub the next frame does not work because sounds which were playing have been stopped by the
                // time we can scrub.
                TimeSpan newTime = te.time + TimeSpan.FromSeconds( e.duration.TotalSeconds - 0.5 );
                // Never scrubs backwards. If the playhead is already past that point, nothing
                // happens.
                if ( newTime > this.time )
                {
                    Scrub( newTime );
                }
                break;
            }
        }
    }

    void Awake()
    {
    }
    
    /// <summary>
    /// Ensures GetData exists and parents this object under "Sequence Group", the same way
    /// AddSequence does.
    /// </summary>
    void Start ()
    {   
        if (this.GetComponent<GetData>() == null){
            this.gameObject.AddComponent<GetData>();
        }

        if( GameObject.Find("Sequence Group") != null )
        {
            this.transform.parent = GameObject.Find("Sequence Group").transform;
        }
        else
        {
            GameObject seq = new GameObject("Sequence Group");
            this.transform.parent = seq.transform;
        }

    }

    void Update()
    {
        // SystemTime only moves by Time.deltaTime, so playback follows the game's time scale and
        // stops advancing while Update is not called.
        SystemTime = SystemTime.AddSeconds( Time.deltaTime );

        if (isPlaying)
        {
            //scrubbing is done by the playbar, so time here is computed by clock time
            time = SystemTime - startTime;

            // This should be done before playing events.
            DeactivateEvents();

            if( nextEvent < events.Count)
            {
                //if next event is ready, start it and go to the next event
                if (time >= events[nextEvent].time)
                {
                    TimedEvent te = ActivateEvent( nextEvent );

                    GameEvent e = te.id.GetComponent<GameEvent>();
                    e.SetParent(this);
                    e.Play();

                    // Update which event ends last if its duration has changed;
                    if( e.duration != te.timeDuration )
                    {
                        te.timeDuration = e.duration;
                        activeEvents.Sort( CompareEventsByEndTime );
                  
                        TimeSpan timeEnd = te.time + te.timeDuration;
                        if ( time + duration <= timeEnd )
                        {
                            duration = timeEnd - time + new TimeSpan( 0, 0, 0, 0, 200 );
                        }
                    }

                    nextEvent++;
                }
            }
            // Stop when out of events or we are past the end.
            // Some sequences, particularly background ones, have
            // ambient events which continue past the end of the sequence.
            // So we now check that there are no active events as well.
            else if( time >= duration || activeEvents.Count == 0 )
            {
                Stop();
            }
        }
    }

    #region ISequence

    /// <summary>
    /// Only sets the camera when the loaded prefab actually has a SwitchCameraEvent.
    /// </summary>
    public IEvent AddSwitchToCameraEvent(int trackIndex, Camera camera, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
    {
        TimedEvent te = AddEvent(trackIndex, "SwitchCameraEvent", eventName, eventTime, eventDuration);

        SwitchCameraEvent event_ = te.id.GetComponent<SwitchCameraEvent>();
        if (event_ != null) event_.cam2 = camera;

        return te;
    }

    public IEvent AddDialogEvent(int trackIndex, Guid lineUuid, string lineID, string text, string eventName, TimeSpan eventTime, TimeSpan eventDuration, string speaker)
    {
        TimedEvent te = AddEvent(trackIndex, "DialogEvent", eventName, eventTime, eventDuration);

        DialogEvent event_ = te.id.GetComponent<DialogEvent>();
        if (event_ != null)
        {
            event_.lineUUID = lineUuid;
            event_.lineID = lineID;
            event_.speakerName = speaker;
            event_.UpdateImported();
        }

        return te;
    }
    #endregion

    /// <summary>
    /// Spaces, single quotes and double quotes become underscores. For example, Bob's "Day" becomes
    /// Bob_s__Day_. Null is returned unchanged.
    /// </summary>
    public static string FilterSequenceName(string name)
    {
        if (name == null) return name;

        name = name.Replace(" ", "_");
        name = name.Replace("'", "_");
        name = name.Replace("\"", "_");

        return name;
    }
}

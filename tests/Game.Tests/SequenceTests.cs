/*
 * Drives the game's sequence system through xunit facts that run in simulated frames. Each fact
 * starts a new game with NewGame, builds scene objects with the Thing, Character, Walker and Cam
 * helpers, and puts event components under a sequence with Add. It then plays the sequence and
 * advances time with RunSeconds or Host.RunFrames, asserting on the scene after each step. The
 * constructor routes errors and exceptions from Host.Log into the problems list, and Dispose
 * asserts that list is empty. Any error an event logs therefore fails the fact that played it,
 * even when every assert passed.
 */
using System;
using System.Collections.Generic;
using Phoenix.LogicManager;
using Phoenix.Sequence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Sequences as the game plays them, in a new game's level: event objects under a sequence,
    /// placed on its timeline the way GetData restores them, played by the frames.
    /// </summary>
    public class SequenceTests : GameTest
    {
        /// <summary>
        /// Holds each error or exception message, joined to its stack trace by a newline. Warnings
        /// and plain logs are dropped by the hook in the constructor.
        /// </summary>
        readonly List<string> problems = new List<string>();
        /// <summary>
        /// Runs from 0 at time 0 to 1 at time 1 with slope 1 at both keys, so its value equals its
        /// input on that range. Facts use it where a curved event should change at a steady rate,
        /// so halfway through an event's length half of the change is done.
        /// </summary>
        static readonly AnimationCurve Linear = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));

        public SequenceTests()
        {
            // The lambda captures this instance's list, so each fact collects only the problems
            // logged while it runs.
            Host.Log = (message, trace, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                    problems.Add(message + "\n" + trace);
            };
            // These counters and the speech map are static state on PosGuiLayers and PosSpeechMap.
            // Resetting them makes IsBusy, IsGUIOff and CurrentBusySequences start fresh for each
            // fact rather than carrying over from an earlier one.
            PosGuiLayers.ResetBusySequenceCounter();
            PosGuiLayers.ResetGUIOffCounter();
            // Each fact starts without a speech bundle. The dialog fact installs one and later
            // clears it again to reach the other lookup path.
            PosSpeechMap.InitSpeechMap(null);
        }

        /// <summary>No event may log an error or throw while its sequence plays.</summary>
        public override void Dispose()
        {
            // The finally block makes base.Dispose run even when the empty-problems assert throws,
            // so the game is still torn down for the next fact.
            try
            {
                Assert.Empty(problems);
            }
            finally
            {
                base.Dispose();
            }
        }

        /// <summary>Starts a new game from the title menu and makes a sequence in its level.</summary>
        static Sequence NewGame(string sequence)
        {
            StartNewGameFromTitle();
            return Sequence.AddSequence(sequence, 1, TimeSpan.Zero);
        }

        /// <summary>
        /// Converts seconds to whole frames at 30 per second, rounding to the nearest frame. For
        /// example, 0.3 s gives 9 frames, 1.3 s gives 39 and 0.5 s gives 15. The seconds in the
        /// facts below are counted this way.
        /// </summary>
        static void RunSeconds(double seconds)
        {
            Host.RunFrames((int)Math.Round(seconds * 30));
        }

        /// <summary>An event object under the sequence, placed on track 0 as GetData does.</summary>
        static T Add<T>(Sequence sequence, string name, double at, double length, Action<T> set) where T : GameEvent
        {
            // The component goes on a child of the sequence's object, and set fills its fields
            // before ReloadEvent places it. The event is therefore configured by the time the
            // sequence sees it.
            var e = Thing(name, parent: sequence.gameObject).AddComponent<T>();
            set(e);
            // Places the event named name on track 0, starting at `at` seconds and lasting
            // `length` seconds. For example, at 1.5 with length 0.5 covers 1.5 s to 2.0 s of the
            // sequence.
            sequence.ReloadEvent(0, name, TimeSpan.FromSeconds(at), TimeSpan.FromSeconds(length));
            return e;
        }

        /// <summary>
        /// Position and rotation are set after parenting, and transform.position and rotation are
        /// world-space. A child such as Hand therefore lands at the given world coordinates, not
        /// offset by its parent. The yaw is in degrees about the y axis.
        /// </summary>
        static GameObject Thing(string name, float x = 0f, float y = 0f, float z = 0f, float yaw = 0f, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent.transform;
            go.transform.position = new Vector3(x, y, z);
            go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            return go;
        }

        /// <summary>
        /// Each clip name becomes a one-second clip stored under that same name. subtitleName is
        /// set to the object's name, and the dialog facts expect captions that begin with it.
        /// </summary>
        static GameObject Character(string name, string tag, params string[] clips)
        {
            var go = Thing(name);
            go.tag = tag;
            go.AddComponent<Animation>();
            foreach (var clip in clips)
                go.animation.AddClip(new AnimationClip(clip, 1f), clip);
            go.AddComponent<CharacterProperties>().subtitleName = name;
            return go;
        }

        /// <summary>
        /// Gives the character the two motion-group clips and both navigation controllers. Only one
        /// controller is enabled, chosen by tag: the click controller for "Player" and the NPC
        /// controller for any other tag.
        /// </summary>
        static GameObject Walker(string name, string tag, float x)
        {
            var go = Character(name, tag, "MotionGroup1", "MotionGroup2");
            go.transform.position = new Vector3(x, 0f, 0f);
            go.AddComponent<XaitMoveComponent>();
            go.AddComponent<LegAnimator>();
            go.AddComponent<ClickCharacterNavMeshController>().enabled = tag == "Player";
            go.AddComponent<NPCNavMeshController>().enabled = tag != "Player";
            return go;
        }

        /// <summary>
        /// Pairs the camera with a light named name + "Light" under a group named name +
        /// "_LightGroup", both enabled as on says. The camera fact expects these lights to be
        /// switched along with their cameras.
        /// </summary>
        static Camera Cam(string name, bool on)
        {
            var cam = Thing(name).AddComponent<Camera>();
            cam.enabled = on;
            Thing(name + "Light", parent: Thing(name + "_LightGroup")).AddComponent<Light>().enabled = on;
            return cam;
        }

        /// <summary>
        /// The name is what the material facts check. For example, a swapped-in Brick reads back as
        /// "Brick (Instance)" once Unity copies it.
        /// </summary>
        static Material Paint(string name)
        {
            return new Material(Shader.Find("Diffuse")) { name = name };
        }

        /// <summary>
        /// A 0.15-unit tolerance for positions reached by interpolating over whole frames. A
        /// frame-rounded time rarely lands exactly on the expected point.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.15f, "Expected " + expected + ", was " + actual);
        }

        [Fact]
        public void ASequencePlaysItsEventsAtTheirTimesKeepsTheGameBusyPausesAndStops()
        {
            // Timeline: First at 0.5 s, Second at 1.5 s and Third at 3 s, each 0.5 s long, all
            // setting the same TextMesh.
            var seq = NewGame("Intro");
            var sign = Thing("Sign").AddComponent<TextMesh>();
            Add<TextChangeEvent>(seq, "First", 0.5, 0.5, e => { e.objName = "Sign"; e.newText = "One"; });
            Add<TextChangeEvent>(seq, "Second", 1.5, 0.5, e => { e.objName = "Sign"; e.newText = "Two"; });
            Add<TextChangeEvent>(seq, "Third", 3, 0.5, e => { e.objName = "Sign"; e.newText = "Three"; });
            int ended = 0;

            seq.Play((sender, args) => ended++);
            // After 0.3 s (9 frames), no event has started yet, but playing alone has already
            // marked the game busy and turned the GUI off.
            RunSeconds(0.3);
            Assert.True(PosGuiLayers.IsBusy);
            Assert.True(PosGuiLayers.IsGUIOff);
            Assert.NotEqual("One", sign.text);
            // The total is now 0.6 s, just past First's start at 0.5 s.
            RunSeconds(0.3);
            Assert.Equal("One", sign.text);
            seq.Pause();
            // Two seconds pass while paused. Sequence time must not advance, or Second at 1.5 s
            // would have fired.
            RunSeconds(2);
            Assert.True(seq.IsPaused);
            Assert.Equal("One", sign.text);
            // Play without a callback resumes the paused sequence. The callback from the first
            // Play is still the one Stop calls below.
            seq.Play();
            // One more second brings sequence time to about 1.6 s: past Second at 1.5 s but short
            // of Third at 3 s.
            RunSeconds(1);
            Assert.Equal("Two", sign.text);
            Assert.Equal(0, ended);

            // Stop calls the end callback exactly once and releases the busy and GUI-off state at
            // once, before any further frame runs.
            seq.Stop();
            Assert.Equal(1, ended);
            Assert.False(PosGuiLayers.IsBusy);
            Assert.False(PosGuiLayers.IsGUIOff);
            // Third's start at 3 s would fall inside these two seconds if the sequence still ran,
            // so the text staying "Two" shows the stop held.
            RunSeconds(2);
            Assert.Equal("Two", sign.text);

            // Played again, it busies the game and hides the GUI again, and its stop undoes both.
            seq.Play();
            RunSeconds(0.3);
            // The count is 1, not 2, so the earlier Stop gave back the busy count its first play
            // took.
            Assert.Equal(1, PosGuiLayers.CurrentBusySequences);
            Assert.True(PosGuiLayers.IsGUIOff);
            seq.Stop();
            Assert.False(PosGuiLayers.IsGUIOff);
        }

        [Fact]
        public void TheTimingOfASequenceIsRestoredFromItsStoredData()
        {
            NewGame("Other");
            var sign = Thing("Sign").AddComponent<TextMesh>();
            // No ReloadEvent here. The sequence must fill in its own duration, track names and
            // event placement from the stored data for "ExampleSequence" during the two frames
            // below.
            var seq = Thing("ExampleSequence").AddComponent<Sequence>();
            var title = Thing("Title", parent: seq.gameObject).AddComponent<TextChangeEvent>();
            title.objName = "Sign";
            title.newText = "Chapter One";
            Host.RunFrames(2);
            Assert.Equal(TimeSpan.FromSeconds(4), seq.Duration);
            Assert.Equal("Camera", ((Sequence.Track)seq.tracks[1]).name);
            Assert.Equal(1, seq.events[0].track);

            seq.Play();
            // Within 1.3 s (39 frames) the title has not appeared, but by 1.7 s it has. The stored
            // start of Title therefore lies between those two times.
            RunSeconds(1.3);
            Assert.NotEqual("Chapter One", sign.text);
            RunSeconds(0.4);
            Assert.Equal("Chapter One", sign.text);
        }

        [Fact]
        public void LoadSequencesBringsInTheSequencesOfTheGame()
        {
            NewGame("Other");
            // The two frames let LoadSequences build the stored sequences. ExampleSequence then
            // carries the same 4 s duration the previous fact restored by hand.
            Thing("Loader").AddComponent<LoadSequences>();
            Host.RunFrames(2);
            Assert.Equal(TimeSpan.FromSeconds(4), GameObject.Find("ExampleSequence").GetComponent<Sequence>().Duration);
        }

        [Fact]
        public void AnExitTriggerAndAPlayOtherSequenceEventStartASequence()
        {
            var first = NewGame("First");
            var exit = Sequence.AddSequence("Leave", 1, TimeSpan.FromSeconds(1));
            var trigger = Thing("Exit").AddComponent<ExitTrigger>();
            trigger.ExitSequence = exit.gameObject;
            trigger.boolToChange = "ColorChangeGradual";
            trigger.setBoolTrue = true;
            trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // The "Player" tag on the hero is what separates it from other colliders entering the
            // trigger.
            var hero = Character("Hero", "Player");
            hero.AddComponent<BoxCollider>();
            // One frame lets the new components start before the two colliders are made to meet.
            Host.RunFrame();

            // Entering the trigger both starts the Leave sequence given as ExitSequence and sets
            // the named global flag to true.
            Physics.Meet(trigger.collider, hero.collider);
            Assert.True(exit.IsPlaying);
            Assert.True(PosScript.GlobalContext.Get<bool>("ColorChangeGradual"));

            // Placed at 0 s for 0.1 s. After 0.5 s the fact expects the sequence it names to be in
            // its stopped state.
            Add<PlayOtherSequenceEvent>(first, "Next", 0, 0.1, e => e.sequenceName = "ExampleSequence");
            first.Play();
            RunSeconds(0.5);
            Assert.True(GameObject.Find("ExampleSequence").GetComponent<Sequence>().isStopped);
        }

        [Fact]
        public void AnimationEventsPlayTheirClipsOnTheCharacters()
        {
            var seq = NewGame("Faces");
            // The clips listed are the ones the animation events below look up by name. The
            // "Absent" event targets an object that does not exist.
            var hero = Character("Hero", "NPC", "Wave", "MotionGroup1", "MotionGroup2", "Facial_EyesClosed", "Facial_Happy", "Facial_EyesLookLeftStart",
                "Script_TalkHead_HeadTurnLeftLayer2", "Script_TalkHead_HeadTurnLeftLayer1", "Script_TalkHead_HeadTurnRightLayer1", "LipsyncMouthOpen");
            Thing("player:RightEyeAuto", parent: hero);
            Thing("player:LeftEyeAuto", parent: hero);
            var lipsync = hero.AddComponent<Lipsync>();
            var head = hero.AddComponent<HeadLookControllerAdvanced>();
            var extra = Character("Extra", "NPC", "Bow", "Nod");
            Thing("Lamp", 3f, 2f, 1f);
            Add<AnimEvent>(seq, "Wave", 0, 1, e => { e.objName = "Hero"; e.animationClip = hero.animation.GetClip("Wave"); });
            Add<BlinkEvent>(seq, "Blink", 0, 2, e => e.objName = "Hero");
            Add<EmotionEvent>(seq, "Smile", 0, 2, e => { e.objName = "Hero"; e.emotion = EmotionEvent.emotionEnum.Happy; });
            Add<EyesEvent>(seq, "Eyes", 0, 2, e => e.objName = "Hero");
            Add<EyesLookEvent>(seq, "Glance", 0, 2, e => { e.objName = "Hero"; e.lookLeft = true; });
            Add<HeadLookEvent>(seq, "Look", 0, 2, e => { e.objName = "Hero"; e.lookLeft = true; });
            // Volume 3 holds only while this 2-second event runs. The fact expects 10 afterwards.
            Add<LipsyncEvent>(seq, "Lips", 0, 2, e => { e.characterName = "Hero"; e.newVolume = 3f; });
            Add<HeadControllerEvent>(seq, "Head", 0, 2, e => { e.objName = "Hero"; e.useHeadLookControllerEffect = true; e.headLookControllerEffect = 0.25f; });
            Add<LookAtEvent>(seq, "LookAt", 0, 2, e => { e.characterName = "Hero"; e.targetName = "Lamp"; });
            Add<HeadTurnEvent>(seq, "Turn", 0, 2, e =>
            {
                e.objName = "Hero";
                e.GeneralGroup.turnLeftRight = true;
                e.GeneralGroup.turnLeftRightWeightCurve = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 0.5f));
            });
            // This event names "Nobody", which is not in the scene. Since Dispose fails on any
            // logged error, it must run without logging one.
            Add<HeadTurnEvent>(seq, "Absent", 0, 2, e => { e.objName = "Nobody"; e.GeneralGroup.turnLeftRight = true; e.EyeGroup.turnLeftRight = true; });
            // Bow starts at 2.5 s from frame 15 of its clip. The check at 2.6 s needs its time to
            // be at least 0.5 s, which only the start frame can account for after 0.1 s of play.
            Add<AnimMultiEvent>(seq, "Bow", 2.5, 1, e => e.AnimationGroup = new[] { new AnimMultiEventAnimation { obj = extra, animationClip = extra.animation.GetClip("Bow"), animStartFrame = 15 } });
            Add<MultiAnimEvent>(seq, "Nod", 3.5, 0.5, e => { e.objectNames = new[] { "Extra" }; e.animNames = new[] { "Nod" }; });
            Add<MotionGroupEvent>(seq, "Run", 2.5, 0.5, e => { e.objName = "Hero"; e.newMotionGroup = "MotionGroup2"; });
            Add<AutoBlinkStartStopEvent>(seq, "NoBlink", 2.5, 0.5, e => e.objName = "Hero");

            seq.Play();
            // At 0.5 s, every event placed at 0 s is still running, so the layers, weights, volume
            // and head effect below are the values those events set.
            RunSeconds(0.5);
            var anim = hero.animation;
            var properties = hero.GetComponent<CharacterProperties>();
            Assert.True(anim.IsPlaying("Wave"));
            Assert.False(properties.autoblinkAllowed);
            // Each facial and head clip sits on its own layer, as these numbers show: happy on 20,
            // eyes up on 40, eyes closed on 50, head turn on 60 and eye look on 70.
            // Facial_EyesLookUp was never added by Character, yet the fact expects it to be
            // present.
            Assert.Equal(50, anim["Facial_EyesClosed"].layer);
            Assert.Equal(20, anim["Facial_Happy"].layer);
            Assert.True(anim["Facial_Happy"].weight > 0f);
            Assert.Equal(40, anim["Facial_EyesLookUp"].layer);
            Assert.Equal(70, anim["Facial_EyesLookLeftStart"].layer);
            Assert.Equal(60, anim["Script_TalkHead_HeadTurnLeftLayer2"].layer);
            // The 0.5 comes from the flat Turn curve, which keeps the head-turn weight at 0.5 for
            // the whole event.
            Assert.Equal(0.5f, anim["Script_TalkHead_HeadTurnLeftLayer1"].weight, 3);
            Assert.Equal(3f, lipsync.volume);
            Assert.Equal(0.25f, head.effect);
            // The look-at target is found by the character's name followed by LookAtCube, and it
            // must sit on Lamp at (3, 2, 1).
            Assert.Equal(new Vector3(3f, 2f, 1f), GameObject.Find("HeroLookAtCube").transform.position);
            // At 1.1 s the one-second Wave has ended, and the hero falls back to MotionGroup1.
            RunSeconds(0.6);
            Assert.True(anim.IsPlaying("MotionGroup1"));
            // At 2.6 s the 2-second events are over: lipsync volume is back to 10 and the happy
            // weight is back to 0. Run and NoBlink, which started at 2.5 s, have switched the hero
            // to MotionGroup2 and kept autoblink off.
            RunSeconds(1.5);
            Assert.Equal(10f, lipsync.volume);
            Assert.Equal(0f, anim["Facial_Happy"].weight);
            Assert.Equal("MotionGroup2", properties.currentLocomotionGroup);
            Assert.True(anim.IsPlaying("MotionGroup2"));
            Assert.False(properties.autoblinkAllowed);
            Assert.True(extra.animation["Bow"].time >= 0.5f);
            // At 3.6 s, Nod has started (at 3.5 s) on Extra.
            RunSeconds(1);
            Assert.True(extra.animation.IsPlaying("Nod"));
        }

        [Fact]
        public void SoundEventsPlayStopAndFadeTheirSources()
        {
            var seq = NewGame("Noises");
            var radio = Thing("Radio");
            radio.AddComponent<AudioSource>().clip = new AudioClip("Song", 20f);
            var music = radio.AddComponent<VolumeSetter>();
            Thing("Door", 2f, 0f, 5f);
            // The audio events play on sources on their own objects, and markerName moves each
            // object to Door's position at (2, 0, 5).
            var knock = Add<AudioEvent>(seq, "Knock", 0, 1, e => e.markerName = "Door");
            knock.gameObject.AddComponent<AudioSource>().clip = new AudioClip("Knock", 5f);
            var creak = Add<AudioRandomEvent>(seq, "Creak", 0, 1, e => { e.markerName = "Door"; e.randomAudioClips = new[] { new AudioClip("Creak", 3f) }; });
            creak.gameObject.AddComponent<AudioSource>();
            Add<AudioStartStopEvent>(seq, "RadioOn", 0, 0.5, e => { e.audioObjectName = "Radio"; e.startAudio = true; });
            Add<AudioFadeEvent>(seq, "FadeOut", 1.5, 0.5, e => { e.audioObjectName = "Radio"; e.fadeOut = true; });
            Add<AudioStartStopEvent>(seq, "RadioOff", 4.5, 0.5, e => { e.audioObjectName = "Radio"; e.stopAudio = true; });

            seq.Play();
            RunSeconds(0.5);
            Assert.True(knock.audio.isPlaying);
            Assert.Equal(new Vector3(2f, 0f, 5f), knock.transform.position);
            Assert.True(creak.audio.isPlaying);
            Assert.True(radio.audio.isPlaying);
            // At 1.5 s, Knock and Creak have passed the end of their 1-second events, though their
            // clips last 5 s and 3 s. Their sources must stop with the events.
            RunSeconds(1);
            Assert.False(knock.audio.isPlaying);
            Assert.False(creak.audio.isPlaying);
            // At 2.5 s, FadeOut (1.5 s to 2.0 s) has ended, yet the multiplier is still partway
            // down. The fade therefore lasts longer than the event.
            RunSeconds(1);
            Assert.InRange(music.FadeMultiplier, 0.1f, 0.9f);
            // By 4.0 s the fade has reached 0, but the source keeps playing. Fading lowers the
            // volume and does not stop the radio.
            RunSeconds(1.5);
            Assert.Equal(0f, music.FadeMultiplier);
            Assert.True(radio.audio.isPlaying);
            // At 5.0 s, RadioOff has run at 4.5 s. The 20-second clip could not have ended by
            // itself.
            RunSeconds(1);
            Assert.False(radio.audio.isPlaying);
        }

        [Fact]
        public void ADialogLineSpeaksFromTheSpeechBundleOrResourcesShowsItsCaptionAndCanBeSkipped()
        {
            var seq = NewGame("Talk");
            var hero = Character("Hero", "NPC", "LipsyncMouthOpen");
            hero.AddComponent<AudioSource>();
            hero.AddComponent<Lipsync>();
            var voice = new AudioClip("Hero_Hello", 2.5f);
            // Line1's clip comes from this bundle. Line3 runs after the map is cleared, so its
            // clip has to come from elsewhere.
            PosSpeechMap.InitSpeechMap(new AssetBundle(voice));
            var hello = Add<DialogEvent>(seq, "Line1", 0, 1, e => e.lineID = "Hero_Hello");
            Add<SubtitleEvent>(seq, "Line2", 3, 1, e => e.lineID = "Hero_Aside");
            Add<DialogEvent>(seq, "Line3", 4.5, 1, e => e.lineID = "Hero_Bye");

            seq.Play();
            RunSeconds(0.5);
            Assert.Same(voice, hero.audio.clip);
            Assert.True(hero.audio.isPlaying);
            // The line was placed with a 1-second length, but its duration becomes the 2.5-second
            // length of the voice clip.
            Assert.Equal(TimeSpan.FromSeconds(2.5), hello.duration);
            Assert.True(hero.animation["LipsyncMouthOpen"].weight > 0f);
            // While a line speaks, the game's audio multiplier is halved to 0.5. The last check
            // shows it back at 1.
            Assert.Equal(0.5f, PosGuiLayers.AudioMultiplier);
            Assert.Contains("Hero: Hero_Hello Is Missing", Labels());
            // At 2.0 s the caption is still shown, because the line now runs for 2.5 s rather than
            // 1 s.
            RunSeconds(1.5);
            Assert.Contains("Hero: Hero_Hello Is Missing", Labels());

            PosSpeechMap.InitSpeechMap(null);
            // At 3.5 s Hello has ended, the mouth clip is off and its caption is gone. The Aside
            // subtitle, which started at 3 s, is shown.
            RunSeconds(1.5);
            Assert.False(hero.animation["LipsyncMouthOpen"].enabled);
            Assert.DoesNotContain("Hero: Hero_Hello Is Missing", Labels());
            Assert.Contains("Hero: Hero_Aside Is Missing", Labels());
            // At 4.7 s Line3 (from 4.5 s) has a clip named Hero_Bye, even though the speech map is
            // now empty.
            RunSeconds(1.2);
            Assert.Equal("Hero_Bye", hero.audio.clip.name);
            Assert.Contains("Hero: Hero_Bye Is Missing", Labels());

            // A click during a playing sequence stops the voice and sets timeScale to 35, racing
            // the rest of the sequence. Three frames later the sequence is stopped and timeScale
            // is back to 1.
            Host.Click(640f, 360f);
            Assert.False(hero.audio.isPlaying);
            Assert.Equal(35f, Time.timeScale);
            Host.RunFrames(3);
            Assert.True(seq.isStopped);
            Assert.Equal(1f, Time.timeScale);
            Host.RunFrames(30);
            Assert.DoesNotContain("Hero: Hero_Bye Is Missing", Labels());
            Assert.Equal(1f, PosGuiLayers.AudioMultiplier);
        }

        [Fact]
        public void WalkEventsWalkTheCharactersAndHandThePlayerBack()
        {
            var seq = NewGame("Stroll");
            // The main camera is placed above and behind the origin, looking at it, so the click
            // at the end of the fact hits the ground.
            Camera.main.transform.position = new Vector3(0f, 10f, -10f);
            Camera.main.transform.LookAt(Vector3.zero);
            var hero = Walker("Hero", "Player", 0f);
            var friend = Walker("Friend", "NPC", -3f);
            friend.AddComponent<FollowBehavior>();
            Thing("Bench", 4f, yaw: 90f);
            Thing("Porch", z: 4f);
            // Timeline: the hero walks to Bench over 0 to 3 s while Friend follows. At 3.5 s
            // Friend stops and the hero auto-walks to Porch. At 5 s the player role passes to
            // Friend and clicking is enabled again.
            Add<WalkEvent>(seq, "ToBench", 0, 3, e => { e.objName = "Hero"; e.destinationName = "Bench"; });
            Add<WalkDisableEvent>(seq, "NoClicks", 0, 0.1, e => e.disableWalking = true);
            Add<FollowStartEvent>(seq, "Follow", 0, 0.1, e => { e.objName = "Friend"; e.followTargetName = "Hero"; });
            Add<FollowStopEvent>(seq, "Unfollow", 3.5, 0.1, e => e.objName = "Friend");
            Add<WalkStopEvent>(seq, "Halt", 3.5, 0.1, e => e.objName = "Friend");
            Add<AutoWalkEvent>(seq, "ToPorch", 3.5, 1, e => { e.objName = "Hero"; e.destinationName = "Porch"; });
            Add<PlayerChangeEvent>(seq, "Swap", 5, 0.1, e => e.newPlayerCharacterName = "Friend");
            Add<WalkDisableEvent>(seq, "Clicks", 5, 0.1, e => e.enableWalking = true);
            Add<PlayerControlEvent>(seq, "Control", 5, 0.1, e => { });

            seq.Play();
            // At 1 s the hero is partway to Bench at x = 4, clicking is disabled, and Friend has
            // moved off its start at x = -3.
            RunSeconds(1);
            Assert.InRange(hero.transform.position.x, 1.5f, 2.5f);
            Assert.True(PosGuiLayers.NoWalking);
            Assert.True(friend.transform.position.x > -3f);
            RunSeconds(2.5);
            // At 3.5 s the hero has arrived and taken Bench's yaw of 90 degrees.
            Assert.Equal(new Vector3(4f, 0f, 0f), hero.transform.position);
            Assert.Equal(90f, hero.transform.eulerAngles.y, 1);
            RunSeconds(1.5);
            // At 5 s the fact expects the sequence to be paused while the hero is still walking to
            // Porch.
            Assert.True(seq.IsPaused);
            var stopped = friend.transform.position;
            // After ten more seconds, the hero is on Porch and Friend has not moved since the stop
            // events. The player change has swapped the two tags, and walking and busy state are
            // released.
            RunSeconds(10);
            Assert.Equal(new Vector3(0f, 0f, 4f), hero.transform.position);
            Assert.Equal(stopped, friend.transform.position);
            Assert.True(seq.isStopped);
            Assert.Equal("Player", friend.tag);
            Assert.Equal("NPC", hero.tag);
            Assert.False(PosGuiLayers.NoWalking);
            Assert.False(PosGuiLayers.IsBusy);

            // Friend is now the player, so this click should move it toward the clicked ground
            // point, which lies nearer the origin. The hero stays on Porch.
            Host.Click(640f, 360f);
            RunSeconds(0.5);
            Assert.True(friend.transform.position.magnitude < stopped.magnitude);
            Assert.Equal(new Vector3(0f, 0f, 4f), hero.transform.position);
        }

        [Fact]
        public void PlacingEventsMoveTurnScaleAndMountObjects()
        {
            var seq = NewGame("Tidy");
            var hero = Walker("Hero", "NPC", 0f);
            var hand = Thing("Hand", 0.3f, 1f, parent: hero);
            var crate = Thing("Crate");
            var cup = Thing("Cup", 9f, 0f, 9f);
            Thing("Shelf", 5f, 1f, yaw: 90f);
            Thing("Floor", 5f, 0f, 4f);
            Thing("Spot", yaw: 90f);
            Thing("Table", 1f, 1f, 1f);
            Thing("Lamp", -5f);
            var mug = Thing("Mug", parent: hero);
            // The global EventArg1 names the marker for the Put event. It is changed to "Table"
            // before Put runs, and Put must read that newer value.
            PosScript.GlobalContext.Set("EventArg1", "Lamp");
            Add<TeleportEvent>(seq, "ToShelf", 0, 0.1, e => { e.objName = "Crate"; e.teleportMarkerName = "Shelf"; });
            Add<TransformEvent>(seq, "Slide", 0.5, 1, e => { e.objName = "Crate"; e.transformMarkerName = "Floor"; });
            Add<ScaleGameObjectEvent>(seq, "Grow", 0.5, 1, e => { e.gameObjectName = "Crate"; e.finalScale = new Vector3(3f, 3f, 3f); e.isInstant = false; });
            Add<MountEvent>(seq, "Hold", 0.5, 0.1, e => { e.mountObjName = "Cup"; e.parentObjName = "Hero"; e.mountPointName = "Hand"; });
            Add<TransformWithCurveEvent>(seq, "Back", 2, 2, e =>
            {
                e.objName = "Crate";
                e.transformMarkerName = "Spot";
                e.TrnXWeightCurve = e.TrnYWeightCurve = e.TrnZWeightCurve = e.RotYWeightCurve = Linear;
            });
            Add<RotateWithCurveEvent>(seq, "Spin", 2, 2, e => { e.objName = "Hero"; e.transformMarkerName = "Spot"; e.RotYWeightCurve = Linear; });
            Add<RotateEvent>(seq, "Face", 4.5, 4, e => { e.objName = "Hero"; e.targetName = "Lamp"; e.slowlyRotate = true; });
            Add<DisMountEvent>(seq, "Drop", 4.5, 0.1, e => { e.disMountObjName = "Cup"; e.dismountToMarker = true; e.dismountMarkerName = "Table"; });
            Add<DisMountEvent>(seq, "Put", 4.5, 0.1, e => { e.disMountObjName = "Mug"; e.dismountToMarker = true; e.dismountMarkerArgument = DisMountEvent.argsEnum.EventArg1; });

            seq.Play();
            // At 0.3 s the crate has been teleported onto Shelf, at (5, 1, 0) with yaw 90.
            RunSeconds(0.3);
            Assert.Equal(new Vector3(5f, 1f, 0f), crate.transform.position);
            Assert.Equal(90f, crate.transform.eulerAngles.y, 1);
            // At 1.0 s Slide (0.5 s to 1.5 s) is halfway from Shelf (5, 1, 0) to Floor (5, 0, 4),
            // which is (5, 0.5, 2). Grow is halfway from 1 to 3, which is 2. Hold has mounted the
            // cup at the hand.
            RunSeconds(0.7);
            Near(new Vector3(5f, 0.5f, 2f), crate.transform.position);
            Assert.InRange(crate.transform.localScale.x, 1.8f, 2.2f);
            Assert.Same(hand.transform, cup.transform.parent);
            Assert.Equal(hand.transform.position, cup.transform.position);
            // At 3.0 s the linear Back event is halfway from x = 5 to Spot at x = 0, so about 2.5.
            // Spin is halfway from yaw 0 to 90, so about 45.
            RunSeconds(2);
            Assert.InRange(crate.transform.position.x, 2.2f, 2.8f);
            Assert.InRange(hero.transform.eulerAngles.y, 40f, 50f);
            PosScript.GlobalContext.Set("EventArg1", "Table");
            // At 4.7 s the crate is at Spot. Drop placed the cup on Table at (1, 1, 1), and Put
            // used EventArg1 as it was when Put ran, so the mug went to Table and not Lamp.
            RunSeconds(1.7);
            Near(Vector3.zero, crate.transform.position);
            Assert.Equal(new Vector3(1f, 1f, 1f), cup.transform.position);
            Assert.Equal("Table", cup.transform.parent.name);
            Assert.Equal("Table", mug.transform.parent.name);
            // At 8.0 s Face (4.5 s to 8.5 s) is still running. The hero at the origin already
            // faces Lamp at x = -5, which is yaw 270.
            RunSeconds(3.3);
            Assert.True(seq.IsPlaying);
            Assert.Equal(270f, hero.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void CameraEventsCutSwitchAndMoveTheCameras()
        {
            var seq = NewGame("Shots");
            var main = Camera.main;
            // Main Camera has no light from Cam, so its light group is built here by hand. The cut
            // must turn this light off.
            var mainLight = Thing("MainLight", parent: Thing("Main Camera_LightGroup")).AddComponent<Light>();
            var close = Cam("CloseUp", false);
            var overhead = Cam("Overhead", true);
            var inset = Cam("Inset", false);
            var wide = Cam("Wide", false);
            var rig = Thing("Rig");
            var pan = Thing("RigCamera", parent: rig).AddComponent<PanCamera>();
            pan.gameObject.AddComponent<Camera>().enabled = false;
            var gateOffset = Thing("GateOffset", parent: Thing("GatePivot", parent: rig));
            Thing("Gate_4_3", parent: gateOffset);
            var inner = Thing("Gate_16_9", parent: gateOffset);
            var hero = Character("Hero", "NPC");
            pan.target = hero;
            Thing("Mark", 7f, 0f, 7f);
            // Timeline: the cut, Overhead off and Inset on all happen at 0 s. Zoom and Gate run
            // from 0 s to 2 s. At 2.5 s the Wide switch, the hero teleport and the scene fade out
            // start.
            Add<SwitchCameraEvent>(seq, "Cut", 0, 0.1, e => e.SetCamera = close);
            Add<DisableCameraEvent>(seq, "Off", 0, 0.1, e => e.disableCameraName = "Overhead");
            Add<ExtraCameraEvent>(seq, "Inset", 0, 1, e => { e.extraCameraName = "Inset"; e.disableAtEnd = true; });
            Add<FOVChangeEvent>(seq, "Zoom", 0, 2, e => { e.objName = "RigCamera"; e.startFOV = 60f; e.endFOV = 30f; e.FOVWeightCurve = Linear; });
            Add<MoveCameraGateEvent>(seq, "Gate", 0, 2, e => { e.panCameraName = "RigCamera"; e.goalPosition = new Vector3(2f, 0f, 0f); });
            Add<TeleportCameraSwitchMultiEvent>(seq, "Wide", 2.5, 0.5, e =>
            {
                e.CameraGroup.useCameraSwitch = true;
                e.CameraGroup.cam2Name = "Wide";
                e.CharacterGroup = new[] { new TeleportCameraSwitchEventCharacter { objName = "Hero", useTeleport = true, teleportMarkerName = "Mark" } };
            });
            Add<FadeSceneEvent>(seq, "Dark", 2.5, 0.5, e => e.fadeSceneOut = true);

            seq.Play();
            // At 0.5 s the cut has made CloseUp the main camera. The old main camera and its light
            // are off, and CloseUp's light is on.
            RunSeconds(0.5);
            Assert.Same(close, Camera.main);
            Assert.False(main.enabled);
            Assert.False(mainLight.enabled);
            Assert.True(GameObject.Find("CloseUpLight").light.enabled);
            Assert.False(overhead.enabled);
            Assert.True(inset.enabled);
            // At 1.1 s Inset has been turned off by disableAtEnd. The linear zoom is at about 60 -
            // 30 × 0.55 ≈ 43.5. The inner gate is about 1.1 along its way to x = 2.
            RunSeconds(0.6);
            Assert.False(inset.enabled);
            Assert.InRange(pan.fov, 40f, 50f);
            Assert.InRange(inner.transform.localPosition.x, 0.5f, 1.5f);
            // At 2.6 s Wide is the main camera, and the camera it replaced is saved as
            // PreviousCamera. The hero is on Mark, and the zoom has ended near 30.
            RunSeconds(1.5);
            Assert.Same(wide, Camera.main);
            Assert.Equal("CloseUp", PosScript.GlobalContext.Get<string>("PreviousCamera"));
            Assert.Equal(new Vector3(7f, 0f, 7f), hero.transform.position);
            Assert.InRange(pan.fov, 30f, 32f);
            // By 8.1 s the scene fade out started at 2.5 s has completed.
            RunSeconds(5.5);
            Assert.True(((PosUiScreenFader)LogicManager.InterfaceManager.ScreenFader).IsFadedOut());
        }

        [Fact]
        public void LookEventsChangeMaterialsParticlesVisibilityLayersAndTexts()
        {
            var seq = NewGame("Looks");
            var screen = Thing("Screen").AddComponent<MeshRenderer>();
            screen.materials = new[] { Paint("Slide1"), Paint("Slide2") };
            var lamp = Thing("Lamp").AddComponent<MeshRenderer>();
            lamp.material = Paint("Glass");
            var wall = Thing("Wall").AddComponent<MeshRenderer>();
            wall.material = Paint("Plaster");
            var smoke = Thing("Smoke").AddComponent<ParticleSystem>();
            var ghost = Thing("Ghost").AddComponent<MeshRenderer>();
            var veil = Thing("Veil", parent: ghost.gameObject);
            var flag = Thing("Flag").AddComponent<InteractiveCloth>();
            var sign = Thing("Sign").AddComponent<GUIText>();
            // The fade runs over the first material only, for the 1 s given by durationStartTex.
            // At 0.5 s its alpha is about halfway, the second material keeps alpha 1, and by 1.5 s
            // the first is fully clear.
            Add<FadeEvent>(seq, "Fade", 0, 1.2, e => { e.objName = "Screen"; e.fadeOut = true; e.durationStartTex = 1f; });
            Add<EmissiveColorChangeEvent>(seq, "Glow", 0, 0.1, e => { e.targetName = "Lamp"; e.gradualShift = false; e.endColor = Color.red; });
            Add<MaterialChangeEvent>(seq, "Repaint", 0, 0.1, e =>
            {
                e.targetName = "Wall";
                e.MaterialGroup = new[] { new MaterialChangeEventMaterial { useMaterialChange = true, newMaterial = Paint("Brick") } };
            });
            Add<MaterialColorChangeEvent>(seq, "Tint", 0, 0.1, e => { e.targetName = "Lamp"; e.gradualShift = false; e.endColor = Color.blue; });
            Add<ParticleEffectColorChangeEvent>(seq, "Soot", 0, 0.1, e => { e.objName = "Smoke"; e.newColor = Color.black; });
            // Both flags are set, so the particle system starts with the event and stops by its
            // end at 1 s.
            Add<ParticleEvent>(seq, "Puff", 0, 1, e => { e.objName = "Smoke"; e.emitterStart = true; e.emitterStop = true; });
            Add<HideShowEvent>(seq, "Hide", 0, 0.1, e => { e.objName = "Ghost"; e.hideObject = true; });
            // changeChildren makes the new layer reach Veil, the child of Ghost, as well.
            Add<LayerChangeEvent>(seq, "Layer", 0, 0.1, e => { e.objName = "Ghost"; e.newLayer = 8; e.changeChildren = true; });
            Add<InteractiveClothEvent>(seq, "Still", 0, 0.1, e => { e.objName = "Flag"; e.disableInteraction = true; });
            Add<TextChangeEvent>(seq, "Text", 0, 0.1, e => { e.objName = "Sign"; e.newText = "Closed"; });

            seq.Play();
            RunSeconds(0.5);
            Assert.True(smoke.isPlaying);
            Assert.Equal(Color.black, smoke.startColor);
            Assert.Equal(Color.red, lamp.material.GetColor("_Emission"));
            Assert.Equal(Color.blue, lamp.material.color);
            // The wall ends up with a copy of Brick, which Unity names with " (Instance)" added.
            Assert.Equal("Brick (Instance)", wall.sharedMaterial.name);
            Assert.False(ghost.enabled);
            Assert.Equal(8, ghost.gameObject.layer);
            Assert.Equal(8, veil.layer);
            Assert.False(flag.enabled);
            Assert.Equal("Closed", sign.text);
            Assert.InRange(screen.materials[0].color.a, 0.3f, 0.7f);
            RunSeconds(1);
            Assert.False(smoke.isPlaying);
            Assert.Equal(0f, screen.materials[0].color.a);
            Assert.Equal(1f, screen.materials[1].color.a);
        }

        [Fact]
        public void SceneEventsSpawnDestroyAndLoadObjectsAndPlayAVideoThatCanBeSkipped()
        {
            var seq = NewGame("Evening");
            Thing("Vase");
            var gate = Thing("Gate").AddComponent<BoxCollider>();
            Thing("Doorway", 1f, 0f, 2f);
            // The object named Visitor_SceneAnimationPreloader holds the clip that the loaded
            // Visitor is expected to carry afterwards.
            var preloader = Thing("Visitor_SceneAnimationPreloader");
            preloader.AddComponent<Animation>().AddClip(new AnimationClip("Visitor_Wave", 1f), "Visitor_Wave");
            preloader.AddComponent<SceneAnimationList>();
            var tv = Thing("Tv");
            var movie = tv.AddComponent<MobileMovieTexture>();
            tv.AddComponent<AudioSource>();
            Add<InstantiateEvent>(seq, "Zoom", 0, 2, e => e.nameOfObject = "Letter");
            Add<DestroyObjectEvent>(seq, "Break", 0, 0.1, e => e.objName = "Vase");
            Add<DynamicLoadEvent>(seq, "Arrive", 0, 0.1, e => { e.nameOfObject = "Visitor"; e.startingPositionMarkerName = "Doorway"; });
            Add<ColliderEvent>(seq, "Block", 0, 0.1, e => e.colliderObjectName = "Gate");
            Add<PlayVideoEvent>(seq, "Video", 0.5, 5, e =>
            {
                e.objName = "Tv";
                e.movie = new MovieTexture();
                e.movieName = "Intro";
                e.movieAudio = new AudioClip("Intro", 10f);
            });

            seq.Play();
            // At 1 s the object events have run: Letter exists, Vase is gone, Visitor stands on
            // Doorway under Characters, and the gate collider is off. The video has started,
            // playing a path built from movieName plus ".ogv".
            RunSeconds(1);
            Assert.NotNull(GameObject.Find("Letter"));
            Assert.Null(GameObject.Find("Vase"));
            var visitor = GameObject.Find("Visitor");
            Assert.Equal(new Vector3(1f, 0f, 2f), visitor.transform.position);
            Assert.Equal("Characters", visitor.transform.parent.name);
            Assert.NotNull(visitor.animation.GetClip("Visitor_Wave"));
            Assert.False(gate.enabled);
            Assert.True(movie.IsPlaying);
            Assert.Equal("Intro.ogv", movie.Path);
            Assert.True(tv.audio.isPlaying);
            // Pausing and playing again must not rerun events that already ran. Exactly one Letter
            // remains.
            seq.Pause();
            seq.Play();
            RunSeconds(0.1);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GameObject>(), o => o.name == "Letter");

            // A click during the video opens a skip prompt and freezes time. "No" restores
            // timeScale and keeps the sequence playing. "Yes" stops both the sequence and the
            // video.
            Host.Click(640f, 600f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("Skip this cutscene?", Labels());
            ClickLabel("No");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(seq.IsPlaying);
            Host.Click(640f, 600f);
            ClickLabel("Yes");
            Assert.True(seq.isStopped);
            Assert.False(movie.IsPlaying);
            Assert.False(PlayVideoEvent.IsPlayingVideo());
            Assert.Equal(1f, Time.timeScale);

            var ending = Sequence.AddSequence("Ending", 1, TimeSpan.Zero);
            Add<LoadLevelEvent>(ending, "Leave", 0, 0.1, e => e.levelName = "Harbor");
            Add<QuitGameEvent>(ending, "Quit", 0.5, 0.1, e => { });
            // LoadLevel runs at 0 s and Quit at 0.5 s. The name of the level left behind, "Start",
            // is kept as PreviousScene.
            ending.Play();
            RunSeconds(2);
            Assert.Equal("Harbor", Application.loadedLevelName);
            Assert.False(PosGuiLayers.IsBusy);
            Assert.Equal("Start", PosScript.GlobalContext.Get<string>("PreviousScene"));
            Assert.True(Application.hasQuit);
        }

        [Fact]
        public void HintPageEventsAddRevealAndRemovePages()
        {
            var seq = NewGame("Hints");
            // The hint book is cleared first, so the page counts below count only this sequence's
            // pages.
            PosScript.ClearHintBook();
            Add<HintPageAddEvent>(seq, "Clue", 0, 0.1, e => { e.Uuid = "clue"; e.TotalAnswers = 2; });
            Add<HintPageAddEvent>(seq, "Old", 0, 0.1, e => e.Uuid = "old");
            Add<HintPageRevealAnswerEvent>(seq, "Reveal", 0.5, 1, e => e.Uuid = "clue");
            Add<HintPageRemoveEvent>(seq, "Drop", 0.5, 0.1, e => e.Uuid = "old");

            seq.Play();
            // At 0.3 s both pages are added, and clue has no revealed answers yet.
            RunSeconds(0.3);
            Assert.Equal(2, PosScript.GetHintBooks().Count);
            Assert.Equal(0, PosScript.GetHintBooks()[0].GetTotalRevealedAnswers());
            // At 0.8 s Drop has removed "old" and Reveal has shown one of clue's two answers.
            RunSeconds(0.5);
            var page = Assert.Single(PosScript.GetHintBooks());
            Assert.Equal("clue", page.uuid);
            Assert.Equal(1, page.GetTotalRevealedAnswers());
            // Resuming after a pause must not run Reveal again, so the count stays at 1.
            seq.Pause();
            seq.Play();
            RunSeconds(0.1);
            Assert.Equal(1, page.GetTotalRevealedAnswers());
        }

        [Fact]
        public void TheSequenceHandlerMakesASequenceWithTracksADialogLineAndACameraCut()
        {
            NewGame("Other");
            var close = Cam("CloseUp", false);
            Character("Hero", "NPC").AddComponent<AudioSource>();
            var id = Guid.NewGuid();

            // Built through the handler interface rather than with Add. The two tracks asked for
            // are the count the fact checks.
            ISequence seq = SequenceHandler.Instance.AddSequence(id, "Talk", 2, TimeSpan.FromSeconds(2));
            // Timeline: the cut is on track 1 at 0 s for 0.5 s, and the Hero line is on track 0
            // from 0.2 s for 1 s. At 0.5 s both have started.
            seq.AddSwitchToCameraEvent(1, close, "Cut", TimeSpan.Zero, TimeSpan.FromSeconds(0.5));
            seq.AddDialogEvent(0, Guid.NewGuid(), "Hero_Hello", "Hello", "Line", TimeSpan.FromSeconds(0.2), TimeSpan.FromSeconds(1), "Hero");
            Assert.Equal(id, seq.SequenceIdentifier);
            Assert.Equal(2, ((Sequence)seq).tracks.Count);

            seq.Play(null);
            RunSeconds(0.5);
            Assert.Same(close, Camera.main);
            Assert.True(GameObject.Find("Hero").audio.isPlaying);
            Assert.Contains("Hero: Hero_Hello Is Missing", Labels());
        }
    }
}

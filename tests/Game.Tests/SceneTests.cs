/*
 * Each test builds a small scene from fresh game objects, adds the component under test, and
 * drives the engine through Host frames or key presses. It then checks transforms, animation
 * states, materials, drawn controls or written files. Make, Add and Animated build single objects,
 * and Head, MainCamera, CurveMaster, Track, Street and Car assemble the larger setups that several
 * tests share. The timings treat frames as thirtieths of a second, so 30 frames are one second of
 * game time. Tests that change process-wide state (the gameplay language, the save type or an
 * environment variable) restore it in a finally block.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Phoenix;
using Phoenix.Ui;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The scene components and outside services, each run by the engine on objects made for it.</summary>
    public class SceneTests : GameTest
    {
        /// <summary>
        /// Creates a named object at a world-space position. The parent is set before the position,
        /// so the given vector is the world position whatever the parent's transform is. A null
        /// parent leaves the object at the root.
        /// </summary>
        static GameObject Make(string name, Vector3 position, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// Shorthand for Make followed by AddComponent. It returns the component rather than its
        /// object, and callers reach the object through gameObject.
        /// </summary>
        static T Add<T>(string name, Vector3 position, Transform parent = null) where T : Component
        {
            return Make(name, position, parent).AddComponent<T>();
        }

        /// <summary>
        /// Adds an Animation that holds one empty clip per name, each registered under that same
        /// name so that animation[name] finds its state. The clips carry no curves, so the tests
        /// look at the states' enabled, weight, layer and time rather than at any pose.
        /// </summary>
        static Animation Animated(GameObject go, params string[] clips)
        {
            var animation = go.AddComponent<Animation>();
            foreach (var clip in clips)
                animation.AddClip(new AnimationClip { name = clip }, clip);
            return animation;
        }

        [Fact]
        public void CharacterPropertiesTurnsTheEyesToItsCubeBlinksAndPlaysItsMotionGroup()
        {
            var hero = Make("Hero", Vector3.zero);
            var right = Make("player:RightEyeAuto", new Vector3(0.1f, 1.6f, 0f), hero.transform);
            var left = Make("player:LeftEyeAuto", new Vector3(-0.1f, 1.6f, 0f), hero.transform);
            var animation = Animated(hero, "Facial_EyesClosed", "MotionGroup1", "MotionGroup2");
            var properties = hero.AddComponent<CharacterProperties>();
            // MotionGroup1 is present as well, so the check below tests which group is chosen
            // rather than finding the only clip.
            properties.currentLocomotionGroup = "MotionGroup2";
            properties.followCube = true;
            // The look-at cube exists only after this first frame, and it is named after the
            // object. It is then moved to (5, 1.6, 0), level with the eyes and straight along +x
            // from each of them.
            Host.RunFrame();
            GameObject.Find("HeroLookAtCube").transform.position = new Vector3(5f, 1.6f, 0f);
            // 32 frames, just over a second, give the eyes time to turn. Each eye sits at height
            // 1.6 and z 0, like the cube, so the exact direction from either eye to the cube is
            // +x.
            Host.RunFrames(32);
            Assert.True(Vector3.Angle(right.transform.forward, Vector3.right) < 1f && Vector3.Angle(left.transform.forward, Vector3.right) < 1f);
            Assert.True(animation.IsPlaying("MotionGroup2"));
            // The blink plays on layer 50 and blends additively over the motion group. It is
            // checked at near full weight here, and 12 frames later its weight is back to zero.
            var blink = animation["Facial_EyesClosed"];
            Assert.True(blink.enabled && blink.weight > 0.9f && blink.layer == 50 && blink.blendMode == AnimationBlendMode.Additive);
            Host.RunFrames(12);
            Assert.Equal(0f, blink.weight);

            // With following off, the right eye is given a fixed local rotation of 270 degrees
            // about z instead of tracking the cube.
            properties.followCube = false;
            Host.RunFrame();
            Assert.Equal(new Vector3(0f, 0f, 270f), right.transform.localEulerAngles);
        }

        [Fact]
        public void FacialBackerLoopsTheBaselineUnderTheOtherClips()
        {
            var face = Make("Face", Vector3.zero);
            // Animated returns the Animation, and the indexer picks out the state of its single
            // clip.
            var baseline = Animated(face, "FacialBaseline")["FacialBaseline"];
            face.AddComponent<FacialBacker>();
            // 45 frames are a second and a half, so a baseline time past 1 s shows the clip has
            // played from the start. Layer -1 with full weight keeps it beneath any clip on a
            // higher layer.
            Host.RunFrames(45);
            Assert.True(baseline.enabled && baseline.layer == -1 && baseline.weight == 1f && baseline.time > 1f);
        }

        /// <summary>A body with a neck and a head looking along +z; the controller bends the neck and head.</summary>
        static HeadLookControllerAdvanced Head(GameObject body, out Transform head)
        {
            // The neck is a child of the body and the head a child of the neck, so turning the
            // neck carries the head with it. The one bending segment spans from the neck to the
            // head.
            var neck = Make("Neck", new Vector3(0f, 1.5f, 0f), body.transform).transform;
            head = Make("Head", new Vector3(0f, 1.7f, 0f), neck).transform;
            var controller = body.AddComponent<HeadLookControllerAdvanced>();
            controller.segments = new[] { new BendingSegment { firstTransform = neck, lastTransform = head } };
            controller.overrideAnimation = true;
            controller.useTargetObject = true;
            return controller;
        }

        [Fact]
        public void HeadLookControllerBendsTheChainTowardItsTarget()
        {
            Transform head;
            // The target is at head height, 1.7, and 5 units along +x, which is 90 degrees off the
            // head's +z forward.
            Head(Make("Body", Vector3.zero), out head).targetObject = Make("Target", new Vector3(5f, 1.7f, 0f));
            Host.RunFrames(90);
            // 90 degrees off: the segment turns the larger of 0.6 x 90 and 90 - 30 degrees.
            Assert.Equal(60f, Vector3.Angle(head.forward, Vector3.forward), 0);
            Assert.True(head.forward.x > 0f);
        }

        [Fact]
        public void HeadLookNoticeTargetLooksAtTheNearestObjectOfInterestForItsAttentionSpan()
        {
            Transform head;
            var body = Make("Body", Vector3.zero);
            var controller = Head(body, out head);
            // When no object of interest is in reach, the controller falls back on this object,
            // straight ahead at head height.
            controller.defaultTargetObject = Make("Ahead", new Vector3(0f, 1.7f, 5f));
            // Measured from the body at the origin, Near is 1 unit away and Far is 2. Both lie
            // inside the range of 3 set below, so the nearer one wins on the first frame.
            var near = Add<HeadLookObjectOfInterest>("Near", new Vector3(1f, 0f, 0f)).gameObject;
            var far = Add<HeadLookObjectOfInterest>("Far", new Vector3(0f, 0f, 2f)).gameObject;
            body.AddComponent<HeadLookNoticeTarget>().rangeOfInterest = 3f;
            Host.RunFrame();
            Assert.Same(near, controller.targetObject);
            // Moved to 2.5, Near is still in range but now farther away than Far's 2, so the next
            // frame switches the target to Far.
            near.transform.position = new Vector3(2.5f, 0f, 0f);
            Host.RunFrame();
            Assert.Same(far, controller.targetObject);
            // Both objects stay in range, yet after 31 more frames (about a second) the controller
            // is back on its default target. So the look ends on time, not on distance.
            Host.RunFrames(31);
            Assert.Same(controller.defaultTargetObject, controller.targetObject);
        }

        [Fact]
        public void HeadLookTargetOffsetMovesTheLookTargetInTheAlternateObjectsSpace()
        {
            Transform head;
            var controller = Head(Make("Body", Vector3.zero), out head);
            var turned = Make("Turned", new Vector3(0f, 1f, 4f));
            // A 90-degree turn about y maps this object's local +z onto world +x.
            turned.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            Make("Doorway", new Vector3(0f, 1f, 4f), turned.transform);
            // Door itself sits at (3, 0, 0). The offset is measured instead from its alternate
            // object, Doorway, a child of Turned at (0, 1, 4).
            var offset = Add<HeadLookTargetOffset>("Door", new Vector3(3f, 0f, 0f));
            offset.altertnateTargetObjectName = "Doorway";
            // A local offset of (0, 0, 2) in Doorway's space, which has Turned's rotation, is (2,
            // 0, 0) in the world. The look target therefore lands at (0, 1, 4) + (2, 0, 0) = (2,
            // 1, 4).
            offset.targetOffsetVector = new HeadLookTargetOffsetVector { localPosition = true, targetOffset = new Vector3(0f, 0f, 2f) };
            controller.targetObject = offset.gameObject;
            Host.RunFrame();
            Assert.True(Vector3.Distance(new Vector3(2f, 1f, 4f), controller.target) < 1e-4f, controller.target.ToString());
        }

        [Fact]
        public void HeadLookEyeAnimationControllerWeightsTheEyeTurnsByTheControllersAngles()
        {
            var face = Make("Anna", Vector3.zero);
            // Each clip name puts the object's name, Anna, and one direction between a fixed
            // prefix and suffix. The controller has to find its four clips under these names.
            var clips = new[] { "Left", "Right", "Up", "Down" }.Select(n => "Script_TalkHead_Anna_EyeTurn" + n + "Layer4").ToArray();
            var animation = Animated(face, clips);
            var controller = face.AddComponent<HeadLookEyeAnimationController>();
            controller.eyeControllerObj = Make("EyeControl", Vector3.zero, face.transform);
            // The eye control object turns -12 degrees about x and 17 about y. The two axis
            // settings below read y as left-right and x as up-down.
            controller.eyeControllerObj.transform.localEulerAngles = new Vector3(-12f, 17f, 0f);
            controller.LeftRightAxis = new HeadLookEyeAnimationControllerAxis { y = true };
            controller.UpDownAxis = new HeadLookEyeAnimationControllerAxis { x = true };
            Host.RunFrames(2);
            // The 17-degree yaw drives Left to full weight, and the -12-degree pitch gives Down
            // half weight. Right and Up, the opposite sides of the same axes, stay at zero, and
            // the eye clips play on layer 60.
            Assert.Equal(new[] { 1f, 0f, 0f, 0.5f }, clips.Select(c => animation[c].weight));
            Assert.Equal(60, animation[clips[3]].layer);
        }

        [Fact]
        public void FollowBehaviorWalksAfterItsTargetAndStopsNearIt()
        {
            var follower = Make("Dog", Vector3.zero);
            // The move component goes on first, so it is already present when FollowBehavior is
            // added.
            follower.AddComponent<XaitMoveComponent>();
            var owner = Make("Owner", new Vector3(4f, 0f, 0f)).transform;
            follower.AddComponent<FollowBehavior>().targetObject = owner;
            // The owner is 4 units along +x. After 90 frames, three seconds, the follower must
            // have closed to between 0.1 and 2 units without reaching the owner, and must face +x
            // toward it.
            Host.RunFrames(90);
            Assert.InRange(Vector3.Distance(follower.transform.position, owner.position), 0.1f, 2f);
            Assert.True(Vector3.Angle(follower.transform.forward, Vector3.right) < 1f);
        }

        [Fact]
        public void TurnAroundPivotCirclesItsPivot()
        {
            // The walker starts 2 units out along +x from the pivot at the origin, with a
            // LegAnimator alongside the turn component.
            var walker = Make("Walker", new Vector3(2f, 0f, 0f));
            walker.AddComponent<LegAnimator>();
            var turn = walker.AddComponent<TurnAroundPivot>();
            turn.targetObject = Make("Pivot", Vector3.zero);
            turn.turnActive = true;
            turn.speed = 1.5f;
            // One second at 30 degrees a second sweeps 30 degrees. Quaternion.Euler(0, 30, 0)
            // applied to (2, 0, 0) gives (2 cos 30°, 0, -2 sin 30°) = (1.732, 0, -1), the point
            // checked.
            Host.RunFrames(30);
            // 30 degrees a second about the vertical through the pivot.
            Assert.True(Vector3.Distance(new Vector3(2f * Mathf.Cos(Mathf.PI / 6f), 0f, -1f), walker.transform.position) < 1e-3f, walker.transform.position.ToString());
        }

        [Fact]
        public void GhostOriginalFollowsItsCharacterAndSynchsItsAnimation()
        {
            var hero = Make("Hero", new Vector3(1f, 0f, 1f));
            // Walk is started on the character only.
            var animation = Animated(hero, "Walk");
            animation.Play("Walk");
            var ghost = Add<GhostOriginal>("Ghost", Vector3.zero);
            ghost.character = hero;
            ghost.offset = new Vector3(0f, 0f, 5f);
            // The ghost's own Animation gets no clips here, so the Walk state checked below must
            // have come from the ghost's synching.
            var ghostAnimation = ghost.gameObject.AddComponent<Animation>();
            Host.RunFrames(10);
            // A direct Synch just before the checks makes the ghost's clip time equal the
            // character's at this very frame.
            ghost.Synch();
            // The ghost stands at the character's position plus its offset: (1, 0, 1) + (0, 0, 5)
            // = (1, 0, 6).
            Assert.Equal(new Vector3(1f, 0f, 6f), ghost.transform.position);
            Assert.True(ghostAnimation["Walk"].enabled);
            Assert.Equal(animation["Walk"].time, ghostAnimation["Walk"].time);
        }

        [Fact]
        public void AngleClamperConstraintFollowAndFoldWatcherWorkOnTheLatePose()
        {
            var clamper = Add<AngleClamper>("Arm", Vector3.zero);
            // A y angle of 100 lies outside the clamp range of -30 to 30, so one frame must pull
            // it down to the upper bound, 30.
            clamper.transform.localEulerAngles = new Vector3(0f, 100f, 0f);
            clamper.clampRotation = true;
            clamper.minRotation = new Vector3(0f, -30f, 0f);
            clamper.maxRotation = new Vector3(0f, 30f, 0f);
            var leader = Make("Leader", new Vector3(3f, 4f, 5f));
            leader.transform.localEulerAngles = new Vector3(0f, 40f, 0f);
            // The follower starts at (1, 1, 1). With only followX and followRotY set, it takes the
            // leader's x of 3 and y angle of 40 and keeps its own y and z, giving (3, 1, 1).
            var constraint = Add<ConstraintFollow>("Follower", new Vector3(1f, 1f, 1f));
            constraint.obj1 = leader;
            constraint.followX = constraint.followRotY = true;
            var cloth = Add<MeshRenderer>("Cloth", Vector3.zero);
            cloth.material = new Material(Shader.Find("Diffuse"));
            var fold = cloth.gameObject.AddComponent<FoldWatcher>();
            fold.objMat = cloth.gameObject;
            // The fold value is the leader's 40-degree turn over the part's maxRot: 40 / 80 = 0.5.
            // It is written to the cloth material's _Fold property.
            fold.bodyParts = new[] { new FoldWatcherBodyPart { obj = leader, maxRot = 80f, blenderName = "_Fold", sourceType = new FoldWatcherSourceType() } };
            // All three components are checked after this single frame.
            Host.RunFrame();
            Assert.Equal(30f, clamper.transform.localEulerAngles.y, 3);
            Assert.Equal(new Vector3(3f, 1f, 1f), constraint.transform.position);
            Assert.Equal(40f, constraint.transform.localEulerAngles.y, 3);
            Assert.Equal(0.5f, cloth.material.GetFloat("_Fold"), 4);
        }

        /// <summary>A main camera (in a rig), looking along +z from the origin.</summary>
        static Camera MainCamera(Transform rig = null)
        {
            var camera = Add<Camera>("Camera", Vector3.zero, rig);
            // The MainCamera tag is what Camera.main looks up, so any component that goes through
            // Camera.main finds this camera.
            camera.gameObject.tag = "MainCamera";
            return camera;
        }

        [Fact]
        public void PanCameraFollowsThePlayerWithinItsLimitsAndZooms()
        {
            var rig = Make("CameraRig", Vector3.zero).transform;
            var camera = MainCamera(rig);
            var pan = camera.gameObject.AddComponent<PanCamera>();
            // The gates: the narrower (4:3) sets the field of view, the inner one's height shifts the picture.
            var gates = Make("GateOffset", Vector3.zero, Make("GatePivot", Vector3.zero, rig).transform).transform;
            // The inner gate is raised to the pan's gateMaxHeight, its fullest height. The outer
            // 4:3 gate stays at the origin of the same parent.
            Make("Inner_16_9", new Vector3(0f, pan.gateMaxHeight, 0f), gates);
            Make("Outer_4_3", Vector3.zero, gates);
            // The player is tagged Player so the camera can find it. Standing half a unit off
            // centre, it leaves the pan offset at 0.
            var player = Make("Hero", new Vector3(-0.5f, 0f, 0f));
            player.tag = "Player";
            Host.RunFrame();
            // fovRatio narrows the 60-degree base on a screen wider than 4:3. On 1920 × 1080, 1080
            // × 4 / 1920 / 3 = 0.75, which gives a field of view of 45 degrees.
            float fovRatio = Screen.height * 4f / Screen.width / 3f;
            Assert.Equal(60f * fovRatio, camera.fieldOfView, 3);
            Assert.Equal(0f, pan.currentXOffset);

            // A player far out at x = 100 pushes the pan to its xMaxOffset limit within 10 frames.
            player.transform.position = new Vector3(100f, 0f, 0f);
            Host.RunFrames(10);
            Assert.Equal(pan.xMaxOffset, pan.currentXOffset);
            // On that 16:9 screen, the vertical lift checked below is 1 / 0.75 - 1 = 0.333.
            var m = camera.projectionMatrix;
            // The x offset shows up as a lens shift in the projection matrix: m02 equals minus the
            // offset times m00, divided by the near plane distance.
            Assert.Equal(-pan.xMaxOffset * m.m00 / camera.nearClipPlane, m.m02, 4);
            // The inner gate at its full height lifts the picture by all the height the gate added.
            Assert.Equal(1f / fovRatio - 1f, m.m12, 4);

            // Manual control and zoom are switched on together and applied by the next frame. With
            // this 10 to 40 zoom range, the gated field of view is halved.
            pan.setManualControl(true);
            pan.zoom = true;
            pan.minZoom = 10f;
            pan.maxZoom = 40f;
            Host.RunFrame();
            Assert.Equal(60f * fovRatio / 2f, camera.fieldOfView, 3);
        }

        [Fact]
        public void FOVAnimatorDrivesThePanCameraFromItsControlObject()
        {
            var rig = Make("CameraRig", Vector3.zero).transform;
            var camera = MainCamera(rig);
            var pan = camera.gameObject.AddComponent<PanCamera>();
            // Here manual control is set through the field, before any frame, rather than through
            // setManualControl as in the test above.
            pan.manualControl = true;
            var animator = camera.gameObject.AddComponent<FOVAnimator>();
            // The control object is a child of the rig at height 0.35 with an x scale of 0.5. From
            // it, the animator gives the pan a fov of 32.27 and offsets of -0.105 and 0.21, and
            // the camera shows the same field of view.
            animator.obj = Make("FOVControl", new Vector3(0f, 0.35f, 0f), rig);
            animator.obj.transform.localScale = new Vector3(0.5f, 1f, 1f);
            Host.RunFrames(2);
            Assert.Equal(32.27f, pan.fov, 2);
            Assert.Equal(32.27f, camera.fieldOfView, 2);
            Assert.Equal(-0.105f, pan.currentXOffset, 4);
            Assert.Equal(0.21f, pan.currentYOffset, 4);
        }

        [Fact]
        public void ToonOutlinerThinsOutlinesWithDistanceScaledByTheCamerasMultiplier()
        {
            // The main camera sits at the origin looking along +z and carries an outline
            // multiplier of 2, which scales every outline width.
            MainCamera().gameObject.AddComponent<PosMoeCameraProperties>().OutlineMultiplier = 2f;
            var statue = Add<PosMoeToonOutliner>("Statue", Vector3.zero).transform;
            // Both renderers are children of the outlined statue, placed 12.8 and 40 units in
            // front of the camera.
            var near = Add<MeshRenderer>("Near", new Vector3(0f, 0f, 12.8f), statue);
            var far = Add<MeshRenderer>("Far", new Vector3(0f, 0f, 40f), statue);
            foreach (var renderer in new[] { near, far })
            {
                // Each renderer gets its own Toon/Outline material starting at width 1, which the
                // outliner then overwrites.
                renderer.material = new Material(Shader.Find("Toon/Outline"));
                renderer.material.SetFloat("_Outline", 1f);
            }
            // 12.8 minus the camera's default near plane of 0.3 is 12.5, half of 25. The width is
            // 2 × (0.0001 + 0.0625 × 0.0019) = 2 × 0.00021875 = 0.0004375.
            Host.RunFrame();
            // Half of the 25 units from the near plane: 0.5^4 of the range above the minimum, doubled.
            Assert.Equal(2f * (0.0001f + 0.0625f * 0.0019f), near.material.GetFloat("_Outline"), 6);
            // Far lies beyond the 25-unit span, so it keeps only the minimum of 0.0001, doubled to
            // 0.0002.
            Assert.Equal(0.0002f, far.material.GetFloat("_Outline"), 6);
        }

        [Fact]
        public void TheScreenWipesRunOnTheirKeys()
        {
            var street = MainCamera();
            // The roof camera starts disabled. The cross-fade switches from camera1, the street,
            // to camera2, the roof.
            var roof = Add<Camera>("Roof", Vector3.zero);
            roof.enabled = false;
            var crossFade = Add<ScreenWipeCrossFadePro>("Wipes", Vector3.zero);
            crossFade.camera1 = street;
            crossFade.camera2 = roof;
            crossFade.fadeTime = 1f;
            // ScreenWipe sits on the same object as both wipe components.
            crossFade.gameObject.AddComponent<ScreenWipe>();
            crossFade.gameObject.AddComponent<ScreenWipeTeleportFade>().fadeTime = 1f;
            // P runs the camera cross-fade and J runs the teleport fade. Each is checked once part
            // way, by the alpha of its drawn overlay, and again after its one-second fadeTime of
            // 30 frames.
            Host.PressKey(KeyCode.P);
            Assert.True(street.enabled && roof.enabled);
            Assert.InRange(Drawn("Camera").Color.a, 0.5f, 0.99f);
            Host.RunFrames(30);
            Assert.False(street.enabled);
            Assert.Null(Drawn("Camera"));

            Host.PressKey(KeyCode.J);
            Assert.InRange(Drawn("Screen").Color.a, 0.5f, 0.99f);
            Host.RunFrames(30);
            Assert.Null(Drawn("Screen"));
        }

        [Fact]
        public void SetRenderQueueSetsTheQueuesOfTheSharedMaterials()
        {
            var background = Add<MeshRenderer>("Backdrop", Vector3.zero);
            background.sharedMaterial = new Material(Shader.Find("Diffuse"));
            // This puts the backdrop's material in queue 1, which renders before any higher queue.
            background.gameObject.AddComponent<SetRenderQueueBG>();
            var materials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
            var hero = Add<MeshRenderer>("Hero", Vector3.zero);
            hero.sharedMaterials = materials;
            // Queues are matched to sharedMaterials by index: 3000 goes to the first material and
            // 3100 to the second.
            hero.gameObject.AddComponent<SetRenderQueueCharacter>().queues = new[] { 3000, 3100 };
            Host.RunFrame();
            // The check reads the Material objects the test created. The queues must therefore be
            // set on the shared materials themselves, because per-renderer copies made through the
            // materials property would leave these unchanged.
            Assert.Equal(new[] { 1, 3000, 3100 }, new[] { background.sharedMaterial.renderQueue, materials[0].renderQueue, materials[1].renderQueue });
        }

        [Fact]
        public void HiResScreenShotsWritesAPngOnK()
        {
            Add<HiResScreenShots>("Shots", Vector3.zero);
            // K must write exactly one screen_*.png into the data path, and that file must decode
            // as an image as wide as the screen.
            Host.PressKey(KeyCode.K);
            var picture = new Texture2D(2, 2);
            Assert.True(picture.LoadImage(File.ReadAllBytes(Assert.Single(Directory.GetFiles(DataPath, "screen_*.png")))));
            Assert.Equal(Screen.width, picture.width);
        }

        [Fact]
        public void WaterTileHandsTheRenderingCameraToTheReflectionAndTheWaterBase()
        {
            var camera = MainCamera();
            // The camera sits 5 units above the water plane at y = 0 and looks down toward the
            // tile.
            camera.transform.position = new Vector3(0f, 5f, 0f);
            camera.transform.LookAt(new Vector3(0f, 0f, 10f));
            var water = Add<PlanarReflection>("Water", Vector3.zero).gameObject;
            water.AddComponent<WaterBase>();
            // The tile is a child of the water object, which carries both the planar reflection
            // and the water base.
            Add<MeshRenderer>("Tile", new Vector3(0f, 0f, 10f), water.transform).gameObject.AddComponent<WaterTile>();
            Host.RunFrame();
            // The reflection camera is a child named after the rendering camera, mirrored through
            // the water plane from (0, 5, 0) to (0, -5, 0). The rendering camera is also switched
            // to produce a depth texture.
            Assert.True(Vector3.Distance(new Vector3(0f, -5f, 0f), water.transform.Find("Reflection of Camera").position) < 1e-4f);
            Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
        }

        [Fact]
        public void GUITextAndTextureSettersFollowALanguageChange()
        {
            var title = Add<GUIText>("New_Game", Vector3.zero);
            // Only the prefix is set here. The English text found for this object, named New_Game,
            // is New Game.
            title.gameObject.AddComponent<GUITextSetter>().TranslationPrefix = "GUI_MainMenu_";
            var logo = Add<GUITexture>("Logo", Vector3.zero);
            logo.gameObject.AddComponent<GUITextureSetter>().TextureKey = "Logo";
            Host.RunFrame();
            Assert.Equal("New Game", title.text);
            // The English texture is kept so the checks below can show that the language change
            // swaps in a different object, the one loaded from Translations/fre.
            var english = logo.texture;
            Assert.Equal("Logo", english.name);
            try
            {
                // Both setters pick up the language change on the next frame without being
                // touched.
                PosPrefsManager.SetGameplayLanguage("fre");
                Host.RunFrame();
                Assert.Equal("Nouvelle partie", title.text);
                Assert.Same(Resources.Load("Translations/fre/Logo"), logo.texture);
                Assert.NotSame(english, logo.texture);
            }
            finally
            {
                // The translations are held for the whole process.
                PosPrefsManager.SetGameplayLanguage("eng");
            }
        }

        [Fact]
        public void GUITextAreaSetterTypesOutItsTranslationWrappedInItsBox()
        {
            // Called only to place a tagged main camera in the scene.
            MainCamera();
            var box = Add<GUITexture>("New_Game_Prompt", new Vector3(0.25f, 0.25f, 0f));
            // A narrow, tall box: a tenth of the screen wide and half of it high by scale,
            // anchored at (0.25, 0.25).
            box.transform.localScale = new Vector3(0.1f, 0.5f, 1f);
            var setter = box.gameObject.AddComponent<GUITextAreaSetter>();
            setter.TranslationPrefix = "GUI_MainMenu_";
            setter.animateText = true;
            setter.animateTextSeconds = 2f;
            const string text = "Start a new game? Unsaved progress will be lost.";
            // 15 frames are half a second, a quarter of the two-second typing time. The prompt has
            // 48 characters, so about 12 are showing.
            Host.RunFrames(15);
            // A quarter of the way: a quarter of the text, on one line.
            var typed = Host.Screenshot.Last();
            // Assert.StartsWith takes the expected start first, so the full prompt must begin with
            // the typed part.
            Assert.StartsWith(typed.Text, text);
            Assert.InRange(typed.Text.Length, 10, 12);
            // 60 more frames bring the total to two and a half seconds, past the typing time. The
            // whole prompt then shows, in a label that keeps the box's width and has grown to at
            // least three lines.
            Host.RunFrames(60);
            var label = Host.Screenshot.Last();
            Assert.Equal(text, label.Text);
            Assert.Equal(typed.Rect.width, label.Rect.width);
            Assert.True(label.Rect.height >= 3f * typed.Rect.height);
        }

        [Fact]
        public void TextBubbleSetterSizesTheBubbleToItsText()
        {
            var bubble = Add<TextBubbleSetter>("Bubble", Vector3.zero);
            bubble.textObject = Add<TextMesh>("Text", Vector3.zero).gameObject;
            // Two lines, the longer of them five characters. The bubble is sized from the line
            // count and the longest line.
            bubble.textObject.GetComponent<TextMesh>().text = "Hi\nThere";
            bubble.bubbleCorner1 = Make("Corner1", Vector3.zero);
            bubble.bubbleCorner2 = Make("Corner2", Vector3.zero);
            bubble.bubbleCorner3 = Make("Corner3", Vector3.zero);
            bubble.bubbleConnector1 = Make("Connector1", Vector3.zero);
            bubble.bubbleConnector2 = Make("Connector2", Vector3.zero);
            Host.RunFrame();
            // Five characters wide and two lines (plus one) high.
            Assert.Equal(new Vector3(-5f * 0.1075f, 0f, 3f * 0.13f), bubble.bubbleCorner2.transform.localPosition);
            // The remaining points follow the same edges: Connector1 shares Corner2's x, and
            // Corner3 shares its z.
            Assert.Equal(-5f * 0.1075f, bubble.bubbleConnector1.transform.localPosition.x, 5);
            Assert.Equal(3f * 0.13f, bubble.bubbleCorner3.transform.localPosition.z, 5);
        }

        /// <summary>
        /// Counts each UpdateAudioVolume call after the base has run. It also exposes the base's
        /// audioSource so the test can see which source was found.
        /// </summary>
        class CountingVolumeSetter : VolumeSetter
        {
            public int updates;
            public AudioSource Source { get { return audioSource; } }

            public override void UpdateAudioVolume()
            {
                base.UpdateAudioVolume();
                updates++;
            }
        }

        [Fact]
        public void VolumeSettersAreToldOfAVolumeChange()
        {
            var source = Add<AudioSource>("Music", Vector3.zero);
            var setter = source.gameObject.AddComponent<CountingVolumeSetter>();
            Host.RunFrame();
            Assert.Same(source, setter.Source);
            // One update comes at startup. SetAudioMusic then adds the second at once, without
            // another frame.
            Assert.Equal(1, setter.updates);
            PosPrefsManager.SetAudioMusic(0.5f);
            Assert.Equal(2, setter.updates);
        }

        [Fact]
        public void OnMemoryLowUnloadsWhatTheScreensDoNotShow()
        {
            // The title scene loads the interface, whose cursor manager holds the PointerExit
            // cursor.
            StartAt(Program.TitleScene);
            Host.RunFrame();
            // A cursor not on the screen, its picture loaded as drawing it does.
            var exit = Phoenix.LogicManager.LogicManager.InterfaceManager.CursorManager.FindCursor("PointerExit").Normal;
            // Resources.Load hands back the same object while it stays loaded, so this shows the
            // cursor's picture is the loaded asset.
            Assert.Same(exit, Resources.Load("Cursors/PointerExit", typeof(Texture2D)));
            // SendMessage calls OnMemoryLow at once. A later Resources.Load giving a new object
            // shows the old one was unloaded.
            Add<PosMemoryManager>("Memory", Vector3.zero).SendMessage("OnMemoryLow");
            Assert.NotSame(exit, Resources.Load("Cursors/PointerExit", typeof(Texture2D)));
        }

        [Fact]
        public void PosMemoryMonitorShowsTheFreeMemoryOfThisMachine()
        {
            Add<PosMemoryMonitor>("Monitor", Vector3.zero);
            Host.RunFrame();
            // Each meminfo line is a name, a colon and a number of kB. The name before the colon
            // keys the dictionary, and the number after it, with kB removed, is the value.
            var kB = File.ReadAllLines("/proc/meminfo").ToDictionary(l => l.Substring(0, l.IndexOf(':')), l => double.Parse(l.Substring(l.IndexOf(':') + 1).Replace("kB", "")));
            // Free memory counts available RAM plus free swap against total RAM. For example,
            // 8,000,000 + 2,000,000 over 16,000,000 kB is 62.5%.
            double percent = (kB["MemAvailable"] + kB["SwapFree"]) / kB["MemTotal"] * 100.0;
            var shown = Assert.Single(Labels());
            Assert.EndsWith("%", shown);
            // The label is a number followed by %. It may differ by two points from this reading,
            // since memory moves between the two readings.
            Assert.InRange(double.Parse(shown.TrimEnd('%'), CultureInfo.InvariantCulture), percent - 2.0, percent + 2.0);
        }

        [Fact]
        public void CtrlAltF1SendsTheLogAndAScreenshotToTheBugReportServerOneReportAtATime()
        {
            var reports = Path.Combine(DataPath, "reports");
            // Port 0 leaves the port choice to the system. The address used below is read back
            // from Urls.
            var server = BugReportServer.Create("http://127.0.0.1:0", reports);
            server.StartAsync().Wait();
            try
            {
                // The game reads the server's address from its Resources: a copy names this one.
                var copy = Path.Combine(DataPath, "Resources");
                // The Resources are copied file by file, keeping their folder layout, so the
                // server file can be rewritten in the copy alone.
                foreach (var file in Directory.GetFiles(Resources.Folder, "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(copy, Path.GetRelativePath(Resources.Folder, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                // The written file points the game at this server, with a trailing slash after its
                // address.
                File.WriteAllText(Path.Combine(copy, "BugReport", "BugReportServer.xml"), "<BugReportServer Url=\"" + server.Urls.First() + "/\" />");
                // The host is started again on the copy, still writing its data to DataPath.
                Host.Init(copy, DataPath);
                OpenTitleMenu();
                for (int report = 1; report <= 2; report++)
                {
                    // A numbered log line marks each report so its stored log can be matched to
                    // it.
                    Debug.Log("Report " + report + " follows.");
                    Host.PressKey(KeyCode.F1, KeyCode.LeftControl, KeyCode.LeftAlt);
                    Assert.True(PosBugReporter.isSendingBugReport);
                    // Waits up to 500 rounds of 10 ms each, about five seconds plus frame time,
                    // running a frame each round until the send finishes.
                    for (int i = 0; i < 500 && PosBugReporter.isSendingBugReport; i++)
                    {
                        Thread.Sleep(10);
                        Host.RunFrame();
                    }
                    Assert.False(PosBugReporter.isSendingBugReport);
                    // The stored report folders are sorted by name. The test counts on them
                    // sorting in the order sent, so the newest is last.
                    var stored = Directory.GetDirectories(reports).OrderBy(d => d).ToArray();
                    Assert.Equal(report, stored.Length);
                    Assert.Contains("Report " + report + " follows.", File.ReadAllText(Path.Combine(stored[report - 1], "log.txt")));
                    var screenshot = new Texture2D(2, 2);
                    Assert.True(screenshot.LoadImage(File.ReadAllBytes(Path.Combine(stored[report - 1], "screenshot.png"))));
                    // The screenshot that is sent is half the screen's width.
                    Assert.Equal(Screen.width / 2, screenshot.width);
                }
            }
            finally
            {
                server.StopAsync().Wait();
            }
        }

        /// <summary>
        /// setenv and unsetenv from libc change the process's native environment directly. That is
        /// where the native call that reports the cloud folder reads it. An overwrite value of 1
        /// replaces any existing value.
        /// </summary>
        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        [DllImport("libc")]
        static extern int unsetenv(string name);

        [Fact]
        public void CloudSavesGoToTheFolderTheNativeCallReports()
        {
            var cloud = Path.Combine(DataPath, "cloud");
            setenv("POS_CLOUD_SAVE_DIR", cloud, 1);
            try
            {
                OpenTitleMenu();
                StartAt("Start");
                Host.RunFrames(2);
                // The cloud save type is set only once play is running. Save returns the name it
                // saved under.
                SaveGame.SetSaveGameType(new PosSaveGameCloud());
                Assert.Equal("Evening", SaveGame.Save("Evening"));
                // The save file lands in the folder named by the environment variable, not in
                // DataPath.
                Assert.True(File.Exists(Path.Combine(cloud, "Evening.sav")));
                Assert.False(File.Exists(Path.Combine(DataPath, "Evening.sav")));
                Assert.Equal("Evening", Assert.Single(SaveGame.SaveGames).name);
            }
            finally
            {
                unsetenv("POS_CLOUD_SAVE_DIR");
                SaveGame.SetSaveGameType(new PosSaveGameFile());
            }
        }

        [Fact]
        public void PosWaiterKeepsTheGameBusyForItsSecondsThenCallsBack()
        {
            int busy = PosGuiLayers.CurrentBusySequences;
            int calls = 0;
            // Wait starts the one-second wait at once and raises the busy count by one.
            new PosWaiter(null, (sender, e) => calls++, 1f, true).Wait();
            Assert.Equal(busy + 1, PosGuiLayers.CurrentBusySequences);
            // 25 frames are under a second, so there is no call yet. The next 10 frames pass the
            // second: the callback then runs once, the busy count drops back, and the Wait Thread
            // object is gone.
            Host.RunFrames(25);
            Assert.Equal(0, calls);
            Host.RunFrames(10);
            Assert.Equal(1, calls);
            Assert.Equal(busy, PosGuiLayers.CurrentBusySequences);
            Assert.Null(GameObject.Find("Wait Thread"));
        }

        [Fact]
        public void PosConversationToolTakesTypedNotesAndShowsThemOverItsEditor()
        {
            Add<PosConversationTool>("Notes", Vector3.zero);
            Host.RunFrame();
            // The click at (200, 200) gives the tool's field focus for the typed keys. After one
            // frame, the note shows both in that field and in the text area.
            Host.Click(200f, 200f);
            Host.Type("Met the curator");
            Host.RunFrame();
            Assert.Contains(Host.Screenshot, c => c.Kind == "TextArea" && c.Text == "Met the curator");
            Assert.Contains(Host.Screenshot, c => c.Kind == "TextField" && c.Text == "Met the curator");
        }

        [Fact]
        public void PosSpeedTesterReportsTheSpeedGameTimeRanAt()
        {
            var messages = new List<string>();
            // Every log message is collected so that the single speed report can be picked out.
            Application.RegisterLogCallback((message, stack, type) => messages.Add(message));
            Add<PosSpeedTester>("Speed", Vector3.zero).timeToTest = 1f;
            // 190 frames cover the one-second test with room to spare. When done, the tester has
            // put Time.timeScale back to 1.
            Host.RunFrames(190);
            Assert.Equal(1f, Time.timeScale);
            var report = Assert.Single(messages, m => m.StartsWith("The perceived speed was "));
            // The report reads "The perceived speed was" followed by the number, so word 4 is the
            // number with its trailing full stop removed.
            Assert.Equal(80f, float.Parse(report.Split(' ')[4].TrimEnd('.'), CultureInfo.InvariantCulture), 1);
        }

        /// <summary>The scene's traffic settings, found by the object's name.</summary>
        static PathFromTrackVehicleCurveMaster CurveMaster()
        {
            // The object must carry exactly this name, because the generator test finds it with
            // GameObject.Find.
            return Add<PathFromTrackVehicleCurveMaster>("PathFromTrackVehicleCurveMaster", Vector3.zero);
        }

        /// <summary>A straight track: its clip "Take 001" moves its PathObject from one point to the other in 10 s.</summary>
        static PathFromTrackProperties Track(string name, Vector3 from, Vector3 to)
        {
            var track = Make(name, Vector3.zero);
            Make("PathObject", from, track.transform);
            var clip = new AnimationClip { name = "Take 001" };
            // One linear curve per axis: both keys take the slope as their tangents, so each
            // coordinate moves at a constant rate. For Main Street, z runs from 0 to 20 at 2 units
            // a second.
            for (int i = 0; i < 3; i++)
            {
                float slope = (to[i] - from[i]) / 10f;
                // "xyz"[i] picks localPosition.x, .y or .z, bound to the child called PathObject.
                clip.SetCurve("PathObject", typeof(Transform), "localPosition." + "xyz"[i], new AnimationCurve(new Keyframe(0f, from[i], slope, slope), new Keyframe(10f, to[i], slope, slope)));
            }
            track.AddComponent<Animation>().AddClip(clip, clip.name);
            return track.AddComponent<PathFromTrackProperties>();
        }

        /// <summary>Two tracks, the first going on to the second.</summary>
        static PathFromTrackProperties[] Street()
        {
            CurveMaster();
            var first = Track("Main Street", Vector3.zero, new Vector3(0f, 0f, 20f));
            var next = Track("Side Street", new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 20f));
            // Only the first track lists a connection. Side Street starts where Main Street ends,
            // at (0, 0, 20), and runs to (20, 0, 20).
            first.connectedTracks = new[] { next.gameObject };
            return new[] { first, next };
        }

        static PathFromTrackController Car(PathFromTrackProperties track)
        {
            // A Sedan prefab from Resources is instantiated, and its controller is pointed at the
            // track's object.
            var car = ((GameObject)Object.Instantiate(Resources.Load("DynamicLoad/Vehicles/Sedan"))).GetComponent<PathFromTrackController>();
            car.obj = track.gameObject;
            return car;
        }

        [Fact]
        public void ACarFollowsItsTrackAndGoesOnToAConnectedOne()
        {
            var street = Street();
            street[1].destroyOnCompletion = true;
            var car = Car(street[0]);
            // After 30 frames, one second, the car is 8 units along Main Street.
            Host.RunFrames(30);
            Assert.True(Vector3.Distance(new Vector3(0f, 0f, 8f), car.transform.position) < 0.01f, car.transform.position.ToString());
            // By 90 frames it has passed z = 20 onto Side Street and is heading along +x at the
            // same z.
            Host.RunFrames(60);
            Assert.Same(street[1].gameObject, car.obj);
            Assert.True(car.transform.position.x > 0f && car.transform.position.z == 20f, car.transform.position.ToString());
            Host.RunFrames(90);
            // Unity's == reports a destroyed object as equal to null even though the reference
            // itself is not null. Assert.Null could therefore not detect the destruction that
            // destroyOnCompletion causes.
            Assert.True(car == null);
        }

        [Fact]
        public void ACarBrakesForAnObstacleAndDrivesOnOnceItIsGone()
        {
            CurveMaster();
            var car = Car(Track("Main Street", Vector3.zero, new Vector3(0f, 0f, 40f)));
            // A crate collider 12 units along the track blocks the car's way.
            var crate = Add<BoxCollider>("Crate", new Vector3(0f, 0f, 12f));
            Host.RunFrames(90);
            // The car must stop short of the crate, between z 8 and 11, and be in the Stopped
            // state.
            Assert.InRange(car.transform.position.z, 8f, 11f);
            Assert.Equal(PathFromTrackController.vehicleStateEnum.Stopped, car.vehicleState);
            // Destroy takes effect at the end of the frame. Once the crate is gone, the car drives
            // on past 14.
            Object.Destroy(crate.gameObject);
            Host.RunFrames(90);
            Assert.True(car.transform.position.z > 14f, car.transform.position.ToString());
        }

        [Fact]
        public void ACarWaitsAtTheEndOfItsTrackUntilTheLightServesItsDirection()
        {
            var street = Street();
            var light = Add<PathFromTrackTrafficLight>("Crossing", Vector3.zero);
            light.greenTime = 3f;
            // Green lasts 3 s, and amber and red 1 s each. The track waits for direction 1.
            light.amberTime = light.redTime = 1f;
            street[0].hasTrafficLight = true;
            street[0].trafficLightObj = light.gameObject;
            street[0].trafficLightDirection = 1;
            var car = Car(street[0]);
            // After 120 frames, four seconds, the car is held at exactly the end of Main Street.
            // Within 40 frames more, the light serves direction 1 and the car has moved on to Side
            // Street.
            Host.RunFrames(120);
            Assert.Same(street[0].gameObject, car.obj);
            Assert.Equal(new Vector3(0f, 0f, 20f), car.transform.position);
            Host.RunFrames(40);
            Assert.Equal(1, light.lightDirection);
            Assert.Same(street[1].gameObject, car.obj);
        }

        [Fact]
        public void TheCarGeneratorSpawnsCarsOnItsTrackUpToTheMaster()
        {
            var street = Street();
            street[1].destroyOnCompletion = true;
            // The master caps the number of vehicles alive at two.
            GameObject.Find("PathFromTrackVehicleCurveMaster").GetComponent<PathFromTrackVehicleCurveMaster>().maxVehicles = 2;
            var generator = Add<PathFromTrackCarGenerator>("Generator", Vector3.zero);
            generator.trackStartingPoint = street[0].gameObject;
            generator.vehicleList = new[] { (GameObject)Resources.Load("DynamicLoad/Vehicles/Sedan") };
            generator.delay = 1f;
            // 31 frames are just past the one-second delay. One car has spawned under a Vehicles
            // object, named Sedan with no clone suffix, and placed on the starting track.
            Host.RunFrames(31);
            var vehicles = GameObject.Find("Vehicles").transform;
            var car = Assert.Single(vehicles.Cast<Transform>()).GetComponent<PathFromTrackController>();
            Assert.Equal("Sedan", car.name);
            Assert.Same(street[0].gameObject, car.obj);
            int most = 0;
            // Over three more seconds, the number of children under Vehicles is sampled each
            // frame. Its peak must be exactly 2, reaching the cap without passing it.
            for (int i = 0; i < 90; i++)
            {
                Host.RunFrame();
                most = Mathf.Max(most, vehicles.childCount);
            }
            Assert.Equal(2, most);
        }

        [Fact]
        public void PathFromAnimationControllerScrubsItsClipByTheTimeCurve()
        {
            var clip = new AnimationClip { name = "Swing" };
            // The clip moves y from 0 to 2 over 2 s at a constant slope of 1, so y equals the clip
            // time.
            clip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(2f, 2f, 1f, 1f)));
            var controller = Add<PathFromAnimationController>("Door", Vector3.zero);
            controller.gameObject.AddComponent<Animation>().AddClip(clip, clip.name);
            controller.obj = controller.gameObject;
            controller.clip = clip;
            // Both keys take default zero tangents, so the curve eases as 3t² - 2t³. At t = 0.25
            // that is 0.1875 - 0.03125 = 0.15625, and 0.15625 of the 2 s clip puts y at 0.3125.
            controller.timeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            Host.RunFrames(15);
            // Half a second in, a quarter of the clip's 2 s: the eased time curve gives 0.156 of it.
            Assert.Equal(2f * 0.15625f, controller.transform.position.y, 3);
            // The clip's state stays disabled, so the pose comes from the controller's scrubbing
            // and not from the state playing.
            Assert.False(controller.animation["Swing"].enabled);
        }
    }
}

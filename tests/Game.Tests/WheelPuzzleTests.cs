/*
 * Drives the wheel puzzle through the script launcher commands and checks their results against
 * lists set on a component the test creates. It then checks that the rotation lock, after one
 * frame, copies only its enabled axis from the tracked object.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WheelPuzzleTests : GameTest
    {
        [Fact]
        public void WheelPuzzleMovesCorrectImagesToFoundUntilSixAreFound()
        {
            var wheel = new GameObject("WheelPuzzle_ResultTracker").AddComponent<PosMoeWheelPuzzle>();
            var correct = new[] { "Pa1", "Pa2", "Pa3", "Pb1", "Pb2", "Pb3" };
            wheel.ImagesCorrect = new List<string>(correct);
            // The available list is seeded from the component's own saveOutput split on spaces,
            // which must give the 19 entries asserted below.
            wheel.ImagesAvailable = new List<string>(wheel.saveOutput.Split(' '));
            int available;
            new PosScriptMeta_MoebiusMethodLauncherOutputInt().In("QatarWheelPuzzleGetImagesAvailableListSize", "", "", "", "", out available);
            Assert.Equal(19, available);
            string image, clip;
            // Index "14" of the available list is expected to return "Pa1".
            new PosScriptMeta_MoebiusMethodLauncherOutputString().In("QatarWheelPuzzleGetImage", "14", "", "", "", out image);
            Assert.Equal("Pa1", image);

            var check = new PosScriptMeta_MoebiusMethodLauncherOutputBoolean();
            bool isCorrect, complete;
            // "7" is not among the six correct names, so the check reports false.
            check.In("QatarWheelPuzzleCheckImageCorrect", "7", "", "", "", out isCorrect);
            Assert.False(isCorrect);
            // Completion is checked before each correct image, so it must stay false through five
            // hits and turn true only after the sixth.
            foreach (var name in correct)
            {
                check.In("QatarWheelPuzzleCheckComplete", "", "", "", "", out complete);
                Assert.False(complete);
                check.In("QatarWheelPuzzleCheckImageCorrect", name, "", "", "", out isCorrect);
                Assert.True(isCorrect);
            }
            check.In("QatarWheelPuzzleCheckComplete", "", "", "", "", out complete);
            Assert.True(complete);
            // 19 available minus 6 correct leaves 13, so each correct check removes that image
            // from the available list.
            Assert.Equal(13, wheel.ImagesAvailable.Count);

            var found = new PosScriptMeta_MoebiusMethodLauncherOutputString();
            // A found image returns the given clip suffix joined to "WheelSelectedImage_", and one
            // that is not found returns the "_Off" clip.
            found.In("QatarWheelPuzzleCheckImageFound", "Pb2", "FadeIn", "", "", out clip);
            Assert.Equal("WheelSelectedImage_FadeIn", clip);
            found.In("QatarWheelPuzzleCheckImageFound", "7", "FadeIn", "", "", out clip);
            Assert.Equal("WheelSelectedImage_Off", clip);
        }

        [Fact]
        public void RotationLockCopiesOnlyTheLockedAxesInLateUpdate()
        {
            var wheel = new GameObject("Wheel");
            wheel.transform.eulerAngles = new Vector3(0f, 40f, 0f);
            var follower = new GameObject("Follower");
            follower.transform.eulerAngles = new Vector3(0f, 0f, 25f);
            var rotationLock = follower.AddComponent<PosMoeWheelPuzzleRotationLock>();
            rotationLock.obj1 = wheel;
            rotationLock.lockRotationY = true;

            // A single frame is enough for the lock to apply.
            Host.RunFrame();

            var euler = follower.transform.eulerAngles;
            // Y takes the wheel's 40 degrees, Z keeps its own 25, and X stays 0 because only Y is
            // locked.
            Assert.Equal(40f, euler.y, 3);
            Assert.Equal(25f, euler.z, 3);
            Assert.Equal(0f, euler.x, 3);
        }
    }
}

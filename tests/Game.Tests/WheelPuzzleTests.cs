using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WheelPuzzleTests : GameTest
    {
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

            Host.RunFrame();

            var euler = follower.transform.eulerAngles;
            Assert.Equal(40f, euler.y, 3);
            Assert.Equal(25f, euler.z, 3);
            Assert.Equal(0f, euler.x, 3);
        }
    }
}

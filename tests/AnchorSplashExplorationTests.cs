/*
 * Drives AnchorSplashExploration frame by frame under xUnit, checking when it locks the wound
 * anchor, what it does to the anchor on release and when the splash plays. The constructor builds
 * a fresh scene for each test, since xUnit creates a new instance per test, and sends Awake. Frame
 * then stands in for one engine frame: it sets the rope, moves the freed anchor as physics would,
 * sends Update and reports whether both the particle and the audio were started.
 */
using UnityEngine;
using Xunit;

namespace explorationbridge
{
    public class AnchorSplashExplorationTests
    {
        private readonly AnchorSplashExploration exploration;
        private readonly Transform defaultPos = new GameObject("Default Pos").transform;
        private readonly GameObject anchor = new GameObject("Anchor");
        private readonly Transform bottom = new GameObject("bottom att").transform;

        // the scene as the inspector fills it: bottom att 0.5 under the anchor's pivot
        public AnchorSplashExplorationTests()
        {
            // Default Pos has no parent here, so its world position is (0, 2, 0).
            defaultPos.localPosition = new Vector3(0f, 2f, 0f);
            bottom.SetParent(anchor.transform, false);
            bottom.localPosition = new Vector3(0f, -0.5f, 0f);
            anchor.AddComponent<Rigidbody>();
            GameObject splash = new GameObject("Splash");
            exploration = new GameObject("Anchor Splash").AddComponent<AnchorSplashExploration>();
            exploration.ropeController = new GameObject("Rope").AddComponent<RopeControllerAnchor>();
            exploration.particle = splash.AddComponent<ParticleSystem>();
            exploration.audio = splash.AddComponent<AudioSource>();
            exploration.splash = splash.transform;
            exploration.anchor = anchor.AddComponent<Anchor>();
            exploration.defaultPos = defaultPos;
            exploration.rotateAnchor = true;
            exploration.SendMessage("Awake");
        }

        // one frame: the rope's length, physics lowering the anchor by it, Update; true when the splash played
        private bool Frame(float length)
        {
            exploration.ropeController.currentLength = length;
            // The anchor is moved only while the rope is out, so on wound frames its position is
            // whatever Update set; the first test compares that position with Default Pos.
            if (length > 0f)
                anchor.transform.position = defaultPos.position - new Vector3(0f, length, 0f);
            exploration.SendMessage("Update");
            // Both must have been started for the frame to count as a splash, and stopping them
            // afterwards keeps one frame's splash from leaking into the next.
            bool played = exploration.particle.isPlaying && exploration.audio.isPlaying;
            exploration.particle.Stop();
            exploration.audio.Stop();
            return played;
        }

        [Fact]
        public void DropFreesTheAnchorAndSplashesOnceUnderTheSea()
        {
            // The second pass checks that the component can lock and drop again after a splash.
            for (int drop = 0; drop < 2; drop++)
            {
                for (int frame = 0; frame < 4; frame++)
                    Assert.False(Frame(0f));
                Assert.True(exploration.anchorLocked);
                Assert.True(anchor.GetComponent<Rigidbody>().freezeRotation);
                Assert.Equal(defaultPos.position, anchor.transform.position);

                // The first paid-out frame releases the anchor: the lock, the frozen rotation and
                // the anchor's rotation all change on that frame.
                Assert.False(Frame(0.5f));
                Assert.False(exploration.anchorLocked);
                Assert.False(anchor.GetComponent<Rigidbody>().freezeRotation);
                Assert.Equal(Quaternion.Euler(-90, 0, 0), anchor.transform.localRotation);

                // bottom att sits at 2 - length once the anchor is turned, and splashes 0.3 under the sea
                Assert.False(Frame(2.25f));
                // With the anchor turned -90 about X, bottom att's local (0, -0.5, 0) lies level
                // with the pivot. Length 2.25 therefore puts it at y -0.25 and length 2.5 at y
                // -0.5, and only the deeper one plays.
                Assert.True(Frame(2.5f));
                Assert.Equal(-1f, exploration.splash.position.y, 3);
                // Going deeper still plays no second splash within the same drop.
                Assert.False(Frame(3f));
            }
        }

        [Fact]
        public void LockComesOnlyOnTheFourthWoundFrameInARow()
        {
            // A paid-out frame in the middle restarts the count, so three wound frames before it
            // and three after never lock.
            for (int frame = 0; frame < 3; frame++)
                Frame(0f);
            Assert.False(exploration.anchorLocked);
            Frame(1f);
            for (int frame = 0; frame < 3; frame++)
                Frame(0f);
            Assert.False(exploration.anchorLocked);
            Frame(0f);
            Assert.True(exploration.anchorLocked);
        }

        [Fact]
        public void NoSplashWhileLocked()
        {
            // Default Pos now sits below height 0, so the locked anchor rests at y -2 yet plays no
            // splash.
            defaultPos.localPosition = new Vector3(0f, -2f, 0f);
            for (int frame = 0; frame < 8; frame++)
                Assert.False(Frame(0f));
            Assert.True(exploration.anchorLocked);
        }

        [Fact]
        public void RotateAnchorOffLeavesTheRotationAtRelease()
        {
            exploration.rotateAnchor = false;
            // Turned 90 about Y, so the asserted rotation, equal to Default Pos's, differs from
            // both the identity and the -90 about X pose.
            defaultPos.localRotation = Quaternion.Euler(0, 90, 0);
            for (int frame = 0; frame < 4; frame++)
                Frame(0f);
            Frame(0.5f);
            Assert.False(exploration.anchorLocked);
            Assert.Equal(defaultPos.rotation, anchor.transform.localRotation);
        }
    }
}

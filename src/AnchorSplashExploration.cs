using UnityEngine;

namespace explorationbridge
{
    /// <summary>
    /// Frees the anchor when the rope pays out, parks it at defaultPos while the rope is fully
    /// wound, and plays the splash once it sinks.
    /// </summary>
    public class AnchorSplashExploration : MonoBehaviour
    {
        public RopeControllerAnchor ropeController;
        Crest.SampleHeightHelper helper;
        public ParticleSystem particle;
        public AudioSource audio;
        public Transform ship;
        public Transform splash;
        public Anchor anchor;
        public Transform defaultPos;
        public bool rotateAnchor;

        private float length;
        private float waterHeight;

        public bool anchorLocked;
        private bool animPlayed;
        private int frameCounter;
        Vector3 pos;

        //initialize the components
        private void Awake()
        {
            helper = new Crest.SampleHeightHelper();
            pos = anchor.transform.Find("bottom att").position;
        }

        private void Update()
        {

            length = ropeController.currentLength;
            // Re-read every frame because the anchor moves under physics once unlocked.
            pos = anchor.transform.Find("bottom att").position;
            // a pay-out breaks the run of wound frames
            if (length > 0)
                frameCounter = 0;

            // Runs once per release: anchorLocked is cleared here and set again only after the
            // rope returns to zero length.
            if (anchorLocked && length > 0)
            {
                anchor.GetComponent<Rigidbody>().freezeRotation = false;

                if (rotateAnchor)
                    anchor.transform.localRotation = Quaternion.Euler(-90, 0, 0);

                anchorLocked = false;

            }
            else if (length == 0)
            {
                anchor.GetComponent<Rigidbody>().freezeRotation = true;
                anchor.transform.position = defaultPos.position;
                anchor.transform.rotation = defaultPos.rotation;

                //When the anchor get locked wait 4 frames before taking the settled height of the anchor and play the animation 
                frameCounter++;
                // Counts only frames spent at zero length; the anchor is re-pinned to defaultPos
                // each of them, and the lock and splash re-arm happen only on the fourth
                // consecutive frame.
                if (frameCounter < 4)
                    return;

                frameCounter = 0;
                anchorLocked = true;
                animPlayed = false;
            }

            //get the height of the anchor in watersurface
            helper.Init(pos, 0f);
            if (helper.Sample(out waterHeight))
            {
                // Fires once per drop: the anchor must be at least 0.3 units below the sampled
                // surface, and animPlayed stays true until the rope is wound back to zero.
                if ((pos.y <= waterHeight - 0.3f) && !animPlayed)
                {
                    if (!anchorLocked)
                    {
                        splash.position = new Vector3(pos.x, pos.y - 0.5f, pos.z); // An adjustment has been made here so that the splash is always slightly below the water to prevent floaters.
                        particle.Play();
                        audio.Play();
                        animPlayed = true;
                    }
                }
            }

        }

    }
}

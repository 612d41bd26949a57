using UnityEngine;
using Crest;
using UnityEngine.Events;
using Valve.VR.InteractionSystem;
using Valve.VR;
using System.Runtime.CompilerServices;

namespace explorationbridge
{
    public partial class AnchorSplashExploration : MonoBehaviour
    {
        void Awake()
        {
            //Get the Crest helper and obtain the initial anchor position
            helper = new SampleHeightHelper();
            pos = anchor.transform.Find("bottom att").transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            //get length and anchor pos
            length = ropeController.currentLength;
            pos = anchor.transform.Find("bottom att").transform.position;

            //if anchor is locked and length is not 0 unfreeze rotation, rotate so that it points downwards and unlock it
            if (anchorLocked && length > 0)
            {
                anchor.GetComponent<Rigidbody>().freezeRotation = false;
                if (rotateAnchor)
                {
                    // Setting the local rotation once at release points the anchor down, and then
                    // physics takes over.
                    anchor.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                }
                anchorLocked = false;
            }

            //if length is 0 freeze rotations, then lock the anchor and set animPlayed to false
            else if (length == 0)
            {
                anchor.GetComponent<Rigidbody>().freezeRotation = true;
                //make anchor default position and rotate to default
                anchor.transform.position = defaultPos.position;
                anchor.transform.rotation = defaultPos.rotation;

                // Snapping to the rest pose is repeated every frame while the length is 0, so the
                // rigidbody cannot drift away before the lock is set on the fourth frame.
                frameCounter++;

                //have to wait 4 frames before the anchor is locked
                if (frameCounter < 4)
                {
                    return;
                }

                frameCounter = 0;

                anchorLocked = true;
                animPlayed = false;
            }

            //Get crest's approximation of the water height at the anchor's position (which has some delay)
            helper.Init(pos, 0f, false, null);
            // Sampling still runs after a lock on the same frame, but the splash check is skipped
            // until the rope is let out again.
            if (helper.Sample(out waterHeight) && !anchorLocked)
            {
                //if anchor is at 0.3 meters below the water, instantiate the splash fx and the sound, then set animPlayed to true wait for the next unlock
                if (pos.y <= waterHeight - 0.3f && !animPlayed)
                {
                    // The effect is placed 0.5 m below the attachment point, so with pos.y of -1.0
                    // it sits at -1.5.
                    splash.transform.position = new Vector3(pos.x, pos.y - 0.5f, pos.z);
                    particle.Play();
                    audio.Play();

                    animPlayed = true;
                }
            }
        }
    } 
}

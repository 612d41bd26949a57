using UnityEngine;

namespace explorationbridge
{
    /// <summary>
    /// The anchor's rope: currentLength is how far it is let out, 0 when fully wound.
    /// </summary>
    public class RopeControllerAnchor : MonoBehaviour
    {
        public float currentLength;
    }
}

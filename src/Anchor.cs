using UnityEngine;

namespace explorationbridge
{
    /// <summary>
    /// The ship's anchor; AnchorSplashExploration moves it through its transform and Rigidbody.
    /// </summary>
    public class Anchor : MonoBehaviour
    {
    }
}

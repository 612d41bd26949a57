// Stand-in for the Crest ocean's height query: a flat, calm sea at height 0.
using UnityEngine;

namespace Crest
{
    public class SampleHeightHelper
    {
        public void Init(Vector3 queryPos, float minLength = 0f, bool allowMultipleCallsPerFrame = false, Object context = null)
        {
        }

        // the flat sea stands at 0 under every point
        public bool Sample(out float height)
        {
            height = 0f;
            return true;
        }
    }
}

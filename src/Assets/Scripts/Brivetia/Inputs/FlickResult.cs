using UnityEngine;

namespace Brivetia.Inputs
{
    /// <summary>
    /// A recognised flick, as FlickRecogniser reports it.
    /// </summary>
    public struct FlickResult
    {
        /// <summary>
        /// A default FlickResult has direction None and every number at zero.
        /// </summary>
        public FlickDirection direction;
        public float distance;
        // Degrees, counter-clockwise from the right
        public float angle;
        public Vector2 startPosition;
        public Vector2 endPosition;
        public float startTime;
        public float endTime;
        public GestureData data;
    }
}

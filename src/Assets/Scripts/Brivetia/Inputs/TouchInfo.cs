using UnityEngine;

namespace Brivetia.Inputs
{
    /// <summary>
    /// One recorded step of a touch (or of the mouse standing in for one), kept in a GestureData history.
    /// </summary>
    public struct TouchInfo
    {
        public TouchPhase phase;
        public int fingerId;
        public Vector2 position;
        /// <summary>
        /// Mirrors the Unity Touch fields of the same names for this one step.
        /// </summary>
        public float deltaTime;
        public Vector2 deltaPosition;
        public int tapCount;
    }
}

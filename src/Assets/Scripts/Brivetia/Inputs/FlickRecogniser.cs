/*
 * Turns one finger's recorded touch history into a four-way flick. On the update where the finger
 * lifts, it compares the first and last recorded positions. Too few samples, too short a distance
 * or too long a duration raise OnFlickFail. A swipe that is straight enough raises OnFlick with a
 * FlickResult. Updates before the lift are ignored, and a swipe that passes both checks but lies
 * off every axis raises neither event.
 */
using UnityEngine;

namespace Brivetia.Inputs
{
    public class FlickRecogniser : GestureRecogniser
    {
        public delegate void FlickEventDelegate(FlickResult res);

        public event FlickEventDelegate OnFlick;
        public event TouchHelper.TouchUpdateHandler OnFlickFail;

        // After what time to stop recording
        public float maxGestureTime = 0.8f;
        // Less than this distance is ignored
        public float minDistance = 60;
        // Deviation from the straight axis allowed
        public float allowedVariance = 30;

        protected override void OnTouchUpdate(int fingerId, GestureData gestureData)
        {
            int histCount = gestureData.history.Count;
            if (gestureData.history[histCount - 1].phase == TouchPhase.Ended)
            {
                if (histCount < 2) // single tap/click
                {
                    if (OnFlickFail != null)
                        OnFlickFail(fingerId, gestureData);
                    return;
                }

                float distance = Vector2.Distance(gestureData.history[histCount - 1].position, gestureData.history[0].position);
                Vector2 lastDir = gestureData.history[histCount - 1].position - gestureData.history[0].position;
                // Angle in degrees between -180 and 180, with 0 pointing right and 90 up; e.g. a
                // move of (0, 100) gives Atan2 = π/2, so 90.
                float angle = (Mathf.Atan2(lastDir.y, lastDir.x) / Mathf.PI) * 180;

                if (distance < minDistance) // not far enough
                {
                    if (OnFlickFail != null)
                        OnFlickFail(fingerId, gestureData);
                    return; // errr, discard this. not enough to be a flick
                }

                // Fails when the touch began more than maxGestureTime seconds before this frame;
                // e.g. start 1.0, now 2.0 and limit 0.8 give 1.0 < 1.2.
                if (gestureData.startTime < Time.time - maxGestureTime) // took too long
                {
                    if (OnFlickFail != null)
                        OnFlickFail(fingerId, gestureData);
                    return; // errr, discard this. not enough to be a flick
                }

                FlickDirection flickDirection = FlickDirection.None;
                // Clamped to 0..45 so the four sectors, 90 degrees apart, cannot overlap; at
                // exactly 45 a diagonal goes to the first matching check in the order Up, Right,
                // Down, Left. DeltaAngle wraps, so -170 is 10 from 180 and counts as Left.
                float variance = Mathf.Max(0, Mathf.Min(45, allowedVariance));
                if (Mathf.Abs(Mathf.DeltaAngle(angle, 90)) <= variance)
                {
                    flickDirection = FlickDirection.Up;
                }
                else if (Mathf.Abs(Mathf.DeltaAngle(angle, 0)) <= variance)
                {
                    flickDirection = FlickDirection.Right;
                }
                else if (Mathf.Abs(Mathf.DeltaAngle(angle, -90)) <= variance)
                {
                    flickDirection = FlickDirection.Down;
                }
                else if (Mathf.Abs(Mathf.DeltaAngle(angle, 180)) <= variance)
                {
                    flickDirection = FlickDirection.Left;
                }

                if (flickDirection != FlickDirection.None)
                {
                    if (OnFlick != null)
                        OnFlick(new FlickResult
                        {
                            direction = flickDirection,
                            distance = distance,
                            angle = angle,
                            startPosition = gestureData.history[0].position,
                            endPosition = gestureData.history[histCount - 1].position,
                            startTime = gestureData.startTime,
                            endTime = Time.time,
                            data = gestureData
                        });
                }
            }
        }
    }
}

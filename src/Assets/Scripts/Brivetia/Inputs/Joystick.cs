/*
 * A floating on-screen stick: a new touch inside activeArea that hits no collider claims the
 * joystick, which fades in and jumps to that point. Until that finger lifts, its moves set
 * stickTop's offset and the normalized direction and 0..1 magnitude read through lastDirection and
 * lastMagnitude. Other fingers are ignored meanwhile. On lift or cancel the stick re-centres, the
 * values reset to zero and it fades out. It gets touches by subscribing to TouchHelper in Start
 * and unsubscribes in OnDestroy.
 */
using System;
using System.Collections;
using Brivetia.Animation;
using UnityEngine;

namespace Brivetia.Inputs
{
    public class Joystick : MonoBehaviour
    {
        /// <summary>
        /// Finger id that owns the stick, or -1 while it is free.
        /// </summary>
        private int lastFinger = -1;

        public Vector2 lastDirection
        {
            get { return _lastDirection; }
        }

        public float lastMagnitude
        {
            get { return _lastMagnitude; }
        }

        public Rect activeArea;
        [SerializeField]
        private Camera cam;
        [SerializeField]
        private Transform stickTop;

        private Vector3 startPos;

        private Vector3 _lastDirection;
        private float _lastMagnitude;
        public float radius;

        private int fadeTweenID = -1;

        void Awake()
        {
            // Starts hidden: every child renderer gets alpha 0 until FadeIn runs.
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.color = new Color(1f, 1f, 1f, 0);
            }
        }

        // Use this for initialization
        void Start()
        {
            TouchHelper.instance.OnTouchUpdate += OnTouchUpdate;
            if (cam == null)
            {
                cam = Camera.main;
            }
        }

        void OnDestroy()
        {
            // hasInstance avoids creating a new TouchHelper during teardown.
            if (TouchHelper.hasInstance)
            {
                TouchHelper.instance.OnTouchUpdate -= OnTouchUpdate;
            }
        }

        void OnDrawGizmos()
        {
            // Exclusion zone
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, radius);

            // Active area boundary
            if (cam == null)
                return;
            Vector3 botLeft = cam.ScreenToWorldPoint(new Vector2(activeArea.xMin, activeArea.yMin));
            Vector3 botRight = cam.ScreenToWorldPoint(new Vector2(activeArea.xMax, activeArea.yMin));
            Vector3 topLeft = cam.ScreenToWorldPoint(new Vector2(activeArea.xMin, activeArea.yMax));
            Vector3 topRight = cam.ScreenToWorldPoint(new Vector2(activeArea.xMax, activeArea.yMax));
            Gizmos.DrawLine(botLeft, botRight);
            Gizmos.DrawLine(botRight, topRight);
            Gizmos.DrawLine(topRight, topLeft);
            Gizmos.DrawLine(topLeft, botLeft);
        }

        IEnumerator FadeOut()
        {
            // Stops any fade still running so two tweens don't fight over the alpha; the
            // completion callback clears the stored id.
            Tweener.StopTween(fadeTweenID);
            yield return new WaitForSeconds(0.01f);
            fadeTweenID = Tweener.Fade(gameObject, 0f, 0.5f, null, EaseType.OutExpo, null, (data) =>
            {
                fadeTweenID = -1;
            }, true);
        }

        IEnumerator FadeIn()
        {
            Tweener.StopTween(fadeTweenID);
            fadeTweenID = -1;
            yield return new WaitForSeconds(0.01f);
            Tweener.SetAlpha(gameObject, 1f);
        }

        void OnTouchUpdate(int fingerId, GestureData data)
        {
            if (!gameObject.activeInHierarchy || !enabled)
                return;

            if (lastFinger == -1)
            {
                TouchInfo touch = data.lastTouch;

                if (touch.phase == TouchPhase.Began)
                {
                    Vector2 point = touch.position;

                    // Skip if this is outside defined active area
                    if (!activeArea.Contains(point))
                        return;

                    // activeArea is in screen pixels, while startPos and the offsets below are
                    // world units.
                    Vector3 worldPoint = cam.ScreenToWorldPoint(point);
                    Ray ray = new Ray(worldPoint, new Vector3(0, 0, 1));
                    RaycastHit hit;
                    // A touch whose ray along +z hits any collider is left to that object and does
                    // not claim the stick.
                    if (Physics.Raycast(ray, out hit))
                    {
                        return;
                    }

                    StartCoroutine(FadeIn());

                    lastFinger = touch.fingerId;
                    startPos = worldPoint;
                    // Keeps the joystick's own z so it stays at its depth.
                    transform.position = new Vector3(worldPoint.x, worldPoint.y, transform.position.z);
                }
            }
            else
            {
                TouchInfo touch = data.lastTouch;

                if (fingerId != lastFinger)
                    return;

                // TouchHelper sends no Stationary updates, so a held finger keeps the last
                // direction and magnitude.
                if (touch.phase == TouchPhase.Moved)
                {
                    Vector3 currentPos = cam.ScreenToWorldPoint(touch.position);
                    Vector2 pos = currentPos - startPos;
                    _lastDirection = pos.normalized;
                    _lastMagnitude = pos.magnitude;
                    if (_lastMagnitude > radius)
                    {
                        pos = _lastDirection * radius;
                    }

                    // Magnitude is scaled by radius and capped at 1, so radius must be above zero.
                    // E.g. radius 2 and offset (3, 4): length 5 clamps the stick to (1.2, 1.6)
                    // with magnitude 1, while offset (0.6, 0.8) gives 0.5.
                    _lastMagnitude = Mathf.Min(1, _lastMagnitude / radius);

                    stickTop.localPosition = pos;
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    stickTop.localPosition = Vector3.zero;
                    lastFinger = -1;

                    _lastMagnitude = 0;
                    _lastDirection = Vector3.zero;

                    StartCoroutine(FadeOut());
                }
            }

        }
    }
}

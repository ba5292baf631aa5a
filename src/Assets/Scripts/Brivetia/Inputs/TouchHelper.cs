/*
 * Collects per-finger touch histories each frame and broadcasts them to subscribers. Update turns
 * every non-stationary touch, and optionally the left mouse button as finger 999, into a
 * TouchInfo. It records that in the finger's GestureData and then calls OnTouchUpdate with the
 * finger id and the record. A Began phase starts a fresh record and later phases append to it; the
 * record stays after the lift until the same id begins again. The helper is a lazily created
 * singleton that survives scene loads and can host GestureRecogniser components that RemoveMe
 * tears down with it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Brivetia.Inputs
{
    /// <summary>
    /// One finger's gesture from press to lift: history holds every recorded sample in order,
    /// firstTouch and lastTouch copy its ends, and TouchHelper keeps historyCount equal to its
    /// length.
    /// </summary>
    public class GestureData
    {
        public float startTime;
        /// <summary>
        /// Time.time of the latest sample; startTime is the time of the Began sample.
        /// </summary>
        public float finalTime;
        public List<TouchInfo> history;
        public TouchInfo firstTouch;
        public TouchInfo lastTouch;
        public int historyCount;

        public GestureData(float startTime)
        {
            this.startTime = startTime;
            history = new List<TouchInfo>();
        }
    }

    public class TouchHelper : MonoBehaviour
    {
        public delegate void TouchUpdateHandler(int fingerId, GestureData data);

        /// <summary>
        /// Keyed by finger id; only Began creates an entry, so a Moved or Ended for an unknown id
        /// is dropped.
        /// </summary>
        private Dictionary<int, GestureData> touchHistory = new Dictionary<int, GestureData>();
        private List<GestureRecogniser> recognisers = new List<GestureRecogniser>();

        private static TouchHelper _instance;

        /// <summary>
        /// Set by RemoveMe so Update stops before Destroy takes effect at the end of the frame.
        /// </summary>
        private bool destroying = false;

        TouchUpdateHandler _OnTouchUpdate;

        public bool simulateTouchWithMouse = true;


        public event TouchUpdateHandler OnTouchUpdate
        {
            add
            {
                // Ignores a handler that is already subscribed, so each handler runs at most once
                // per update and one removal detaches it.
                if (_OnTouchUpdate == null || !_OnTouchUpdate.GetInvocationList().Contains(value))
                {
                    _OnTouchUpdate += value;
                }
            }
            remove
            {
                _OnTouchUpdate -= value;
            }
        }


        public static bool hasInstance
        {
            get
            {
                return _instance != null;
            }
        }

        public static TouchHelper instance
        {
            get
            {
                // Created on first access on its own GameObject that survives scene loads;
                // AddComponent runs Awake while _instance is still null, so the new helper does
                // not remove itself.
                if (_instance == null)
                {
                    GameObject g = new GameObject("TouchHelper");
                    _instance = g.AddComponent<TouchHelper>();
                    DontDestroyOnLoad(g);
                }
                return _instance;
            }
        }

        void OnApplicationQuit()
        {
            RemoveMe();
        }

        void Awake()
        {
            // Any helper other than the current instance removes itself and its GameObject.
            if (_instance != null && _instance != this)
            {
                RemoveMe();
            }
        }

        void Update()
        {
            if (destroying)
                return;

            // Actual touches
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];
                // Stationary frames are skipped, so handlers only see Began, Moved, Ended and
                // Canceled.
                if (touch.phase == TouchPhase.Stationary)
                {
                    continue;
                }

                TouchInfo info = new TouchInfo
                {
                    phase = touch.phase,
                    fingerId = touch.fingerId,
                    position = touch.position,
                    deltaTime = touch.deltaTime,
                    deltaPosition = touch.deltaPosition,
                    tapCount = touch.tapCount
                };

                switch (info.phase)
                {
                    case TouchPhase.Began:
                        GestureData newDat = new GestureData(Time.time);
                        newDat.firstTouch = info;
                        newDat.lastTouch = info;
                        newDat.historyCount = 1;
                        newDat.finalTime = Time.time;

                        // A new Began replaces any earlier record for the same finger id,
                        // discarding the previous press's history.
                        touchHistory[info.fingerId] = newDat;
                        touchHistory[info.fingerId].history.Add(info);
                        break;

                    case TouchPhase.Moved:
                        if (touchHistory.ContainsKey(info.fingerId))
                        {
                            GestureData prev = touchHistory[info.fingerId];
                            // Delta is measured from the last recorded sample rather than the last
                            // frame, so it spans skipped stationary frames; e.g. last at (100, 50)
                            // and now (130, 50) give (30, 0).
                            info.deltaPosition = touch.position - prev.lastTouch.position;
                            prev.lastTouch = info;
                            prev.historyCount++;
                            prev.history.Add(info);
                            prev.finalTime = Time.time;
                        }

                        break;

                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        if (touchHistory.ContainsKey(info.fingerId))
                        {
                            GestureData prev = touchHistory[info.fingerId];
                            prev.lastTouch = info;
                            prev.historyCount++;
                            prev.history.Add(info);
                            prev.finalTime = Time.time;
                        }

                        break;
                }

                // Update handlers
                if (_OnTouchUpdate != null)
                {
                    // Make sure the recording exists. Sometimes bugs happen (e.g. when app is quit even when 
                    // device is still being scrolled through recognisers) where we don't catch the ENDED event
                    // the closest thing we can do is just skip the handling since we don't have info about this event
                    if (touchHistory.ContainsKey(info.fingerId))
                    {
                        // Handlers receive the shared GestureData object, which the next sample
                        // for this finger will change.
                        _OnTouchUpdate(info.fingerId, touchHistory[info.fingerId]);
                    }
                }
            }

            // Simulated touch
            if (simulateTouchWithMouse)
            {
                // The mouse acts as finger 999 and fills only position and phase; deltaPosition is
                // set only for moves.
                TouchInfo info = new TouchInfo
                {
                    fingerId = 999,
                    position = Input.mousePosition,
                };

                bool doCallback = false;

                if (Input.GetMouseButtonDown(0))
                {
                    doCallback = true;
                    info.phase = TouchPhase.Began;
                    GestureData newDat = new GestureData(Time.time);
                    newDat.firstTouch = info;
                    newDat.lastTouch = info;
                    newDat.historyCount = 1;
                    newDat.history.Add(info);
                    newDat.finalTime = Time.time;
                    touchHistory[999] = newDat;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    doCallback = true;
                    info.phase = TouchPhase.Ended;
                    if (touchHistory.ContainsKey(999))
                    {
                        GestureData prev = touchHistory[999];
                        prev.lastTouch = info;
                        prev.historyCount++;
                        prev.history.Add(info);
                        prev.finalTime = Time.time;
                    }
                }
                else
                {
                    if (touchHistory.ContainsKey(999))
                    {
                        GestureData prev = touchHistory[999];
                        TouchInfo lastInfo = prev.history[prev.history.Count - 1];
                        // Sometimes even if the touch is ended, the lastInfo is set to MOVED...
                        if (lastInfo.phase != TouchPhase.Ended)
                        {
                            if ((Vector2)Input.mousePosition != prev.history[prev.history.Count - 1].position)
                            {
                                doCallback = true;
                                info.phase = TouchPhase.Moved;
                                info.deltaPosition = info.position - lastInfo.position;
                                prev = touchHistory[999];
                                prev.lastTouch = info;
                                prev.historyCount++;
                                prev.history.Add(info);
                                prev.finalTime = Time.time;
                            }
                        }
                    }
                }

                // Update handlers
                if (_OnTouchUpdate != null && doCallback && touchHistory.ContainsKey(info.fingerId))
                {
                    _OnTouchUpdate(info.fingerId, touchHistory[info.fingerId]);
                }

            }
        }

        public T AddRecogniser<T>() where T : GestureRecogniser
        {
            // The type constraint already requires a GestureRecogniser, so this check only rejects
            // GestureRecogniser itself. The component goes on this persistent GameObject and
            // subscribes in its own Start.
            if (typeof(T).IsSubclassOf(typeof(GestureRecogniser)))
            {
                GestureRecogniser r = gameObject.AddComponent(typeof(T)) as GestureRecogniser;
                recognisers.Add(r);
                return r as T;
            }

            return null;
        }

        public void RemoveRecogniser(GestureRecogniser r)
        {
            // Unsubscribes and stops tracking the recogniser but leaves the component on the
            // GameObject.
            r.RemoveHandlers();
            recognisers.Remove(r);
        }

        public void RemoveMe()
        {
            // Clearing _instance makes hasInstance false, so later OnDestroy calls in recognisers
            // and Joystick skip unsubscribing instead of creating a new helper.
            destroying = true;
            if (_instance == this)
                _instance = null;

            foreach (GestureRecogniser r in recognisers)
            {
                r.RemoveHandlers();
                Destroy(r);
            }

            recognisers = null;
            Destroy(gameObject);
        }
    }
}

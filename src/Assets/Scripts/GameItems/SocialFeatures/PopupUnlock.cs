/*
 * Shows a slide-in unlock banner and queues further banners so that only one plays at a time.
 * AddToQueue starts the Show coroutine on the lazily created singleton when it is idle and
 * otherwise appends to the static queue. Show picks the background by type, eases the banner in,
 * holds it, eases it out, then clears _isShowing and starts the next queued item. Timing uses
 * Time.realtimeSinceStartup, so the animation keeps running when Time.timeScale is changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Brivetia.Animation;
using Brivetia.Utilities;
using System.Collections.Generic;

public class PopupUnlock : MonoBehaviour
{
    /// <summary>
    /// Created on first access to instance and kept across scene loads, so every caller shares one
    /// banner.
    /// </summary>
    static PopupUnlock _instance;

    [Header("Component References")]
    [SerializeField] RawImage _imgBg;
    [SerializeField] RawImage _imgIcon;

    [Header("Image References")]
    [SerializeField] Texture2D _texBgCollectible;
    [SerializeField] Texture2D _texBgItem;
    [SerializeField] Texture2D _texBgPlaces;

    [SerializeField] Texture2D _texPlacesPortal;
    [SerializeField] Texture2D _texPlacesLilipad;

    [Header("Animation settings")]
    [SerializeField] float durationAnimAppear;
    [SerializeField] float durationStay;
    [SerializeField] float durationAnimHide;

    public enum PopupUnlockType
    {
        Collectible,
        Item,
        Places
    }

    public class PopupUnlockQueueItem
    {
        public PopupUnlockType type;
        public Texture2D texture;

        public PopupUnlockQueueItem(PopupUnlockType type, Texture2D texture)
        {
            this.type = type;
            this.texture = texture;
        }
    }

    /// <summary>
    /// Static, so queued items outlive the instance field; it is only filled while a banner is on
    /// screen.
    /// </summary>
    static Queue<PopupUnlockQueueItem> _queue = new Queue<PopupUnlockQueueItem>();
    /// <summary>
    /// Set as Show's first statement, before its first yield, so a second AddToQueue in the same
    /// frame already sees it as true and queues.
    /// </summary>
    bool _isShowing;

    public static PopupUnlock instance
    {
        get
        {
            if (_instance == null)
            {
                // Loads the prefab from Resources and clones it; the clone is what later calls
                // use.
                var prefab = Resources.Load<PopupUnlock>("Prefabs/GUI/PopupUnlock");
                _instance = Instantiate(prefab) as PopupUnlock;
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    public static void AddToQueue(PopupUnlockType type, Texture2D tex)
    {
        var queueItem = new PopupUnlockQueueItem(type, tex);
        // StartCoroutine runs Show synchronously up to its first yield, so _isShowing is already
        // true when this call returns.
        if (!instance._isShowing)
        {
            instance.StartCoroutine(instance.Show(queueItem));
        }
        else
        {
            _queue.Enqueue(queueItem);
        }
    }

    /// <summary>
    /// Queues the two Places banners only while neither Level 5 variant is stored as completed, so
    /// it has an effect only if called before that completion is saved.
    /// </summary>
    public static void ProcessLevelComplete(string level)
    {
        if (level == "Level 5" || level == "Level 5 Easy")
        {
            if (!PlayerPrefsX.GetBool("Level 5Completed", false) && !PlayerPrefsX.GetBool("Level 5 EasyCompleted", false))
            {
                AddToQueue(PopupUnlockType.Places, instance._texPlacesLilipad);
                // The Lilipad banner is shown first and the Portal banner waits in the queue.
                AddToQueue(PopupUnlockType.Places, instance._texPlacesPortal);
            }
        }
    }

    System.Collections.IEnumerator Show(PopupUnlockQueueItem item)
    {
        _isShowing = true;

        this._imgIcon.texture = item.texture;

        switch (item.type)
        {
            case PopupUnlockType.Collectible:
                this._imgBg.texture = this._texBgCollectible;
            break;
            case PopupUnlockType.Item:
                this._imgBg.texture = this._texBgItem;
            break;
            case PopupUnlockType.Places:
                this._imgBg.texture = this._texBgPlaces;
            break;
        }

        float startTime = Time.realtimeSinceStartup;
        // Half the background height; e.g. a height of 200 gives yHide 100, yAppear -100 and
        // yChange -200 for the appear phase.
        float yHide = this._imgBg.rectTransform.sizeDelta.y / 2;
        float yAppear = -yHide;
        float yChange = yAppear - yHide;

        float t;
        while ((t= Time.realtimeSinceStartup - startTime) < durationAnimAppear)
        {
            // Passes the eased value from start yHide with change yChange at elapsed t.
            this._imgBg.rectTransform.anchoredPosition = GeneralUtilities.Y(this._imgBg.rectTransform.anchoredPosition, Easing.easeOutExpo(yHide, yChange, t, durationAnimAppear));
            
            yield return 0;
        }
        
        // Snaps to the exact end value, because the loop exits before t reaches the full duration.
        this._imgBg.rectTransform.anchoredPosition = GeneralUtilities.Y(this._imgBg.rectTransform.anchoredPosition, yAppear);

        startTime = Time.realtimeSinceStartup;
        while ((t = Time.realtimeSinceStartup - startTime) < durationStay)
        {
            yield return 0;
        }

        startTime = Time.realtimeSinceStartup;
        // Reverses the change, e.g. +200 from -100, so the hide phase mirrors the appear phase.
        yChange = yHide - yAppear;
        while ((t = Time.realtimeSinceStartup - startTime) < durationAnimHide)
        {
            this._imgBg.rectTransform.anchoredPosition = GeneralUtilities.Y(this._imgBg.rectTransform.anchoredPosition, Easing.easeOutExpo(yAppear, yChange, t, durationAnimHide));

            yield return 0;
        }

        this._imgBg.rectTransform.anchoredPosition = GeneralUtilities.Y(this._imgBg.rectTransform.anchoredPosition, yHide);

        _isShowing = false;

        // Chains to the next item only after the current one has ended, which keeps the banners in
        // order and never overlapping.
        if (_queue.Count > 0)
        {
            ProcessQueue();
        }
    }

    void ProcessQueue()
    {
        var queueItem = _queue.Dequeue();
        StartCoroutine(Show(queueItem));
    }
}

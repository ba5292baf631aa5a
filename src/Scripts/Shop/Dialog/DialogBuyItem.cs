/*
 * Runs a yes/no purchase prompt. Show resets the dialog to zero scale, picks the question by item
 * type and starts Popup, which grows the bubble, then the pay button, then the cancel button.
 * Button clicks and Escape report the choice through OnDecision. Hide runs Disappear, which
 * shrinks and deactivates the dialog. OnActiveChange reports true when the popup begins and false
 * after the shrink.
 */
using System.Collections;
using Brivetia.Animation;
using Brivetia.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class DialogBuyItem : MonoBehaviour {
    public Transform bubble;
    public Text txt;
    public Button btnPay;
    public Button btnNah;

    /// <summary>
    /// Rest scales captured in Awake; Show zeroes the live scales, so these are the tween targets.
    /// </summary>
    private Vector3 bubbleScale;
    private Vector3 btnPay_scale;

    private bool _active;

    /// <summary>
    /// Id of the running shrink tween, or -1 when none is running.
    /// </summary>
    private int disappearTween = -1;

    public delegate void DialogBuyDecisionDelegate(bool pay);

    public event DialogBuyDecisionDelegate OnDecision;

    public delegate void DialogBuyActiveDelegate(bool active);

    public event DialogBuyActiveDelegate OnActiveChange;

    void Awake() {
        bubbleScale = bubble.localScale;
        btnPay_scale = btnPay.transform.localScale;

        btnPay.onClick.AddListener(() => {
            if (OnDecision != null) {
                OnDecision(true);
            }
        });
        btnNah.onClick.AddListener(() => {
            if (OnDecision != null) {
                OnDecision(false);
            }
        });

        // Listeners and rest scales are set up before the dialog hides itself until Show is
        // called.
        gameObject.SetActive(false);
    }

    void Update() {
        // _active is set only at the end of Popup and cleared at the start of Disappear, so Escape
        // is ignored while the dialog shows up or hides.
        if (_active) {
            if (cInput.GetButtonDown("Escape")) {
                OnDecision(false);
            }
        }
    }

    public void Show(ShopItem info, string itemName) {
        // Cancels a pending hide: stopping the shrink tween and the Disappear coroutine keeps a
        // quick Show after Hide from shrinking or deactivating the new dialog.
        Tweener.StopTween(disappearTween);
        StopAllCoroutines();

        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        txt.gameObject.SetActive(false);
        // Every part starts at zero so Popup can grow it; the text stays hidden until the bubble
        // tween completes.
        btnPay.transform.localScale = btnNah.transform.localScale = bubble.localScale = Vector3.zero;
        var type = info.itemType;

        // Dyes, equipment and non-main themes read "buy the X?", main themes "buy X?"; any other
        // type leaves the previous text in place.
        if (type.IsIn(ItemType.Dye, ItemType.Equipment)) {
            txt.text = "Would you like to buy the " + itemName + "?";
        }
        else if (type == ItemType.Theme) {

            var theme = info as ShopItemTheme;

            if (theme.themeType == ThemeType.Main) {
                txt.text = "Would you like to buy " + itemName + "?";
            }
            else {
                txt.text = "Would you like to buy the " + itemName + "?";
            }
        }

        StartCoroutine(Popup());
    }

    public void Hide() {
        StartCoroutine(Disappear());
    }

    IEnumerator Disappear() {
        _active = false;

        disappearTween = Tweener.Tween(transform.localScale, Vector3.zero, (val, data) => {
            transform.localScale = val;
        }, duration: .4f, easing: EaseType.OutExpo, complete: (object data) => {
            disappearTween = -1;
        }, realTime: true);

        // Waits just past the 0.4 s tween before reporting and deactivating, so the shrink
        // finishes on screen.
        yield return new WaitForSeconds(.41f);

        if (OnActiveChange != null) {
            OnActiveChange(false);
        }

        gameObject.SetActive(false);
    }

    IEnumerator Popup() {

        if (OnActiveChange != null) {
            OnActiveChange(true);
        }

        Tweener.Tween(Vector3.zero, bubbleScale, (val, data) => {
            bubble.transform.localScale = val;
        }, duration: .4f, easing: EaseType.OutExpo, complete: (object data) => {
            txt.gameObject.SetActive(true);
        }, realTime: true);

        yield return new WaitForSeconds(.4f);

        Tweener.Tween(Vector3.zero, btnPay_scale, (val, data) => {
            btnPay.transform.localScale = val;
        }, duration: .6f, easing: EaseType.OutExpo, realTime: true);

        yield return new WaitForSeconds(.3f);

        // The cancel button also grows to the pay button's rest scale, starting 0.3 s after it, so
        // the two tweens overlap.
        Tweener.Tween(Vector3.zero, btnPay_scale, (val, data) => {
            btnNah.transform.localScale = val;
        }, duration: .6f, easing: EaseType.OutExpo, realTime: true);

        // Set when the last tween starts rather than when it ends, so Escape works about 0.7 s
        // (0.4 + 0.3) after Show.
        _active = true;
    }

}

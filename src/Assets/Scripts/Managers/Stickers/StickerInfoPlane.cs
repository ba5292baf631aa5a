/*
 * Information plane that takes a fixed scale and hides itself at Start; clicking it, or a Hide
 * call on Escape, plays a sound and hides it again.
 */
using UnityEngine;
using Brivetia.Managers;

public class StickerInfoPlane : MonoBehaviour {

    public AudioClip sfx_Clicked;

    void Start()
    {
        gameObject.transform.localScale = new Vector3(1.591025f, 0.86f, 1f);
        gameObject.SetActive(false);
    }

    void OnMouseUp()
    {
        Hide();
    }

    public void Hide()
    {
        AudioManager.Instance.PlayAudioClip(sfx_Clicked);
        gameObject.SetActive(false);
    }
}

/*
 * Sticker button that grows by newScaleSize on every axis while the mouse is over it. When
 * clicked, it plays a sound and shows the tagged information plane with this sticker's Information
 * texture.
 */
using UnityEngine;
using Brivetia.Managers;

public class DisplayInformation : MonoBehaviour {

    bool _isHover = false;
    public float newScaleSize;

    public GameObject StickerInformationPlane;
    public AudioClip sfx_Clicked;
    public Texture2D Information;
    public bool IsActive = false;

    void Start()
    {
        StickerInformationPlane = GameObject.FindGameObjectWithTag("Sticker Information");
    }

    void OnMouseOver()
    {
        // OnMouseOver fires every frame while hovered, so the flag limits the growth to once.
        // Example: scale 1 with newScaleSize 0.2 gives 1.2, and OnMouseExit returns it to 1.
        if (!_isHover)
        {
            gameObject.transform.localScale = transform.localScale + new Vector3(newScaleSize, newScaleSize, newScaleSize);
        }
        _isHover = true;
    }

    void OnMouseUp()
    {
        AudioManager.Instance.PlayAudioClip(sfx_Clicked);
        StickerInformationPlane.SetActive(true);
        StickerInformationPlane.renderer.material.mainTexture = Information;
    }

    void OnMouseExit()
    {
        gameObject.transform.localScale = transform.localScale - new Vector3(newScaleSize, newScaleSize, newScaleSize);
        _isHover = false;
    }
}

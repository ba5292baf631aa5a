/*
 * Drives a 3D button on the main-menu information panel through Unity's mouse callbacks. Hovering
 * enlarges it once by newScaleSize and swaps in the hover texture. Leaving restores the stored
 * scale and the normal texture. Releasing the mouse plays a sound, then pages the panel left or
 * right or closes it. ClickMouse lets keyboard navigation trigger the same release path.
 */
using UnityEngine;
using Brivetia.Managers;

public class InfoPanel_Button : MonoBehaviour {
    public enum e_PanelButtonType {
        LEFT_BUTTON,
        RIGHT_BUTTON,
        QUIT

    }

    public e_PanelButtonType PanelButtonType;
    public bool IsHover = false;
    public Vector3 OriginalScale;
    public Texture2D Normal;
    public Texture2D Hover;
    public Texture2D Clicked;
    public float newScaleSize;

    public AudioClip sfx_Clicked;
    public AudioClip sfx_Hover;

    public bool IsActive = false;
    public UI_MainMenuInformation InformationPanel;

    // Use this for initialization
    void Start() {
        // The starting scale is captured so OnMouseExit can undo the hover growth exactly.
        OriginalScale = gameObject.transform.localScale;
        if (Normal != null) {
            renderer.material.mainTexture = Normal;
        }
    }

    void OnMouseOver() {
        // OnMouseOver runs every frame while hovered, so the IsHover guard keeps the scale from
        // growing and the sound from repeating each frame.
        if (!IsHover) {
            gameObject.transform.localScale = transform.localScale + new Vector3(newScaleSize, newScaleSize, newScaleSize);
            AudioManager.Instance.PlayAudioClip(sfx_Hover);
        }
        IsHover = true;
        renderer.material.mainTexture = Hover;
    }

    private void OnMouseUp() {
        renderer.material.mainTexture = Clicked;
        AudioManager.Instance.PlayAudioClip(sfx_Clicked);
        switch (PanelButtonType) {
            case e_PanelButtonType.LEFT_BUTTON:
            InformationPanel.DecreaseTextureIndex();
            break;
            case e_PanelButtonType.RIGHT_BUTTON:
            InformationPanel.IncreaseTextureIndex();
            break;
            // Any type other than the two arrows, i.e. QUIT, closes the panel.
            default:
            InformationPanel.QuitPanel();
            break;
        }
    }

    void OnMouseExit() {
        gameObject.transform.localScale = OriginalScale;
        IsHover = false;
        renderer.material.mainTexture = Normal;
        gameObject.transform.localScale = OriginalScale;
    }

    public void ClickMouse() {
        OnMouseUp();
    }
}

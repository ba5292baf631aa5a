/*
 * Turns a GUITexture into a left or right arrow for the instructions panel. Each frame it
 * hit-tests the mouse and slightly enlarges itself while hovered. On a left click it plays a sound
 * and steps the panel's texture index back or forward. The hover scale is computed once in Start
 * from the starting scale.
 */
using UnityEngine;
using Brivetia.Managers;

public class InfoPanel2D_Button : MonoBehaviour {
    public e_InfoButtonType ButtonType;
    public UI_Instructions MainPanel;
    public AudioClip clicked;

    private Vector3 _mouseOverSize;
    private Vector3 _originalSize;

    private void Start() {
        _originalSize = transform.localScale;
        // Only x and y grow, by 0.02 each; z keeps its original value.
        _mouseOverSize = _originalSize + new Vector3(0.02f, 0.02f, 0);
    }

    // Update is called once per frame
    void Update() {
        if (guiTexture.HitTest(Input.mousePosition)) {
            transform.localScale = _mouseOverSize;

            // This only fires while the pointer is over the texture, because it sits inside the
            // hit test.
            if (Input.GetMouseButtonDown(0)) {
                AudioManager.Instance.PlayAudioClip(clicked);
                switch (ButtonType) {
                    case e_InfoButtonType.LEFT: {
                        MainPanel.DecreaseTextureIndex();
                    }
                    break;
                    case e_InfoButtonType.RIGHT: {
                        MainPanel.IncreaseTextureIndex();
                    }
                    break;
                }
            }
        } else {
            transform.localScale = _originalSize;
        }
    }

    public enum e_InfoButtonType {
        LEFT,
        RIGHT
    }
}

/*
 * Keeps a single panel that pages through instruction textures on a 3D plane. It fills text fields
 * with the key bindings for the current page. Increase and Decrease wrap around the list. Escape
 * or QuitPanel hides the panel and returns it to the first page. Awake hides it, so Update and its
 * Escape check only run once something activates it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Brivetia.Managers;

public class UI_MainMenuInformation : MonoBehaviour {
    public Texture2D[] textureList;
    public GameObject InformationPanel;

    public int textureIndex = 0;

    public Text txUp;
    public Text txLeft;
    public Text txDown;
    public Text txRight;
    public Text txJump;
    public Text txSlide;

    public GameObject LeftButton;
    public GameObject RightButton;

    public static UI_MainMenuInformation Instance { get; private set; }

    void Awake() {
        if (Instance) {
            Destroy(this.gameObject);
        }
        Instance = this;

        // Scale is reset to one and the panel starts hidden.
        transform.localScale = new Vector3(1, 1, 1);
        gameObject.SetActive(false);
    }

    void Update() {
        if (cInput.GetButtonDown("Escape")) {
            AudioManager.Instance.PlayAudioClip(Resources.Load<AudioClip>("Audio/SFX/Wrong"));
            QuitPanel();
        }
    }

    public void SetTextureList(Texture2D[] texture2DList) {
        textureList = texture2DList;

        // textureIndex is normally 0 here because QuitPanel resets it, which matches the page-0
        // labels set next.
        InformationPanel.renderer.material.mainTexture = textureList[textureIndex];
        UpdateControls(0);
    }

    public void IncreaseTextureIndex() {
        // Wraps from the last page to 0; with 3 pages, 2 becomes 0.
        if (textureIndex == textureList.Length - 1) {
            textureIndex = 0;
        } else {
            textureIndex++;
        }

        InformationPanel.renderer.material.mainTexture = textureList[textureIndex];
        UpdateControls(textureIndex);
    }

    public void DecreaseTextureIndex() {
        if (textureIndex == 0) {
            // Wraps from the first page to the last; with 3 pages, 0 becomes 2.
            textureIndex = textureList.Length - 1;
        } else {
            textureIndex--;
        }

        InformationPanel.renderer.material.mainTexture = textureList[textureIndex];
        UpdateControls(textureIndex);
    }

    private void UpdateControls(int ind) {
        LeftButton.SetActive(true);
        RightButton.SetActive(true);
        // With a single page the arrows are hidden, and ind -1 falls to the default case, which
        // clears every label.
        if (textureList.Length == 1) {
            LeftButton.SetActive(false);
            RightButton.SetActive(false);
            ind = -1;
        }

        // Page 0 shows the Tempo bindings and page 1 the Chubbs bindings; any later page clears
        // the labels. The key names Semicolon and Quote are shown as their symbols.
        switch (ind) {
            case 0:
            txUp.text = cInput.GetText("Tempo Up");
            txDown.text = cInput.GetText("Tempo Down");
            txLeft.text = cInput.GetText("Tempo Left");
            txRight.text = cInput.GetText("Tempo Right");
            txJump.text = cInput.GetText("Tempo Jump");
            txSlide.text = cInput.GetText("Tempo Slide");
            break;

            case 1:
            txUp.text = cInput.GetText("Chubbs Up");
            txDown.text = cInput.GetText("Chubbs Down").Replace("Semicolon", ";");
            txLeft.text = cInput.GetText("Chubbs Left");
            txRight.text = cInput.GetText("Chubbs Right").Replace("Quote", "'");
            txJump.text = cInput.GetText("Chubbs Jump");
            txSlide.text = cInput.GetText("Chubbs Slide");
            break;

            default:
            txUp.text = txDown.text = txLeft.text = txRight.text = txJump.text = txSlide.text = string.Empty;
            break;
        }
    }

    public void QuitPanel() {
        textureIndex = 0;
        gameObject.SetActive(false);
    }
}

/*
 * Pages through instruction pictures. The next and previous buttons cycle through textureList,
 * wrapping at both ends, and each step plays the click sound, swaps the picture and refreshes the
 * key labels. Page 0 shows Tempo's bound keys read from cInput, page 1 shows Chubbs's, and any
 * other page blanks them.
 */
using UnityEngine;
using UnityEngine.UI;
using Brivetia.Managers;

public class UI_Instructions : MonoBehaviour
{
    public RawImage image;
    public Texture2D[] textureList;
    public int textureIndex;
    public AudioClip sfxClick;

    //controls
    public Text txUp, txDown, txLeft, txRight, txJump, txSlide;

    public void Start()
    {
        // Start fills in Tempo's keys whatever textureIndex holds, and it does not set the image.
        UpdateControls(0);
    }

    public void Close()
    {
        if (sfxClick)
        {
            AudioManager.Instance.PlayAudioClip(sfxClick, 1);
        }
        // Closing returns the game to the PAUSE state.
        Level_Manager.Instance.ChangeGameState(e_GameState.PAUSE);
    }

    public void IncreaseTextureIndex()
    {
        if (sfxClick)
        {
            AudioManager.Instance.PlayAudioClip(sfxClick, 1);
        }
        // With three textures, index 2 wraps to 0.
        if (textureIndex == (textureList.Length - 1))
        {
            textureIndex = 0;
        }
        else
        {
            textureIndex++;
        }
        image.texture = textureList[textureIndex];
        UpdateControls(textureIndex);
    }

    public void DecreaseTextureIndex()
    {
        if (sfxClick)
        {
            AudioManager.Instance.PlayAudioClip(sfxClick, 1);
        }
        if (textureIndex == 0)
        {
            // Going back from 0 wraps to the last index, for example 2 with three textures.
            textureIndex = textureList.Length - 1;
        }
        else
        {
            textureIndex--;
        }
        image.texture = textureList[textureIndex];
        UpdateControls(textureIndex);
    }

    void UpdateControls(int ind)
    {
        switch (ind)
        {
            case 0: // Tempo
                txUp.text = cInput.GetText("Tempo Up");
                txDown.text = cInput.GetText("Tempo Down");
                txLeft.text = cInput.GetText("Tempo Left");
                txRight.text = cInput.GetText("Tempo Right");
                txJump.text = cInput.GetText("Tempo Jump");
                txSlide.text = cInput.GetText("Tempo Slide");
                break;
            case 1: // Chubbs
                txUp.text = cInput.GetText("Chubbs Up");
                // Shows the punctuation symbol in place of the key name that cInput returns.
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
}

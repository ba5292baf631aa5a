/*
 * Sticker gallery screen. On Start each listed sticker is shown only if its saved flag, keyed by
 * the object's name plus "Sticker Collected", is true. Escape first closes an open information
 * plane; otherwise, if no load is in progress, it plays a sound and loads the level select scene.
 */
using UnityEngine;
using Brivetia.Managers;

public class CollectiblesManager : MonoBehaviour {

    /// <summary>
    /// Stickers to Unlock!
    /// </summary>
    public GameObject[] StickersList;
    public StickerInfoPlane stickInfoPlane;

    # region private values

    void Start()
    {
        for (int i = 0; i < StickersList.Length; i++)
        {
            if (PlayerPrefsX.GetBool(StickersList[i].name + "Sticker Collected"))
            {
                StickersList[i].SetActive(true);
            }
            else
            {
                StickersList[i].SetActive(false);
            }
        }
    }

    void Update()
    {
        if (cInput.GetButtonDown("Escape"))
        {
            // Off Sticker Information Plane if its visible.
            if (stickInfoPlane.gameObject.activeSelf)
            {
                stickInfoPlane.Hide();
            }
            else
            {
                if (!LoadScreen.IsBusy)
                {
                    AudioManager.Instance.PlayAudioClip(Resources.Load<AudioClip>("Audio/SFX/Wrong"));
                    LoadScreen.Instance.LoadLevel("Level Select", false);
                }
            }


        }
    }

    #endregion
}

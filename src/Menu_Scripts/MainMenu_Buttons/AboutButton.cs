using UnityEngine;
using Brivetia.Managers;

public class AboutButton : MonoBehaviour 
{
    public GameObject PlaneInformation;
    public Texture2D[] TextureList;     //For the list of textures/maps that pop up when you are about to purchase them.


    public AudioClip sfxClicked;
    
    public bool IsCreditsButton;

	public void About()
	{

        // The options panel is closed first so it does not stay over the credits or the info
        // panel.
        if (GlobalOptions.Instance.Visible) { GlobalOptions.Instance.ShowHide(); }
		AudioManager.Instance.PlayAudioClip(sfxClicked);
        
        if (IsCreditsButton)
        {
            // The credits button loads its scene and never opens the info panel.
            LoadScreen.Instance.LoadLevel("Credits", true);
            return;
        }

        //Activate map informmation
        PlaneInformation.SetActive(true);
        PlaneInformation.GetComponent<UI_MainMenuInformation>().SetTextureList(TextureList);
	}

	public void ClickMouse()
	{
		About();
	}
}

/*
 * Draws an immediate-mode GUI drop-down for picking a survival theme of one ThemeType: block, sky
 * or floor. Awake fills parallel lists of option names and item indexes from ItemManager and
 * selects the entry matching the value stored in SurvivalSettings. OnGUI scales to a 1280x768
 * reference, draws the toggle arrow, the current-choice button and an outlined title, then calls
 * createDropDownList. A click in the open list stores the new choice in SurvivalSettings through
 * setTextures and asks the scene's AreaSettings to refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using Brivetia.Managers;

public class DropDownList : MonoBehaviour {
	
	public Vector2 ScrollPos;
	public GUISkin guiSkin;
	private float originalWidth, originalHeight;
	public Rect startPosition;
	
	public ThemeType themeType;
	public int numOfElements;
	/// <summary>
	/// Parallel to optionItemIndexes: position i in both lists describes the same theme.
	/// </summary>
	public List<string> optionNames;
	/// <summary>
	/// Holds each option's item index, which is the value cast to and from the SurvivalSettings
	/// enums.
	/// </summary>
	public List<int> optionItemIndexes;
	/// <summary>
	/// An index into the two lists, not an item index.
	/// </summary>
	public int selectedIndex;
	public bool listActive;
	
	public GUIStyle mainButtonStyle; 
	
	public Texture2D arrowUp, arrowDown, RopeBackground;

	public AudioClip sfx_ActivateSelection;
	public AudioClip sfx_Clicked;
	
	public float buttonWidth;
	
    
    void Awake(){
        originalWidth = 1280; // define here the original resolution
        originalHeight = 768;        // you used to create the GUI contents 
		listActive = false;
		// Items are appended, so the lists keep any entries that were already in them.
		List<ShopItemTheme> items = ItemManager.instance.GetAvailableThemes(themeType);
		
		numOfElements = items.Count;
		for(int i = 0; i < numOfElements; i++)
		{
			optionNames.Add(items[i].shortName);
			optionItemIndexes.Add(items[i].itemIndex);
		}
		
		int selected = 0;
		
		if(themeType == ThemeType.Block)
		{
			selected = (int) SurvivalSettings.GetBlockType();
		}
		else if(themeType == ThemeType.Sky)
		{
			selected = (int) SurvivalSettings.GetSkyType();
		}
		else if(themeType == ThemeType.Floor)
		{
			selected = (int) SurvivalSettings.GetFloorType();
		}
		
		// Maps the stored enum value to a list position; if no entry matches, selectedIndex keeps
		// its previous value.
		for(int i = 0; i < numOfElements; i++)
		{
			if(optionItemIndexes[i] == selected)
			{
				selectedIndex = i;
				break;
			}
		}
    }
	
    void OnGUI() {
        Matrix4x4 svedMat = GUI.matrix;
        
        UI_Tools.setUI_ScaleResolution(originalWidth, originalHeight);
		if(listActive)
        {
            // Rope height grows with up to three entries plus the header row; e.g. 2 options give
            // 60*3-10 = 170 and 5 options give 60*4-10 = 230.
            float h = 60 * (Mathf.Min(3, numOfElements) + 1) - 10;

            GUI.DrawTexture(new Rect(startPosition.x, startPosition.y - 75, startPosition.width, h), RopeBackground);
            if(GUI.Button(new Rect(startPosition.x + 275, startPosition.y - 75, 100, 60), arrowUp, string.Empty))
			{
				listActive = !listActive;
				AudioManager.Instance.PlayAudioClip(sfx_ActivateSelection);
			}
        }
		else 
        {
			if(GUI.Button(new Rect(startPosition.x + 275, startPosition.y - 75, 100, 60), arrowDown, string.Empty))
			{
				AudioManager.Instance.PlayAudioClip(sfx_ActivateSelection);
				listActive = !listActive;
			}
		}
		
        // Clicking the current choice toggles the list just as the arrow does.
        if (GUI.Button(new Rect(startPosition.x, startPosition.y - 75, 250, 60), optionNames[selectedIndex], mainButtonStyle))
		{
			listActive = !listActive;
			AudioManager.Instance.PlayAudioClip(sfx_ActivateSelection);
		}

        // Set after the header buttons, so those buttons use their own style and the list buttons
        // in createDropDownList use this skin.
        GUI.skin = guiSkin;
        GUI.contentColor = Color.black;

        // The eight labels below are drawn in black at 2-unit offsets around the title and the
        // white one is drawn on top, which gives the text an outline.
        float o = 2;
        GUI.Label(new Rect(startPosition.x - o, startPosition.y - 130, 500, 75), themeType.ToString());
        GUI.Label(new Rect(startPosition.x - o, startPosition.y + o - 130, 500, 75), themeType.ToString());
        GUI.Label(new Rect(startPosition.x - o, startPosition.y - o - 130, 500, 75), themeType.ToString());
        GUI.Label(new Rect(startPosition.x + o, startPosition.y - 130, 500, 75), themeType.ToString());
        GUI.Label(new Rect(startPosition.x + o, startPosition.y + o - 130, 500, 75), themeType.ToString());
        GUI.Label(new Rect(startPosition.x + o, startPosition.y - o - 130, 500, 75), themeType.ToString());
        GUI.Label(new Rect(startPosition.x, startPosition.y - o - 130, 500, 75), themeType.ToString());
        GUI.Label(new Rect(startPosition.x, startPosition.y + o - 130, 500, 75), themeType.ToString());

        GUI.contentColor = Color.white;
        GUI.Label(new Rect(startPosition.x, startPosition.y - 130, 500, 75), themeType.ToString());
		createDropDownList(startPosition);
        
        // Hands back the matrix saved at the start of OnGUI.
        UI_Tools.endUI_ScaleResolution(svedMat);
    }
	
	/// <summary>
	/// With fewer than 4 entries the view is sized to fit them (n*55.5) and has no scrollbars; with
	/// 4 or more it uses startPos as is and forces a vertical scrollbar over n*55.5 of content.
	/// </summary>
	public void createDropDownList(Rect startPos)
    {
        if (listActive)
        {
            if (numOfElements < 4)
            {
                ScrollPos = GUI.BeginScrollView(
                    new Rect(startPos.x, startPos.y, startPos.width, numOfElements * 55.5f),
                    ScrollPos, new Rect(0, 0, 0, 0),
                    false, false);

                for (var i = 0; i < numOfElements; i++)
                {
                    if (GUILayout.Button(optionNames[i], GUILayout.Width(250), GUILayout.Height(47)))
                    {
                        // The list stays open after a pick, since listActive is not changed here.
                        selectedIndex = i;
						setTextures(selectedIndex);
						AudioManager.Instance.PlayAudioClip(sfx_Clicked);
                    }
                }

                GUI.EndScrollView();
            }
            else
            {
                ScrollPos = GUI.BeginScrollView(startPos, ScrollPos,
                        new Rect(0, 0, 0, numOfElements * 55.5f), false, true);

                for (var i = 0; i < numOfElements; i++)
                {
                    if (GUILayout.Button(optionNames[i], GUILayout.Width(250), GUILayout.Height(47)))
                    {
                        selectedIndex = i;
						setTextures(selectedIndex);
						AudioManager.Instance.PlayAudioClip(sfx_Clicked);
                    }
                }

                GUI.EndScrollView();

            }
        }
    }

	/// <summary>
	/// Writes the choice to SurvivalSettings and then makes the scene's AreaSettings reapply it, so
	/// an AreaSettings object must exist in the scene.
	/// </summary>
	private void setTextures(int index)
	{
		int itemIndex = optionItemIndexes[index];
		
		if(themeType == ThemeType.Block)
		{
			SurvivalSettings.SetBlockType((e_BlockMaterial) itemIndex);
			Object.FindObjectOfType<AreaSettings>().changeBlocks();
			
			// Same rule as SurvivalMenuControl.Awake: the blocks object is shown only for item
			// index 0. SurvivalMenuControl.instance must be set.
			if(itemIndex == 0)
			{
				SurvivalMenuControl.instance.blocks.SetActive(true);
			}
			else
			{
				SurvivalMenuControl.instance.blocks.SetActive(false);
			}
		}
		else if(themeType == ThemeType.Floor)
		{
			SurvivalSettings.SetFloorTexture((e_FloorType) itemIndex);
			Object.FindObjectOfType<AreaSettings>().changeFloor();
		}
		else if(themeType == ThemeType.Sky)
		{
			SurvivalSettings.SetSkyTexture((e_SkyType) itemIndex);
			Object.FindObjectOfType<AreaSettings>().changeSky();
		}
	}
	
}

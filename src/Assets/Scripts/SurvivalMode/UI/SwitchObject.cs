/*
 * Lets one player pick a goat with left/right buttons, paired through otherSelection with a second
 * picker so both never show the same character. Each choice destroys the previous preview, spawns
 * the chosen prefab here, raises OnSwitch and saves the prefab name for that player in
 * SurvivalSettings.
 */
using UnityEngine;
using System.Collections.Generic;
using Brivetia.Managers;

public class SwitchObject : MonoBehaviour
{
	public delegate void SwitchObjectDelegate(GameObject o);
	public event SwitchObjectDelegate OnSwitch;
	
	public Rect startPosition;
	List<e_Character> listCharacters;
	public bool isPlayer1;
	GameObject[] objectList;
	GameObject currentObject;
	public GUISkin guiSkin;
	public int charaIndex;
	public int objectIndex;
	public Texture2D btn_Left;
	public Texture2D btn_Right;
	private float originalWidth;
	private float originalHeight;
	public AudioClip sfx_Clicked;
	public SwitchObject otherSelection;
	public float buttonPadX;
	public float buttonWidth;
	
	void Awake()
	{
		originalWidth = 1280f;  // define here the original resolution
		originalHeight = 768f; // you can modify these values to fit your needs
		
		// Tempo and Chubbs are always offered and Donut only once unlocked, so the list holds two
		// or three entries and the button logic depends on that count.
		listCharacters = new List<e_Character>();
		listCharacters.Add(e_Character.Tempo);
		listCharacters.Add(e_Character.Chubbs);
		if (ShopTransactions.IsCharacterUnlocked(e_Character.Donut))
			listCharacters.Add(e_Character.Donut);
		
		int len = listCharacters.Count;
		List<GameObject> objectList = new List<GameObject>(len);
		for (int i = 0; i < len; i++)
			objectList.Add(Resources.Load<GameObject>("Prefabs/Characters/Goats/" + listCharacters[i].ToString()));
		
		this.objectList = objectList.ToArray();
		
		int charaId = isPlayer1 ? SurvivalSettings.GetPlayerOne() : SurvivalSettings.GetPlayerTwo();
		// If the saved id matches no entry, objectIndex keeps its serialized value.
		for (int i = 0; i < len; i++)
		{
			if (charaId == (int)listCharacters[i])
			{
				objectIndex = i;
				break;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		setObjectActive();
	}
	
	void OnGUI()
	{
		Matrix4x4 svMat = GUI.matrix; // save current matrix
		GUI.skin = guiSkin;
		UI_Tools.setUI_ScaleResolution(originalWidth,originalHeight);
		
		GUI.Box (startPosition, objectList[objectIndex].name);
		if(GUI.Button( new Rect(startPosition.x - buttonPadX - buttonWidth / 2, startPosition.y, buttonWidth, startPosition.height), btn_Left, string.Empty)){
			// With two characters either button swaps choices with the other picker and respawns
			// its preview too.
			if(objectList.Length == 2){
				int i = objectIndex;
				objectIndex = otherSelection.objectIndex;
				otherSelection.objectIndex = i;
				otherSelection.setObjectActive();
			}else if(objectIndex <= 0){
				if(objectList.Length - 1 == otherSelection.objectIndex){
					objectIndex = objectList.Length - 2;
				}else{
					objectIndex = objectList.Length - 1;
				}
			}else if(objectIndex - 1 == otherSelection.objectIndex){
				if(objectIndex - 2 < 0){
					objectIndex = objectList.Length - 1;
				}else{
					objectIndex = objectIndex - 2;
				}
			}else{
				objectIndex--;
			}
			
			setObjectActive();
			AudioManager.Instance.PlayAudioClip(sfx_Clicked, 1);
		}
		if(GUI.Button( new Rect(startPosition.xMax + buttonPadX - buttonWidth / 2, startPosition.y, buttonWidth, startPosition.height), btn_Right, string.Empty)){
			if(objectList.Length == 2){
				int i = objectIndex;
				objectIndex = otherSelection.objectIndex;
				otherSelection.objectIndex = i;
				otherSelection.setObjectActive();
			}else if(objectIndex >= objectList.Length - 1){
				if(otherSelection.objectIndex == 0){
					objectIndex = 1;
				}else{
					objectIndex = 0;
				}
			}else if(objectIndex + 1 == otherSelection.objectIndex){
				if(objectIndex + 2 > objectList.Length - 1){
					objectIndex = 0;
				}else{
					objectIndex = objectIndex + 2;
				}
			}else{
				objectIndex++;
			}
			
			setObjectActive();
			AudioManager.Instance.PlayAudioClip(sfx_Clicked, 1);
		}
		
		UI_Tools.endUI_ScaleResolution(svMat); // restore the saved matrix
	}
	
	
	void setObjectActive()
	{
		if(currentObject)Destroy(currentObject);
		currentObject = Instantiate(objectList[objectIndex], transform.position, transform.rotation) as GameObject;
		
		if (currentObject == null)
			return;
		
		// Listeners get the instance before it is scaled, stripped of its dust point and renamed.
		if (OnSwitch != null)
			OnSwitch(currentObject);
		
		// (feature) scale to original ~ we need this to position our character in the box properly since we modified Player Prefabs!
		currentObject.transform.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
		// destroy dust effect in this menu
		Destroy(currentObject.GetComponent<PlayerController>().tfmDustPoint.gameObject);
		
		// Renaming drops Unity's "(Clone)" suffix, and this name is what gets saved as the
		// player's choice.
		currentObject.name = objectList[objectIndex].name;
		currentObject.rigidbody.isKinematic = false;
		
		if (isPlayer1)
			SurvivalSettings.SetPlayerOne(currentObject.name);
		else
			SurvivalSettings.SetPlayerTwo(currentObject.name);
	}
}

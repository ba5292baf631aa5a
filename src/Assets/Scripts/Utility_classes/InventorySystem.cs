using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InventorySystem : MonoBehaviour {
	
	public static string[] getBlockTextureList() {
		return PlayerPrefsX.GetStringArray ("Block Texture List");
	}
	
	public static void setBlockTextureList(string[] blockTextureList) {
		PlayerPrefsX.SetStringArray ("Block Texture List", blockTextureList);
	}
	
	/// <summary>
	/// Reads the stored list, returns without saving if the name is already present, otherwise
	/// appends it and writes the whole array back.
	/// </summary>
	public static void addBlockTexture(string blockTextureName) {
		List<string> tempTextureList = new List<string>();// get list of current textures
		
		tempTextureList = getBlockTextureList().ToList<string>(); // Linq method to parse array as list
		
		for (int i = 0; i < tempTextureList.Count; i++) { // parse whole list and check if block already exist
			if (blockTextureName == tempTextureList[i]) {
				return; // do not add if exist
			}
		}
		
		tempTextureList.Add(blockTextureName); // add the new texture
		
		setBlockTextureList(tempTextureList.ToArray()); // save
	}
	
	public static void clearBlockTextureList() { // Use when we start a new game
		PlayerPrefs.DeleteKey("Block Texture List");
	}
	
	//===================== Floor Texture List ====================================
	
	public static void setupSurvivalTextureList(){
		// Seeds a list only when its key is absent, so lists that are already saved are kept as
		// they are. The key strings must match the ones used by the get, set and clear methods.
		if(!PlayerPrefs.HasKey("Block Texture List")){
			clearBlockTextureList();
			addBlockTexture("Wood");
		}
		
		if(!PlayerPrefs.HasKey("Floor Texture List")){
			clearFloorTextureList();
			addFloorTexture("Water");
		}
	}
	
	public static string[] getFloorTextureList() {
		return PlayerPrefsX.GetStringArray ("Floor Texture List");
	}
	
	public static void setFloorTextureList(string[] floorTextureList) {
		PlayerPrefsX.SetStringArray ("Floor Texture List", floorTextureList);
	}
	
	public static void addFloorTexture(string floorTextureName) {
		List<string> tempTextureList = new List<string>();// get list of current textures
		
		tempTextureList = getFloorTextureList().ToList<string>(); // Linq method to parse array as list
		
		for (int i = 0; i < tempTextureList.Count; i++) { // parse whole list and check if texture already exist
			if (floorTextureName == tempTextureList[i]) {
				return; // do not add if exist
			}
		}
		
		tempTextureList.Add(floorTextureName); // add the new texture
		
		setFloorTextureList(tempTextureList.ToArray()); // save
	}
	
	public static void clearFloorTextureList() { // Use when we start a new game
		PlayerPrefs.DeleteKey("Floor Texture List");
	}
	
	//===================== Sky Texture List ====================================
		
	public static string[] getSkyTextureList() {
		return PlayerPrefsX.GetStringArray ("Sky Texture List");
	}
	
	public static void setSkyTextureList(string[] skyTextureList) {
		PlayerPrefsX.SetStringArray ("Sky Texture List", skyTextureList);
	}
	
	public static void addSkyTexture(string skyTextureName) {
		List<string> tempTextureList = new List<string>();// get list of current textures
		
		tempTextureList = getSkyTextureList().ToList<string>(); // Linq method to parse array as list
		
		for (int i = 0; i < tempTextureList.Count; i++) { // parse whole list and check if texture already exist
			if (skyTextureName == tempTextureList[i]) {
				return; // do not add if exist
			}
		}
		
		tempTextureList.Add(skyTextureName); // add the new texture
		
		setSkyTextureList(tempTextureList.ToArray()); // save
	}
	
	public static void clearSkyTextureList() { // Use when we start a new game
		PlayerPrefs.DeleteKey("Sky Texture List");
	}
	
	//==============================================================================
}

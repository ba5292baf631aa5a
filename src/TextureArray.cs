using UnityEngine;

// A list of textures, for an array of lists in the inspector (the level-complete comments per grade).
[System.Serializable]
public class TextureArray {
	public Texture2D[] texture2D;
}

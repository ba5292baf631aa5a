using UnityEngine;

public class UI_TranslateY : MonoBehaviour {
	// Public Methods to be modified in the Unity Engine.
	private float theTime;
	public float time_to_fade;
	public float alpha;
	private Color theColor;

	//List of textures. The Dark Castle normal map, the Ice Ruins normal map, ect.
	public Texture2D[] textureList;

    //For the pop up Map Details information.
    public bool RandomMovement; //Checks whether or not we want a map icon to randomly move left or right during it's up movement. Only really used in Main Menu Map Details thing.
    private bool MoveLeft;      //An internal variable to tell the object either to move to the left or right. Done randomly.

	// Use this for initialization
	void Start () 
	{
		theTime = Time.time;
		theColor = guiTexture.color;
		
		// textureList must not be empty. The integer upper bound is exclusive, so any index from 0
		// to Length-1 can be picked.
		int randomTextureNum = Random.Range(0, textureList.Length);
		guiTexture.texture = textureList[randomTextureNum];
		
		// Drawn at just under half size and centered on the transform: a 200x100 texture gets a
		// 99.8x49.9 inset starting at (-49.9, -24.95).
		float newWidth = guiTexture.texture.width * 0.499f;
		float newHeight = guiTexture.texture.height * 0.499f;
		
		guiTexture.pixelInset = new Rect(-newWidth/2, -newHeight/2, newWidth, newHeight);

        MoveLeft = (Random.value < 0.5f);
	}//Start
	
	// Update is called once per frame
	void Update () 
	{
		// Alpha follows a quarter cosine, from 1 at the start to 0 at time_to_fade, about 0.71
		// halfway through.
		theColor.a = Mathf.Cos((Time.time - theTime) * ((Mathf.PI/2) / time_to_fade));
		
		
        // Rises 0.2 units per second. Random movement adds the same speed sideways, giving a 45
        // degree drift.
        if(!RandomMovement)
            transform.Translate(new Vector3(0, Time.deltaTime / 5, 0));
        else
        {
            transform.Translate(
                MoveLeft ? new Vector3(-(Time.deltaTime / 5), Time.deltaTime / 5, 0)
                            : new Vector3(Time.deltaTime / 5, Time.deltaTime / 5, 0)
                        );
        }

		
		guiTexture.color = theColor;
		
		Destroy(gameObject,time_to_fade);
	}//Update
}//UI_TranslateY

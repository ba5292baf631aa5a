using UnityEngine;

public class UI_ScaleX : MonoBehaviour {
	//Public variables to be modified within Unity
	public float newScaleX;

    public bool isDestroy;

    public AudioClip finishedLoading;

	// Use this for initialization
	void Start () {
		// X and Z start at zero and X grows by 1 per second, so a newScaleX of 2 is passed after
		// about 2 seconds.
		transform.localScale = new Vector3(0,transform.localScale.y,0);
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.localScale.x > newScaleX)
		{
			// The object is removed about 0.8 seconds after X first passes newScaleX.
			Destroy(gameObject,0.8f);
		}
		else
		{
			transform.localScale = new Vector3(transform.localScale.x + 1 * Time.deltaTime, transform.localScale.y, 0);
		}
	}
}//UI_ScaleX

/*
 * When a collider tagged Character enters, it records the parent segment's index, rolls the
 * segment list forward and destroys the trigger so it fires once.
 */
using UnityEngine;

public class PlayerTrackerTrigger : MonoBehaviour {

	void OnTriggerEnter(Collider Col)
	{
		if(Col.gameObject.tag == "Character") {
            LevelGenerator.Instance.playerLocationIndex = gameObject.transform.parent.GetComponent<AreaSettings>().segmentIndex;
			LevelGenerator.Instance.DeleteAreaSegment();
			LevelGenerator.Instance.AddAreaSegment();	
			

			Destroy(gameObject);	
		}
	}
}

using UnityEngine;

public class AssigntoParent : MonoBehaviour
{

	public GameObject ObjectToAssign;
	public GameObject Target;
		
	// Use this for initialization
	void Start ()
	{
		ObjectToAssign.transform.parent = Target.transform;

	}

	// Update is called once per frame
	void Update ()
	{
		// Resets every frame, so the object stays at the target's origin even if something moves
		// it.
		ObjectToAssign.transform.localPosition = Vector3.zero;
			
	}
}

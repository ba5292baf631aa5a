//This script checks that the joint being followed doesn't ceaze to exist.

using UnityEngine;

public class EquipmentGetJoint : MonoBehaviour {
	
	public Transform ObjectJoint;
	
	
	//Destroys the object if its main joint has been destroyed.
	void Update () {
	
		// A destroyed joint and a never-assigned joint both test false, so either one removes this
		// object.
		if (!ObjectJoint)
		{
				Destroy(this.gameObject);	
			
		}
		
	}
	
}

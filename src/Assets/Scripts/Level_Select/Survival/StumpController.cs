using UnityEngine;

/// <summary>
/// The wardrobe scene ("Stump").
/// </summary>
public class StumpController : MonoBehaviour
{
	public static e_Character chara;  // the goat the wardrobe opens with
}

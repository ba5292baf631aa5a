/*
 * Clicking this object removes all equipment and dye from the assigned character.
 */
using UnityEngine;

public class UnEquip : MonoBehaviour {

    public EquipToCharacter Character;

    void OnMouseDown()
    {
        Character.RemoveAllEquipmentAndDye();
    }//OnMouseDown
}//UnEquip

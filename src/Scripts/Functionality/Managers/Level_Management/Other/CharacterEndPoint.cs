/*
 * Marks a scene endpoint with the player number it serves.
 */
using UnityEngine;

public class CharacterEndPoint : MonoBehaviour
{
  public int playerNo;
}

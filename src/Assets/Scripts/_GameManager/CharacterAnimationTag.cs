/*
 * Serializable pair mapping a player state to an animation clip name.
 */
using UnityEngine;

[System.Serializable]
public class CharacterAnimationTag
{
	public PlayerController.e_State state;
	public string clipName;
}

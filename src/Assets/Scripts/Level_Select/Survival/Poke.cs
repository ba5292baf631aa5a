using UnityEngine;
using Brivetia.Managers;

/// <summary>
/// Added to a goat shown in the survival menu: clicking the goat plays its poke sound.
/// </summary>
public class Poke : MonoBehaviour
{
	public AudioClip sfxPoke;

	void OnMouseDown()
	{
		AudioManager.Instance.PlayAudioClip(sfxPoke);
	}
}

/*
 * On start, picks the game-over picture from the character that Level_Manager records as dead;
 * each of the three named characters has its own texture, and any other value falls back to
 * DeadEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameOver : MonoBehaviour {
	public RawImage image;
	public Texture2D ChubbsDie,TempoDie,DeadEnd,DonutDie;
	public Text txtMultiplayRetry;

	void Start()
	{
        e_Character deadChar = Level_Manager.Instance.deadCharacter;

        if (deadChar == e_Character.Tempo)
        {
            image.texture = TempoDie;
        }
        else if (deadChar == e_Character.Chubbs)
        {
            image.texture = ChubbsDie;
        }
        else if (deadChar == e_Character.Donut)
        {
            image.texture = DonutDie;
        }
        else
        {
            image.texture = DeadEnd;;
        }
	}
}

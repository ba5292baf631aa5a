/*
 * Activates the disconnect panel and sets its message from the multiplayer state; any other state
 * leaves the previous text in place.
 */
using UnityEngine;

public class UI_Disconnected : MonoBehaviour
{
    public UnityEngine.UI.Text txtDisconnected;

    public void Show(MultiplayerGameState state)
    {
        gameObject.SetActive(true);

        if (state == MultiplayerGameState.Disconnected)
        {
            txtDisconnected.text = "Disconnected from Server.";
        }
        else if (state == MultiplayerGameState.PartnerDisconnected)
        {
            txtDisconnected.text = "Your Partner has Disconnected.";
        }
    }
}

/*
 * One room-list entry; roomName is read when its button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Multiplay_RoomButton : MonoBehaviour
{
    public Text lblName;
    public Text lblLevel;
    public Text lblDifficulty;

    public string roomName;
}

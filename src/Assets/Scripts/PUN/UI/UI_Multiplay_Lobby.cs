/*
 * Holds the room-button pool and its parent panel, which UI_Multiplay fills on each room list
 * update.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class UI_Multiplay_Lobby : Photon.PunBehaviour
{
    public RectTransform panelButtons;
    public UI_Multiplay_RoomButton pfbRoomButton;

    public List<UI_Multiplay_RoomButton> roomButtons = new List<UI_Multiplay_RoomButton>();
}

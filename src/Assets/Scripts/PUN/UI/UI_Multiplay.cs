/*
 * Drives the multiplayer menu through Photon with a small state machine over the lobby,
 * create-room and message-box panels. ShowLobby connects if needed and waits for OnJoinedLobby.
 * CreateRoom publishes level, difficulty, lifesaver and state as lobby-visible room properties.
 * OnReceivedRoomListUpdate turns open rooms into pooled buttons whose clicks go through JoinRoom's
 * unlock check. When a room holds two players, the client already in it marks the room started and
 * sends the StartGame RPC to all players, which loads the chosen scene. CancelWait backs out of
 * whichever wait is in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Brivetia.Utilities;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class UI_Multiplay : Photon.PunBehaviour
{
    public UI_Multiplay_Create uiCreateRoom;
    public UI_Multiplay_Lobby uiLobby;
    public UI_Multiplay_MsgBox uiMsgBox;

    /// <summary>
    /// Gates ShowLobby, the connection-failure message and CancelWait; each Photon callback moves
    /// it on.
    /// </summary>
    MultiplayUIState state = MultiplayUIState.Hidden;

    public bool isShowing
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    public void ShowLobby()
    {
        // Ignores repeat calls until Hide has reset the state to Hidden.
        if (state != MultiplayUIState.Hidden)
            return;

        this.gameObject.SetActive(true);

        if (!PhotonNetwork.insideLobby)
        {
            if (!PhotonNetwork.connected)
                PhotonNetwork.ConnectUsingSettings(VersionUtility.current);

            this.uiMsgBox.Show("Join Lobby", "Joining lobby...", false);

            state = MultiplayUIState.WaitingForLobbyJoin;
        }
        else
        {
            this.uiLobby.gameObject.SetActive(true);
            state = MultiplayUIState.Lobby;
        }
    }

    public override void OnConnectedToPhoton()
    {
        // Encryption is set up as soon as the connection exists; StartGame is later sent with
        // RpcSecure's encrypt flag set.
        PhotonNetwork.networkingPeer.EstablishEncryption();
    }

    public void OnFailedToConnectToPhoton()
    {
        if (state == MultiplayUIState.WaitingForLobbyJoin)
        {
            this.uiMsgBox.Show("Failed to connect", "Failed to connect to server.", true);
        }
    }

    public void OnStatusChanged(ExitGames.Client.Photon.StatusCode returnCode)
    {
        Debug.Log(returnCode);
    }

    public override void OnJoinedLobby()
    {
        this.uiMsgBox.gameObject.SetActive(false);
        this.uiLobby.gameObject.SetActive(true);

        state = MultiplayUIState.Lobby;
    }

    public void Hide()
    {
        this.uiLobby.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        state = MultiplayUIState.Hidden;

        // Leaving the menu always drops the Photon connection, so the next ShowLobby reconnects.
        PhotonNetwork.Disconnect();
    }

    public void ShowCreateRoomUI()
    {
        this.uiLobby.gameObject.SetActive(false);
        this.uiCreateRoom.gameObject.SetActive(true);
        state = MultiplayUIState.CreateRoom;
    }

    public void CloseCreateRoomUI()
    {
        this.uiLobby.gameObject.SetActive(true);
        this.uiCreateRoom.gameObject.SetActive(false);
        state = MultiplayUIState.Lobby;
    }

    public void CreateRoom()
    {
        int levelNum = uiCreateRoom.selectedLevel;
        bool easy = uiCreateRoom.toggleEasy.isOn;
        bool lifesaver = uiCreateRoom.toggleLifesaver.isOn;
        string name = uiCreateRoom.txtRoomName.text;
        // A blank or whitespace-only name becomes null, which lets the server assign a room name.
        if (name.Trim() == string.Empty)
            name = null;

        var customRoomProperties = new Hashtable();
        customRoomProperties.Add("level", levelNum);
        // Difficulty 0 means easy and 1 means normal; level 999 comes from the Playground code in
        // UI_Multiplay_Create.
        customRoomProperties.Add("difficulty", easy ? 0x0 : 0x1); // easy:normal
        customRoomProperties.Add("lifesaver", lifesaver ? 0x1 : 0x0);
        // State 0 marks a room as open; OnPhotonPlayerConnected sets it to 1 once the game starts.
        customRoomProperties.Add("state", 0x0);

        this.uiCreateRoom.gameObject.SetActive(false);

        this.uiMsgBox.Show("Creating room", "Please wait...", false);
        state = MultiplayUIState.WaitingForRoomCreate;

        var roomOptions = new RoomOptions()
        {
            maxPlayers = 2,
            customRoomProperties = customRoomProperties,
            customRoomPropertiesForLobby = new []
            {
                "level",
                "difficulty",
                "lifesaver",
                "state"
            }
        };

        PhotonNetwork.CreateRoom(name, roomOptions, null);
    }

    public override void OnCreatedRoom()
    {
        this.uiMsgBox.Show("Waiting", "Waiting for other player to join...", true);
        state = MultiplayUIState.WaitingForOtherPlayer;
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Runs on the client already in the room, and only once the second player has joined.
        if (PhotonNetwork.room.playerCount < 2) return;

        this.uiMsgBox.Show("Player Joined", "Player Joined. We can start the game!", false);

        int level = (int) PhotonNetwork.room.customProperties["level"];
        int difficulty = (int) PhotonNetwork.room.customProperties["difficulty"];

        string diff = string.Empty;

        // E.g. level 3 with difficulty 0 gives "Level 3 Easy"; difficulty 1 gives "Level 3".
        if (difficulty == 0) 
            diff = " Easy";

        Hashtable customRoomState = new Hashtable(); 
        customRoomState.Add("state", 0x1);
        // Marking the room started hides it from other lobbies' lists.
        PhotonNetwork.room.SetCustomProperties(customRoomState);

        // Targets All, so the sender loads the level too.
        photonView.RpcSecure("StartGame", PhotonTargets.All, true, "Level " + level + diff);

        state = MultiplayUIState.InGame;
    }

    [RPC]
    void StartGame(string level)
    {
        LevelState.Reset();

        Statistics.ResetLevelDeathCounter();
        Statistics.ResetLevelRestartCounter();

        // Pauses incoming network messages while the scene loads, so they are not handled before
        // the new scene exists.
        PhotonNetwork.isMessageQueueRunning = false;
        PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = true;

        // Level 999 in either variant loads the Playground scene in place of a numbered level.
        if (level == "Level 999" || level == "Level 999 Easy")
        {
            Application.LoadLevel("Playground");
        }
        else 
        {
            Application.LoadLevel(level);
        }
    }

    public override void OnReceivedRoomListUpdate()
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();

        // Existing buttons are reused before new ones are created; e.g. with 5 buttons and 2 open
        // rooms, buttons 0 and 1 are filled and 2 to 4 are hidden.
        int rbCount = this.uiLobby.roomButtons.Count;

        int ri = 0;
        int usedCount = 0;

        while (ri < rooms.Length)
        {
            RoomInfo room = rooms[ri];
            // A missing state becomes -1 and skips the room; a state above 0 means the game has
            // started.
            object stateObj = room.customProperties["state"] ?? -1;
            if ((int) stateObj == -1)
            {
                Debug.Log("Room " + room.name + " invalid!");
                ri++;
                continue;
            }

            if ((int) stateObj > 0)
            {
                Debug.Log("Room " + room.name + " already started");
                ri++;
                continue;
            }

            string name = room.name;

            // A missing level becomes 0 and is skipped below; a missing difficulty becomes 0 and
            // is shown as "Easy".
            object levelObj = room.customProperties["level"] ?? 0;
            object difficultyObj = room.customProperties["difficulty"] ?? 0;

            if ((int) levelObj <= 0)
            {
                ri++;
                continue;
            }

            UI_Multiplay_RoomButton button = null;
            if (rbCount <= usedCount)
            {
                button = Instantiate(this.uiLobby.pfbRoomButton) as UI_Multiplay_RoomButton;
                button.transform.SetParent(this.uiLobby.panelButtons, false);
                // The lambda reads button.roomName at click time, so a reused button joins
                // whichever room it currently shows.
                button.GetComponent<Button>().onClick.AddListener(() => JoinRoom(button.roomName));
                this.uiLobby.roomButtons.Add(button);
            }
            else
            {
                button = this.uiLobby.roomButtons[usedCount];
                button.gameObject.SetActive(true);
            }

            button.lblLevel.text = "Level " + levelObj;
            button.lblName.text = button.roomName = name;
            button.lblDifficulty.text = ((int) difficultyObj == 0 ? "Easy" : "Hard");

            usedCount++;
            ri++;
        }

        // Hides pooled buttons not used in this pass.
        while (usedCount < rbCount)
        {
            this.uiLobby.roomButtons[usedCount].gameObject.SetActive(false);
            usedCount++;
        }
    }

    void JoinRoom(string name)
    {
        // Check validity of room first
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        RoomInfo room = null;
        for (int i=0; i<rooms.Length; i++)
        {
            if (rooms[i].name == name)
            {
                room = rooms[i];
                break;
            }
        }
        if (room == null)
        {
            state = MultiplayUIState.LocalJoinRoomError;
            this.uiMsgBox.Show("Error", "Room is invalid.", true);
            return;
        }

        // Check completed level
        int playerFurthestLevel = GetFurthestLevelCompleted(1, 10, 0) + 1;
        object levelObj = 0; room.customProperties.TryGetValue("level", out levelObj);
        // Level 999 skips the unlock check.
        if ((int) levelObj != 999)
        {
            if ((int) levelObj <= 0 || (int) levelObj > playerFurthestLevel)
            {
                state = MultiplayUIState.LocalJoinRoomError;
                this.uiMsgBox.Show("Error", "Level " + levelObj + " is not yet unlocked.", true);
                return;
            }
        }

        // Join room
        PhotonNetwork.JoinRoom(name);
        this.uiLobby.gameObject.SetActive(false);
        state = MultiplayUIState.WaitingForRoomJoin;

        this.uiMsgBox.Show("Join Room", "Joining room...", false);
    }

    /// <summary>
    /// Scans from last down to first and returns the first level completed in either its normal or
    /// Easy variant, else _default.
    /// </summary>
    int GetFurthestLevelCompleted(int first, int last, int _default = -1)
    {
        for (int i = last; i >= first; i--)
        {
            if (Statistics.GetLevelCompleted("Level " + i) ||
               Statistics.GetLevelCompleted("Level " + i + " Easy"))
            {
                return i;
            }
        }

        return _default;
    }

    public override void OnJoinedRoom()
    {
        // A count above one means this client joined an existing room, and the other player's
        // OnPhotonPlayerConnected will send StartGame; a creator alone in its new room takes the
        // waiting branch.
        if (PhotonNetwork.room.playerCount > 1)
        {
            this.uiMsgBox.Show("Waiting", "Joined Room!", true);
            state = MultiplayUIState.InGame;
        }
        else
        {
            this.uiMsgBox.Show("Waiting", "Waiting for other player to join...", true);
            state = MultiplayUIState.WaitingForOtherPlayer;
        }
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        this.uiMsgBox.Show("Join Room", "Failed to join room.", true);
    }

    /// <summary>
    /// Each waiting state has its own way back: leave the room, return to the lobby panel, hide the
    /// whole menu, or just clear a local error.
    /// </summary>
    public void CancelWait()
    {
        if (state == MultiplayUIState.WaitingForOtherPlayer)
        {
            PhotonNetwork.LeaveRoom();
            this.uiMsgBox.gameObject.SetActive(false);
            this.uiLobby.gameObject.SetActive(true);
        }
        else if (state == MultiplayUIState.WaitingForRoomJoin)
        {
            this.uiMsgBox.gameObject.SetActive(false);
            this.uiLobby.gameObject.SetActive(true);
        }
        else if (state == MultiplayUIState.WaitingForLobbyJoin)
        {
            Hide();
        }
        else if (state == MultiplayUIState.LocalJoinRoomError)
        {
            state = MultiplayUIState.Lobby;
        }
    }

    enum MultiplayUIState
    {
        Hidden = 0,
        WaitingForLobbyJoin = 1,
        Lobby = 2,
        CreateRoom = 3,
        WaitingForRoomCreate = 4,
        WaitingForRoomJoin = 5,
        WaitingForOtherPlayer = 6,
        InGame = 7,
        LocalJoinRoomError = 8
    }
}

/*
 * Drives the multiplayer lobby end to end against an in-process room server. The constructor
 * builds the hidden lobby, create-room and message panels with their fields wired. Each test seeds
 * remote rooms or players, calls into UI_Multiplay, then runs Host.Frames so queued network
 * callbacks fire before it asserts. ShowLobby is the usual first step and checks the connecting
 * message before the frame that brings the room list. Listed and Shown turn the visible room
 * buttons into strings such as "Level 2 Bob Easy" for comparison.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Issue 11: the Photon lobby (UI_Multiplay and its panels) against the Photon stand-in's in-process room server.
public class LobbyTests : EngineTest
{
	readonly UI_Multiplay ui;

	// The level-select scene's lobby: UI_Multiplay (hidden, with its PhotonView) holding the lobby, create-room and message panels.
	public LobbyTests()
	{
		// The room-button template is built while Host.MakingAssets is set, and the flag is
		// cleared before any panel is made, so only the template is created under it; the lobby
		// receives it as pfbRoomButton.
		Host.MakingAssets = true;
		var pfb = new GameObject("Room Button").AddComponent<UI_Multiplay_RoomButton>();
		pfb.gameObject.AddComponent<Button>();
		// Three labels under the button, read back by Shown in level, name, difficulty order.
		pfb.lblName = Label(pfb); pfb.lblLevel = Label(pfb); pfb.lblDifficulty = Label(pfb);
		Host.MakingAssets = false;

		// The root has no parent and, like every object from Panel, starts inactive until
		// ShowLobby shows it.
		ui = Panel<UI_Multiplay>("Multiplay", null);
		// The join test simulates the StartGame RPC on this view.
		ui.gameObject.AddComponent<PhotonView>();
		ui.uiLobby = Panel<UI_Multiplay_Lobby>("Lobby", ui);
		// The first test expects listed room buttons to end up under this transform.
		ui.uiLobby.panelButtons = new GameObject("Buttons").AddComponent<RectTransform>();
		ui.uiLobby.panelButtons.SetParent(ui.uiLobby.transform, false);
		ui.uiLobby.pfbRoomButton = pfb;
		var create = ui.uiCreateRoom = Panel<UI_Multiplay_Create>("Create", ui);
		create.txtRoomName = create.gameObject.AddComponent<InputField>();
		create.toggleEasy = new GameObject("Easy").AddComponent<Toggle>();
		create.toggleHard = new GameObject("Hard").AddComponent<Toggle>();
		create.toggleLifesaver = new GameObject("Lifesaver").AddComponent<Toggle>();
		create.lblLevel = Label(create);
		var box = ui.uiMsgBox = Panel<UI_Multiplay_MsgBox>("MsgBox", ui);
		box.lblTitle = Label(box); box.lblMessage = Label(box);
		box.btnClose = new GameObject("Close").AddComponent<Button>();
		box.btnClose.transform.SetParent(box.transform, false);
	}

	/// <summary>
	/// Deactivating before AddComponent holds back the component's Awake and OnEnable until the
	/// code under test shows the panel, by which time the constructor has filled in its fields;
	/// SetParent with false keeps local placement.
	/// </summary>
	static T Panel<T>(string name, Component parent) where T : MonoBehaviour
	{
		var go = new GameObject(name);
		// Unity's bool conversion of Component makes a null parent skip parenting, as for the
		// root.
		if (parent) go.transform.SetParent(parent.transform, false);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static Text Label(Component parent)
	{
		var text = new GameObject("Label").AddComponent<Text>();
		text.transform.SetParent(parent.transform, false);
		return text;
	}

	/// <summary>
	/// Builds the properties the lobby reads, with lifesaver fixed at 0. In the first test a state
	/// of 1 keeps a room off the list, and difficulty 0 shows Easy while 1 shows Hard, so Props(3,
	/// 1, 0) lists as "Level 3 Carl Hard".
	/// </summary>
	static Hashtable Props(int level, int difficulty, int state)
	{
		return new Hashtable { { "level", level }, { "difficulty", difficulty }, { "lifesaver", 0 }, { "state", state } };
	}

	void ShowLobby()
	{
		ui.ShowLobby();
		Assert.Equal("Joining lobby...", ui.uiMsgBox.lblMessage.text);
		Host.Frames(1);
	}

	/// <summary>
	/// Buttons are reused and hidden rather than removed, so only active ones count as listed.
	/// </summary>
	UI_Multiplay_RoomButton[] Listed()
	{
		return ui.uiLobby.roomButtons.Where(b => b.gameObject.activeSelf).ToArray();
	}

	static string Shown(UI_Multiplay_RoomButton b)
	{
		return b.lblLevel.text + " " + b.lblName.text + " " + b.lblDifficulty.text;
	}

	[Fact]
	public void ShowLobby_ListsOpenRoomsOfThisVersionAndHides()
	{
		// Of the seven rooms only three qualify: Started has state 1, Invalid lacks state, NoLevel
		// lacks level, and Old has another version string.
		string v = VersionUtility.current;
		Room bob = PhotonNetwork.AddRemoteRoom("Bob", Props(2, 0, 0), 2, v);
		PhotonNetwork.AddRemoteRoom("Started", Props(3, 1, 1), 2, v);
		PhotonNetwork.AddRemoteRoom("Carl", Props(3, 1, 0), 2, v);
		PhotonNetwork.AddRemoteRoom("Dan", new Hashtable { { "level", 4 }, { "state", 0 } }, 2, v);	// no difficulty: Easy
		PhotonNetwork.AddRemoteRoom("Invalid", new Hashtable { { "level", 4 } }, 2, v);
		PhotonNetwork.AddRemoteRoom("NoLevel", new Hashtable { { "state", 0 } }, 2, v);
		PhotonNetwork.AddRemoteRoom("Old", Props(1, 1, 0), 2, "0.9");

		ShowLobby();

		Assert.True(ui.uiLobby.gameObject.activeInHierarchy);
		Assert.False(ui.uiMsgBox.gameObject.activeSelf);
		Assert.Equal(new[] { "Level 2 Bob Easy", "Level 3 Carl Hard", "Level 4 Dan Easy" }, Listed().Select(Shown));
		Assert.Same(ui.uiLobby.panelButtons, Listed()[0].transform.parent);

		// The next update reuses the buttons and hides those left over once Bob's game has started.
		bob.SetCustomProperties(new Hashtable { { "state", 1 } });
		// Zed is added already started, so after the frame Bob drops out and nothing takes his
		// place; a count of 3 shows the first listing's buttons are kept, one of them now hidden.
		PhotonNetwork.AddRemoteRoom("Zed", Props(5, 1, 1), 2);
		Host.Frames(1);
		Assert.Equal(new[] { "Level 3 Carl Hard", "Level 4 Dan Easy" }, Listed().Select(Shown));
		Assert.Equal(3, ui.uiLobby.roomButtons.Count);

		// Hiding the lobby also disconnects.
		ui.Hide();
		Assert.False(ui.isShowing);
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void CreateRoom_ForChosenLevelWaitsForPartnerAndCancelLeaves()
	{
		// With Level 2 Easy completed, Level 3 is the furthest open level.
		Statistics.SetLevelCompleted("Level 2 Easy", true);
		ShowLobby();
		ui.ShowCreateRoomUI();
		var create = ui.uiCreateRoom;
		Assert.Equal("Level 1", create.lblLevel.text);
		// Level 1 offers no Easy choice, so that toggle starts disabled.
		Assert.False(create.toggleEasy.interactable);
		create.NextLevel(-1);	// wraps to the furthest level open: 2 completed, so 3
		Assert.Equal("Level 3", create.lblLevel.text);
		Assert.True(create.toggleEasy.interactable);
		// From Level 3, one step forward wraps to Level 1, and the next two steps reach Level 3
		// again.
		create.NextLevel(1);
		Assert.Equal(1, create.selectedLevel);
		create.NextLevel(2);
		create.toggleEasy.isOn = true;
		create.txtRoomName.text = "Goats";

		ui.CreateRoom();
		Assert.Equal("Creating room", ui.uiMsgBox.lblTitle.text);
		Host.Frames(1);

		Assert.Equal("Waiting for other player to join...", ui.uiMsgBox.lblMessage.text);
		Room room = PhotonNetwork.room;
		Assert.Equal("Goats", room.name);
		// Level 3, difficulty 0 from the Easy toggle, lifesaver 0, and state 0 while waiting.
		Assert.Equal(new object[] { 3, 0, 0, 0 }, new[] { "level", "difficulty", "lifesaver", "state" }.Select(k => room.customProperties[k]));

		ui.CancelWait();
		Host.Frames(1);
		Assert.Null(PhotonNetwork.room);
		Assert.True(ui.uiLobby.gameObject.activeSelf);
		Assert.False(ui.uiMsgBox.gameObject.activeSelf);
		// Once its only player leaves, the room is gone from the server's list.
		Assert.Empty(PhotonNetwork.GetRoomList());
	}

	[Fact]
	public void JoinRoom_ListedRoomJoinsThePartner_WhoseStartGameLoadsTheLevel()
	{
		PhotonNetwork.AddRemoteRoom("Bob", Props(1, 1, 0), 2, VersionUtility.current);
		ShowLobby();

		// The press hides the lobby and sets the joining message in the same call, before any
		// frame runs.
		Listed()[0].GetComponent<Button>().Press();
		Assert.False(ui.uiLobby.gameObject.activeSelf);
		Assert.Equal("Joining room...", ui.uiMsgBox.lblMessage.text);
		Host.Frames(1);

		Assert.Equal("Bob", PhotonNetwork.room.name);
		// The remote creator plus this client.
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		Assert.Equal("Joined Room!", ui.uiMsgBox.lblMessage.text);

		string loaded = null;
		// The callback records the level name that is current while the registered scene is built.
		Host.RegisterScene("Level 1", () => loaded = Application.loadedLevelName);
		PhotonNetwork.SimulateRPC(ui.photonView, "StartGame", "Level 1");
		Host.Frames(1);
		Assert.Equal("Level 1", loaded);
	}

	[Theory]
	[InlineData(true, "Level 4 is not yet unlocked.")]
	[InlineData(false, "Room is invalid.")]
	public void JoinRoom_LockedLevelOrClosedRoomRefusedWithMessage(bool stillOpen, string message)
	{
		// Completing Level 2 (not Easy) opens Level 3 only, so Level 4 stays locked.
		Statistics.SetLevelCompleted("Level 2", true);
		Room bob = PhotonNetwork.AddRemoteRoom("Bob", Props(stillOpen ? 4 : 3, 1, 0), 2, VersionUtility.current);
		ShowLobby();
		// When still open, Level 4 is refused as locked; otherwise the Level 3 room is closed
		// after it was listed, so its button exists but the join is refused as invalid.
		bob.open = stillOpen;

		Listed()[0].GetComponent<Button>().Press();
		Host.Frames(1);

		Assert.Null(PhotonNetwork.room);
		Assert.Equal(message, ui.uiMsgBox.lblMessage.text);
		Assert.True(ui.uiMsgBox.btnClose.gameObject.activeSelf);
		Assert.True(ui.uiLobby.gameObject.activeSelf);
	}

	[Fact]
	public void PartnerArrives_RoomStartedAndLevelLoadedThroughRpc()
	{
		string loaded = null;
		Host.RegisterScene("Level 3 Easy", () => loaded = Application.loadedLevelName);
		// The death counter is seeded at 4 so the test can show that starting the game clears it.
		Statistics.SaveLevelDeathCounter(4);
		Statistics.SetLevelCompleted("Level 2", true);
		ShowLobby();
		ui.ShowCreateRoomUI();
		ui.uiCreateRoom.NextLevel(2);
		ui.uiCreateRoom.toggleEasy.isOn = true;
		ui.CreateRoom();
		Host.Frames(1);

		// A second player arriving is what starts the game on the creating side.
		PhotonNetwork.SimulatePlayerJoin("Partner");
		Host.Frames(1);

		Assert.Equal(1, PhotonNetwork.room.customProperties["state"]);
		Assert.Equal("Level 3 Easy", loaded);
		Assert.Contains(PhotonNetwork.sent, m => m.rpc == "StartGame" && (string)m.data[0] == "Level 3 Easy");  // to the partner too
		Assert.Equal(0, Statistics.GetLevelDeathCounter());
		// The message queue is paused across the load and runs again one frame later.
		Assert.False(PhotonNetwork.isMessageQueueRunning);
		Host.Frames(1);
		Assert.True(PhotonNetwork.isMessageQueueRunning);
	}
}

/*
 * Runs one level of a one- or two-player game: it tracks the game state, the timer, coins and the
 * registered players, and switches the visible UI panels on each state change. Awake sets the
 * static Instance and, in survival mode or without an online room, drops into a Photon offline
 * room so the photonView and RPC calls below still have a room to run in. Update then drives
 * per-frame player updates and the pause, retry and quit input, while coroutines gather travelled
 * distance and spawn bats. Every transition goes through ChangeGameState, which ignores a repeat
 * of the current state, so its stat saving and panel switching run once per change. In
 * multiplayer, retry and level-complete choices are exchanged by RPC, and the master client starts
 * the reload or next level once both sides agree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Steamworks;
using UnityEngine;
using Brivetia.Managers;

public class Level_Manager : Photon.PunBehaviour {
    public int Coins;
    public e_GameState Game_State;
    public int JumpTrapsCleared;

    /// <summary>
    /// Index order comes from AddPlayer calls and matters: index 0 is the layer 10 side and index 1
    /// the layer 11 side in CharacterFromSide, and GetRemotePlayer and GetLocalPlayer assume two
    /// entries when online.
    /// </summary>
    public List<PlayerController> PlayerList = new List<PlayerController>(2);

    public int SlideTrapsCleared;

    /// <summary>
    /// Grows in Update while INGAME; during PAUSE and TALKING it grows only online, so an offline
    /// pause or dialogue stops the clock.
    /// </summary>
    public float Timer;

    /// <summary>
    /// Loaded in Awake under the level name plus "Time"; PlayerPrefs.GetFloat yields 0 when nothing
    /// was saved, and CompareBestTime reads 0 as "no record yet".
    /// </summary>
    private float _bestTime;

    #region Player Controls

    public e_Character deadCharacter;

    #endregion

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points at this object, so a newer
    /// manager is not wiped by an older one being destroyed.
    /// </summary>
    public static Level_Manager Instance {
        get;
        private set;
    }

    /// <summary>
    /// Bounds in seconds for the random pause between bat spawns.
    /// </summary>
    public float minWaitTime = 10.0f;
    public float maxWaitTime = 30.0f;
    /// <summary>
    /// Half-width of the square around player 0 in which bats appear, on both x and z.
    /// </summary>
    public float DistanceFromCharacters = 15.0f;

    private void Awake() {
        Instance = this;

        Coins = 0;

        _bestTime = PlayerPrefs.GetFloat( Application.loadedLevelName + "Time" );

        // The existing connection is dropped first, then offline mode plus a local room lets the
        // rest of the class use the same Photon calls in single-player.
        if ( IsSurvivalMode || !PhotonNetwork.connected || !PhotonNetwork.inRoom ) {
            if ( PhotonNetwork.connected ) {
                PhotonNetwork.Disconnect();
            }
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.CreateRoom( "offlineRoom" );
        }
    }

    public AudioClip[] sfx_Retry;

    [Header( "Bat Effects" )]
    public GameObject batGameObject;
    public AudioClip batSoundEffect;

    private void Start() {
        #region Bat Spawn Functions
        // Bats are spawned only in the scene with exactly this name.
        if ( Application.loadedLevelName == "Level 10" ) {
            StartCoroutine( BatSpawner() );
        }
        #endregion

        // With the life-saver option outside survival, LevelState restores the saved state;
        // otherwise the lives display is hidden.
        if ( !IsSurvivalMode && PlayerPrefsX.GetBool( "LifeSaverEnabled", false ) ) {
            LevelState.ApplyState();
        } else {
            LevelUI.instance.uiInGame.uiLifes.gameObject.SetActive( false );
        }

        LevelUI.instance.uiInGame.txtDeaths.text = Statistics.GetLevelDeathCounter().ToString(CultureInfo.InvariantCulture);
        StartCoroutine(UpdateDistanceStory());
    }

    /// <summary>
    /// Waits until at least one player is registered, then samples positions and adds a sixth of
    /// each player's movement to _cDist. Example: a player moving 3 units between samples adds 0.5.
    /// It stops on FINISH, GAMEOVER or Disconnected, adding _cDist to the totals and storing Steam
    /// stats.
    /// </summary>
    private IEnumerator UpdateDistanceStory() {
        while(PlayerList.Count < 1) {
            yield return 0;
        }

        // The player count is fixed here; a second player registered after this point is never
        // sampled.
        bool twoPlayers = PlayerList.Count == 2;

        Vector3 prevPos0 = PlayerList[0].transform.position;
        Vector3 prevPos1 = Vector3.zero;

        if(twoPlayers) { prevPos1 = PlayerList[1].transform.position; }

        _cDist = 0.0f;

        if (twoPlayers) {
            while(true) {
                if(PlayerList[0] != null && PlayerList[1] != null) {
                    float distanceCovered = (PlayerList[0].transform.position - prevPos0).magnitude;

                    // Moves under 0.0001 are not counted and prevPos is left unchanged, so small
                    // steps add up until they pass the threshold instead of being lost.
                    if (distanceCovered > 0.0001f) {
                        _cDist += distanceCovered / 6.0f;
                        prevPos0 = PlayerList[0].transform.position;
                    }

                    distanceCovered = (PlayerList[1].transform.position - prevPos1).magnitude;

                    if (distanceCovered > 0.0001f) {
                        _cDist += distanceCovered / 6.0f;
                        prevPos1 = PlayerList[1].transform.position;
                    }
                }

                if(Instance.CheckGameState(e_GameState.FINISH) || Instance.CheckGameState(e_GameState.GAMEOVER) || Instance.CheckGameState(e_GameState.Disconnected)) {
                    Statistics.AddToTotalDistanceTravelled(_cDist);

                    if(SteamFunctions.Instance != null) {
                        SteamFunctions.Instance.StoreStats();
                    }

                    yield break;
                }

                // Two players are sampled every 0.1 s; the single-player loop below uses 0.5 s.
                yield return new WaitForSeconds(0.1f);
            }
        } else {
            while (true) {
                if (PlayerList[0] != null) {
                    float distanceCovered = (PlayerList[0].transform.position - prevPos0).magnitude;

                    if(distanceCovered > 0.0001f) {
                        _cDist += distanceCovered / 6.0f;
                        prevPos0 = PlayerList[0].transform.position;
                    }
                }

                if (Instance.CheckGameState(e_GameState.FINISH) || Instance.CheckGameState(e_GameState.GAMEOVER) || Instance.CheckGameState(e_GameState.Disconnected)) {
                    Statistics.AddToTotalDistanceTravelled(_cDist);

                    if (SteamFunctions.Instance != null) {
                        SteamFunctions.Instance.StoreStats();
                    }

                    yield break;
                }

                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /// <summary>
    /// The connection is kept only when ReloadLevel or ProceedToLevel set _dontDisconnectOnDestroy,
    /// so both clients stay in the room across that scene load.
    /// </summary>
    void OnDestroy() {
        if(Instance == this) { Instance = null; }
        if(PhotonNetwork.connected && !_dontDisconnectOnDestroy) {
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// Each round waits a random time in [minWaitTime, maxWaitTime], stops for good if player 0 is
    /// gone, then places a bat at player 0's height with x and z picked within
    /// DistanceFromCharacters. Example: player at x=100 with the default 15 gives x between 85 and
    /// 115.
    /// </summary>
    private IEnumerator BatSpawner() {
        while (true) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(minWaitTime, maxWaitTime));

            if (PlayerList[0] == null) {
                yield break;
            }

            var spawnPosX = PlayerList[0].transform.position.x;
            var spawnPosZ = PlayerList[0].transform.position.z;

            Vector3 spawnSetPos = new Vector3(
                UnityEngine.Random.Range(spawnPosX - DistanceFromCharacters, spawnPosX + DistanceFromCharacters), 
                PlayerList[0].transform.position.y,
                UnityEngine.Random.Range(spawnPosZ - DistanceFromCharacters, spawnPosZ + DistanceFromCharacters)
            );

            GameObject.Instantiate(batGameObject, spawnSetPos, Quaternion.identity);
            AudioManager.Instance.PlayAudioClip(batSoundEffect, 1);
        }
    }

    #region Util Functions

    /// <summary>
    /// Written under the same level-name key that Awake reads into _bestTime.
    /// </summary>
    public void SaveBestTime(float bestTime) {
        PlayerPrefs.SetFloat(Application.loadedLevelName + "Time", bestTime);
    }

    /// <summary>
    /// Updates the coin text and the score statistic; in survival the running coin total is also
    /// handed to Steam.
    /// </summary>
    public void AddScore(int i) {
        Coins += i;
        LevelUI.instance.uiInGame.txtCoins.text = Coins.ToString(CultureInfo.InvariantCulture);

        Statistics.AddToScore(i);
        if(IsSurvivalMode) {
            if(SteamFunctions.Instance != null) {
                SteamFunctions.Instance.DashCoinsCollected = Coins;
            }
        }
    }

    /// <summary>
    /// A repeat of the current state returns at once, so stat saving and coroutines in the branches
    /// below cannot fire twice for one transition.
    /// </summary>
    public void ChangeGameState(e_GameState gameState) {
        if (Game_State == gameState) {
            return;
        }

        // Set before the branches because every CheckGameState below compares against this field.
        Game_State = gameState;

        LevelUI.instance.uiInGame.txtCoins.text = Coins.ToString(CultureInfo.InvariantCulture);
        LevelUI.instance.uiInGame.txtDeaths.text = Statistics.GetLevelDeathCounter().ToString( CultureInfo.InvariantCulture );

        if ( CheckGameState( e_GameState.INGAME ) ) {
            LevelUI.instance.uiInGame.gameObject.SetActive( true );
            LevelUI.instance.uiDialogue.gameObject.SetActive( false );
            LevelUI.instance.uiLevelComplete.gameObject.SetActive( false );
            LevelUI.instance.uiInstructions.gameObject.SetActive( false );
            LevelUI.instance.uiPause.gameObject.SetActive( false );
            LevelUI.instance.uiGameOver.gameObject.SetActive( false );

            LevelUI.instance.alternateMouseController.enabled = false;

            // Restores normal time after an offline pause set it to 0.
            Time.timeScale = 1.0f;
        } else if (CheckGameState(e_GameState.TALKING)) {
            LevelUI.instance.uiInGame.gameObject.SetActive(false);
            LevelUI.instance.uiDialogue.gameObject.SetActive(true);
            LevelUI.instance.uiLevelComplete.gameObject.SetActive(false);
            LevelUI.instance.uiInstructions.gameObject.SetActive(false);
            LevelUI.instance.uiPause.gameObject.SetActive(false);
            LevelUI.instance.uiGameOver.gameObject.SetActive(false);

            LevelUI.instance.alternateMouseController.enabled = false;
        } else if (CheckGameState(e_GameState.FINISH_ANIM)) {
            LevelUI.instance.uiInGame.gameObject.SetActive( false );
            LevelUI.instance.uiDialogue.gameObject.SetActive( false );
            LevelUI.instance.uiLevelComplete.gameObject.SetActive( false );
            LevelUI.instance.uiInstructions.gameObject.SetActive( false );
            LevelUI.instance.uiPause.gameObject.SetActive( false );
            LevelUI.instance.uiGameOver.gameObject.SetActive( false );
        } else if ( CheckGameState( e_GameState.FINISH ) ) {
            LevelUI.instance.uiInGame.gameObject.SetActive( false );
            LevelUI.instance.uiDialogue.gameObject.SetActive( false );
            LevelUI.instance.uiLevelComplete.gameObject.SetActive( true );
            LevelUI.instance.uiLevelComplete.Appear();
            LevelUI.instance.uiInstructions.gameObject.SetActive( false );
            LevelUI.instance.uiPause.gameObject.SetActive( false );
            LevelUI.instance.uiGameOver.gameObject.SetActive( false );

            LevelUI.instance.alternateMouseController.enabled = true;

            // Passes the current Timer and Coins to the level complete panel before the per-level
            // counters are reset below.
            SetLevelCompleteInfo( Timer, Coins );

            //Statistics
            LevelState.Reset();
            Statistics.ResetLevelDeathCounter();
            Statistics.ResetLevelRestartCounter();
            if(SteamFunctions.Instance != null) {
                SteamFunctions.Instance.StoreStats();
            }
        } else if ( CheckGameState( e_GameState.PAUSE ) ) {
            LevelUI.instance.uiInGame.gameObject.SetActive( false );
            LevelUI.instance.uiDialogue.gameObject.SetActive( false );
            LevelUI.instance.uiLevelComplete.gameObject.SetActive( false );
            LevelUI.instance.uiInstructions.gameObject.SetActive( false );
            LevelUI.instance.uiPause.gameObject.SetActive( true );
            LevelUI.instance.uiGameOver.gameObject.SetActive( false );

            LevelUI.instance.alternateMouseController.enabled = true;

            if(IsSurvivalMode) {
                Statistics.SetDashBestDistance(SurvivalDistanceTravelled);
            }

            // Only offline play freezes time; online the game keeps running and Update keeps
            // adding to Timer.
            if(PhotonNetwork.offlineMode) {
                Time.timeScale = 0.0f;
            }

        } else if(CheckGameState(e_GameState.Disconnected)) {
            if(IsSurvivalMode) {
                Statistics.SetDashBestDistance(SurvivalDistanceTravelled);
            }

            if(SteamFunctions.Instance != null) {
                SteamFunctions.Instance.StoreStats();
            }

            LevelUI.instance.uiInGame.gameObject.SetActive(false);
            LevelUI.instance.uiDialogue.gameObject.SetActive(false);
            LevelUI.instance.uiLevelComplete.gameObject.SetActive(false);
            LevelUI.instance.uiInstructions.gameObject.SetActive(false);
            LevelUI.instance.uiPause.gameObject.SetActive(false);
            LevelUI.instance.uiGameOver.gameObject.SetActive(false);

            LevelUI.instance.alternateMouseController.enabled = true;

            // multiplayGameState is set by the Photon callbacks before they call here, so the
            // panel shows whether the partner or this client lost connection.
            LevelUI.instance.uiDisconnected.Show(multiplayGameState);
        } else if ( CheckGameState( e_GameState.GAMEOVER ) ) {
            // In survival the distance is kept as a best; otherwise the life-saver option costs a
            // life, and without it the saved level state is cleared.
            if(IsSurvivalMode) {
                Statistics.SetDashBestDistance(SurvivalDistanceTravelled);
            } else {
                if(PlayerPrefsX.GetBool("LifeSaverEnabled", false)) {
                    LevelState.DeductLife();
                } else {
                    LevelState.Reset();
                }
            }

            // The game over panel is shown by SetGameOverDelay after a pause rather than here.
            StartCoroutine(SetGameOverDelay());

            if(SteamFunctions.Instance != null) {
                SteamFunctions.Instance.StoreStats();
            }
        } else if ( CheckGameState( e_GameState.INSTRUCTIONS ) ) {
            LevelUI.instance.uiInGame.gameObject.SetActive( false );
            LevelUI.instance.uiDialogue.gameObject.SetActive( false );
            LevelUI.instance.uiLevelComplete.gameObject.SetActive( false );
            LevelUI.instance.uiInstructions.gameObject.SetActive( true );
            LevelUI.instance.uiPause.gameObject.SetActive( false );
            LevelUI.instance.uiGameOver.gameObject.SetActive( false );

            LevelUI.instance.alternateMouseController.enabled = true;
        } else if ( CheckGameState( e_GameState.Loading ) ) {
            LevelUI.instance.uiInGame.gameObject.SetActive( false );
            LevelUI.instance.uiDialogue.gameObject.SetActive( false );
            LevelUI.instance.uiLevelComplete.gameObject.SetActive( false );
            LevelUI.instance.uiInstructions.gameObject.SetActive( false );
            LevelUI.instance.uiPause.gameObject.SetActive( false );
            LevelUI.instance.uiGameOver.gameObject.SetActive( false );

            LevelUI.instance.alternateMouseController.enabled = false;
        }
    }

    /// <summary>
    /// After 1.6 s it stops if the state turned Disconnected meanwhile, leaving that panel up. With
    /// the life-saver option and lives left the level reloads directly; otherwise the game over
    /// panel appears.
    /// </summary>
    private IEnumerator SetGameOverDelay() {
        yield return new WaitForSeconds(1.6f);

        if(CheckGameState(e_GameState.Disconnected)) {
            yield break;
        }

        if(!IsSurvivalMode && PlayerPrefsX.GetBool("LifeSaverEnabled", false)) {
            if(LevelState.GetLifes() > 0) {
                LoadLevel(Application.loadedLevelName);
            } else {
                LevelUI.instance.uiInGame.gameObject.SetActive(false);
                LevelUI.instance.uiDialogue.gameObject.SetActive(false);
                LevelUI.instance.uiLevelComplete.gameObject.SetActive(false);
                LevelUI.instance.uiInstructions.gameObject.SetActive(false);
                LevelUI.instance.uiPause.gameObject.SetActive(false);
                LevelUI.instance.uiGameOver.gameObject.SetActive(true);

                LevelUI.instance.alternateMouseController.enabled = true;
            }
        } else {
            LevelUI.instance.uiInGame.gameObject.SetActive(false);
            LevelUI.instance.uiDialogue.gameObject.SetActive(false);
            LevelUI.instance.uiLevelComplete.gameObject.SetActive(false);
            LevelUI.instance.uiInstructions.gameObject.SetActive(false);
            LevelUI.instance.uiPause.gameObject.SetActive(false);
            LevelUI.instance.uiGameOver.gameObject.SetActive(true);

            LevelUI.instance.alternateMouseController.enabled = true;
        }
    }

    private void SetLevelCompleteInfo(float timeTaken, int coinsCollected ) {
        LevelUI.instance.uiLevelComplete.SetInfomation( timeTaken, coinsCollected );
    }

    public bool CheckGameState( e_GameState gameState ) {
        return Game_State == gameState;
    }

    /// <summary>
    /// Saves when the run beats the record or no record exists. Example: best 42.5 and Timer 40
    /// saves 40; best 0 saves any time.
    /// </summary>
    private void CompareBestTime() {
        if ( Timer >= _bestTime && _bestTime != 0 ) {
            return;
        }
        SaveBestTime( Timer );
    }

    /// <summary>
    /// Gates the Continue and Escape handling in GAMEOVER and Disconnected; once false it stays
    /// false for this instance, so only one load or retry request starts.
    /// </summary>
    private bool _canAlterGameState = true;
    /// <summary>
    /// Victory camera target relative to the players' centre, its end rotation in degrees, the
    /// tween length and the delay before FINISH, all in seconds.
    /// </summary>
    private static readonly Vector3 VICTORY_CAMERA_OFFSET = new Vector3(4.0f, 5.0f, -5.35f);

    private static readonly Vector3 VICTORY_CAMERA_ROTATION = new Vector3(37.0f, -32.0f, 0.0f);
    private static readonly float VICTORY_CAMERA_ANIMATE_DURATION = 3.0f;
    private static readonly float VICTORY_DELAY = 0.9f;

    /// <summary>
    /// Distance total gathered by UpdateDistanceStory for this run.
    /// </summary>
    private float _cDist = 0.0f;

    private void Update() {
        // Steam callbacks are pumped here only while time is frozen.
        if(Time.timeScale == 0) {
            SteamAPI.RunCallbacks();
        }

        if ( CheckGameState( e_GameState.INGAME ) ) {
            Screen.showCursor = false;

            Timer += Time.deltaTime;
            LevelState.SetTimer( Timer );

            // Players are updated only from here and only in INGAME; the Unity null test skips
            // destroyed ones.
            for ( int i = 0; i < PlayerList.Count; i++ ) {
                if ( PlayerList[i] ) {
                    PlayerList[i].UpdatePlayer();
                }
            }

            // Escape is ignored while the load screen is busy.
            if ( !LoadScreen.IsBusy && cInput.GetButtonDown( "Escape" ) ) {
                ChangeGameState( e_GameState.PAUSE );
            }
        } else if ( CheckGameState( e_GameState.PAUSE ) ) {
            Screen.showCursor = true;

            if(!PhotonNetwork.offlineMode) { Timer += Time.deltaTime; }

            // In PAUSE, Escape returns to INGAME, which also sets timeScale back to 1.
            if ( !cInput.GetButtonDown( "Escape" ) ) {
                return;
            }

            ChangeGameState( e_GameState.INGAME );
        } else if ( CheckGameState( e_GameState.TALKING ) ) {

            if(!PhotonNetwork.offlineMode) { Timer += Time.deltaTime; }

        } else if ( CheckGameState( e_GameState.FINISH ) ) {
            Screen.showCursor = true;

            // This branch runs every frame while in FINISH, so these calls repeat each frame.
            PopupUnlock.ProcessLevelComplete( Application.loadedLevelName );

            Statistics.SetLevelCompleted( Application.loadedLevelName, true );

            for ( int i = 0; i < PlayerList.Count; i++ ) {
                PlayerList[i].SetParticleEmission( false );
            }
        } else if ( CheckGameState( e_GameState.GAMEOVER ) ) {
            Screen.showCursor = true;

            for ( int i = 0; i < PlayerList.Count; i++ ) {
                PlayerList[i].SetParticleEmission( false );
            }

            // Offline, Continue reloads at once; online it sends one retry request, and
            // RequestReload handles the wait for the partner.
            if ( cInput.GetButtonDown( "Continue" ) && _canAlterGameState ) {
                _canAlterGameState = false;

                // Random.Range with ints excludes the upper bound, so index 0 or 1 is picked and
                // sfx_Retry needs at least two clips.
                AudioManager.Instance.PlayAudioClip(sfx_Retry[UnityEngine.Random.Range(0, 2)], 1);

                if(!PhotonNetwork.offlineMode) {
                    if(!_multiplayRetryRequestLocal)
                        RequestReload(true);
                } else {
                    LoadLevel(Application.loadedLevelName);
                }
            }

            if ( cInput.GetButtonDown( "Escape" ) && _canAlterGameState ) {
                _canAlterGameState = false;

                // Quitting goes back to the survival settings or level select scene and clears the
                // per-level counters.
                LoadLevel(IsSurvivalMode ? "Survival Settings" : "Level Select");

                //Statistics
                LevelState.Reset();
                Statistics.ResetLevelDeathCounter();
                Statistics.ResetLevelRestartCounter();
            }
        } else if ( CheckGameState( e_GameState.Disconnected ) ) {
            Screen.showCursor = true;

            for ( int i = 0; i < PlayerList.Count; i++ ) {
                PlayerList[i].SetParticleEmission( false );
            }

            if ( cInput.GetButtonDown( "Escape" ) && _canAlterGameState ) {
                _canAlterGameState = false;

                LoadLevel(IsSurvivalMode ? "Survival Settings" : "Level Select");

                //Statistics
                LevelState.Reset();
                Statistics.ResetLevelDeathCounter();
                Statistics.ResetLevelRestartCounter();
            }
        }
    }

    /// <summary>
    /// Returns the other player's z minus this player's z, so a positive value means the other is
    /// further along z. Example: this z=10, other z=14 gives 4. A player not in the first two slots
    /// gets 0.
    /// </summary>
    public float GetDistanceToOtherChara( PlayerController thisChara ) {
        PlayerController otherChara;

        if (thisChara == PlayerList[0]) {
            otherChara = PlayerList[1];
        } else if (thisChara == PlayerList[1]) {
            otherChara = PlayerList[0];
        } else { 
            return 0f;
        }

        return otherChara.transform.position.z - thisChara.transform.position.z;
    }

    /// <summary>
    /// Switching to Loading first hides every panel and disables the alternate mouse controller
    /// before the load screen starts.
    /// </summary>
    private void LoadLevel(string levelName) {
        ChangeGameState( e_GameState.Loading );
        LoadScreen.Instance.LoadLevel( levelName, false );
    }
    #endregion

    #region Character

    /// <summary>
    /// Layer 10 maps to the first player and 11 to the second; any other layer, or a side with no
    /// player yet, gives null.
    /// </summary>
    public PlayerController CharacterFromSide( int layer ) {
        if ( layer == 10 && PlayerList.Count > 0) {
            return PlayerList[0];
        }
        if ( layer == 11 && PlayerList.Count > 1 ) {
            return PlayerList[1];
        }
        return null;
    }

    /// <summary>
    /// Returns the first player whose character differs from chara, or None when none differs or
    /// the list is empty.
    /// </summary>
    public e_Character GetOtherCharacter( e_Character chara ) {
        for ( int i = 0; i < PlayerList.Count; i++ ) {
            if ( PlayerList[i].characterName != chara ) {
                return PlayerList[i].characterName;
            }
        }

        return e_Character.None;
    }

    /// <summary>
    /// Returns the first entry that is not playerController, or null if none exists.
    /// </summary>
    public PlayerController GetOtherPlayer(PlayerController playerController) {
        for (int i = 0; i < PlayerList.Count; i++) {
            if (PlayerList[i] != playerController) {
                return PlayerList[i];
            }
        }

        return null;
    }

    public void AddPlayer( PlayerController pc ) {
        PlayerList.Add( pc );
    }
    #endregion

    #region Multiplayer

    /// <summary>
    /// Retry votes after game over: one for this client and one for the partner, both needed before
    /// the master reloads.
    /// </summary>
    private bool _multiplayRetryRequestLocal = false;
    private bool _multiplayRetryRequestRemote = false;

    public MultiplayerGameState multiplayGameState;

    private bool _dontDisconnectOnDestroy = false;

    /// <summary>
    /// The reason is set before changing state so the disconnected panel reads it; if already
    /// Disconnected, ChangeGameState returns early and the panel is not shown again.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
        multiplayGameState = MultiplayerGameState.PartnerDisconnected;
        ChangeGameState(e_GameState.Disconnected);
    }

    public override void OnDisconnectedFromPhoton() {
        multiplayGameState = MultiplayerGameState.Disconnected;
        ChangeGameState(e_GameState.Disconnected);
    }

    /// <summary>
    /// Runs on every client. Photon message dispatch is paused during the load, and the flag keeps
    /// OnDestroy from leaving the room.
    /// </summary>
    [RPC]
    private void ReloadLevel(int level, bool clearStats) {
        Debug.Log("Reload Level");

        if(clearStats) {
            LevelState.Reset();
            Statistics.ResetLevelDeathCounter();
            Statistics.ResetLevelRestartCounter();
        }

        _dontDisconnectOnDestroy = true;
        PhotonNetwork.isMessageQueueRunning = false;
        PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = true;
        Application.LoadLevel(level);
    }

    /// <summary>
    /// Called with true by this client's Continue, which forwards it to the partner with false.
    /// Whichever vote arrives second, the master sees both flags set and tells all clients to
    /// reload.
    /// </summary>
    [RPC]
    private void RequestReload(bool local) {
        if (local) {
            _multiplayRetryRequestLocal = true;
            photonView.RpcSecure("RequestReload", PhotonTargets.Others, true, false);
            if(!_multiplayRetryRequestRemote) {
                LevelUI.instance.uiGameOver.txtMultiplayRetry.text = "Waiting on " + GetRemotePlayer().characterName + "...";
            } else {
                LevelUI.instance.uiGameOver.txtMultiplayRetry.text = "Retrying!";
            }
        } else {
            _multiplayRetryRequestRemote = true;
            LevelUI.instance.uiGameOver.txtMultiplayRetry.text = GetRemotePlayer().characterName + " wants to retry!";
        }

        if (PhotonNetwork.isMasterClient && _multiplayRetryRequestLocal && _multiplayRetryRequestRemote) {
            // clearStats is false here, so a retry after game over keeps the death and restart
            // counters.
            photonView.RpcSecure("ReloadLevel", PhotonTargets.All, true, Application.loadedLevel, false);
        }
    }

    private LevelCompleteChoice _levelCompleteChoiceLocal;
    private LevelCompleteChoice _levelCompleteChoiceRemote;

    /// <summary>
    /// Same vote pattern as RequestReload: a local choice is stored and forwarded with local false,
    /// both choices are shown in the panel text, and the master acts when the two match.
    /// </summary>
    [RPC]
    public void SetLevelCompleteChoice(bool local, int choice) {
        if(local) {
            _levelCompleteChoiceLocal = (LevelCompleteChoice)choice;
            photonView.RpcSecure("SetLevelCompleteChoice", PhotonTargets.Others, true, false, choice);
        } else {
            _levelCompleteChoiceRemote = (LevelCompleteChoice)choice;
        }

        string s = string.Empty;

        if(_levelCompleteChoiceLocal == LevelCompleteChoice.NextLevel) {
            s = GetLocalPlayer().characterName + "(you) wants to proceed to the next level.";
        }
        else if(_levelCompleteChoiceLocal == LevelCompleteChoice.Retry) {
            s = GetLocalPlayer().characterName + "(you) wants to retry.";
        }

        if(_levelCompleteChoiceRemote == LevelCompleteChoice.NextLevel) {
            s += "\n" + GetRemotePlayer().characterName + " wants to proceed to the next level.";
        } else if (_levelCompleteChoiceRemote == LevelCompleteChoice.Retry) {
            s += "\n" + GetRemotePlayer().characterName + " wants to retry.";
        }

        LevelUI.instance.uiLevelComplete.txtMultiplay.text = s;

        // Only the master client sends the resulting RPC, so the level change starts once for all
        // clients.
        if (PhotonNetwork.isMasterClient && _levelCompleteChoiceLocal == _levelCompleteChoiceRemote) {
            if(_levelCompleteChoiceLocal == LevelCompleteChoice.NextLevel) {
                int l = LevelSettingsBehaviour.instance.level;
                LevelDifficulty d = LevelSettingsBehaviour.instance.difficulty;

                string levelName = string.Empty;

                // Builds the next scene name from the level number and difficulty. Example: level
                // 3 on Easy gives "Level 4 Easy"; level 10 or higher gives "Epilogue".
                if(l < 10) {
                    levelName = "Level " + (l + 1) + (d == LevelDifficulty.Easy ? " Easy" : string.Empty);
                } else {
                    levelName = "Epilogue";
                }

                photonView.RpcSecure("ProceedToLevel", PhotonTargets.All, true, levelName);
            } else if(_levelCompleteChoiceLocal == LevelCompleteChoice.Retry) {
                // A retry from the complete screen passes true, clearing the level counters.
                photonView.RpcSecure("ReloadLevel", PhotonTargets.All, true, Application.loadedLevel, true);
            }
        }
    }

    [RPC]
    private void ProceedToLevel(string levelName) {
        Debug.Log("PTL " + levelName);

        // Only for the epilogue is the flag left false, so OnDestroy disconnects on that load.
        if(levelName != "Epilogue") {
            _dontDisconnectOnDestroy = true;
        }

        LevelState.Reset();
        Statistics.ResetLevelDeathCounter();
        Statistics.ResetLevelRestartCounter();

        PhotonNetwork.isMessageQueueRunning = false;
        PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = true;

        Application.LoadLevel(levelName);
    }

    /// <summary>
    /// Null when offline or outside a room; otherwise the first entry if it is flagged remote, else
    /// the second.
    /// </summary>
    private PlayerController GetRemotePlayer() {
        if(PhotonNetwork.offlineMode || !PhotonNetwork.inRoom) {
            return null;
        }

        if(PlayerList[0].isRemotePlayer) {
            return PlayerList[0];
        } else {
            return PlayerList[1];
        }
    }

    /// <summary>
    /// Offline, the first player is treated as local; online, the entry not flagged remote is
    /// returned.
    /// </summary>
    private PlayerController GetLocalPlayer() {
        if(PhotonNetwork.offlineMode || !PhotonNetwork.inRoom) {
            return PlayerList[0];
        }

        if(PlayerList[0].isRemotePlayer) {
            return PlayerList[1];
        } else {
            return PlayerList[0];
        }
    }

    /// <summary>
    /// Finds by playerNo, not list index; null when no player has that number.
    /// </summary>
    public PlayerController GetPlayer(int playerNo) {
        for(int i = 0; i < PlayerList.Count; i++) {
            if(PlayerList[i].playerNo == playerNo) {
                return PlayerList[i];
            }
        }

        return null;
    }

    public void PlayerReachedEndpoint(PlayerController pc) {
        // Sent to all clients including this one, so every client marks the player and checks for
        // victory.
        photonView.RpcSecure("RPC_SetTrigger", PhotonTargets.All, true, (byte)pc.playerNo);
    }

    /// <summary>
    /// Marks the matching player, then tests every player; victory needs reachedEndPoint on all of
    /// them, so DoVictory starts on the last arrival.
    /// </summary>
    [RPC]
    private void RPC_SetTrigger(byte player) {
        bool victory = true;

        for(int i = 0; i < PlayerList.Count; i++) {
            if(PlayerList[i].playerNo == player) {
                PlayerList[i].reachedEndPoint = true;
            }

            if(!PlayerList[i].reachedEndPoint) {
                victory = false;
            }
        }

        if(victory) {
            StartCoroutine(DoVictory());
        }
    }

    /// <summary>
    /// Waits a frame, enters FINISH_ANIM, makes every player play its victory, then tweens the main
    /// camera with easeOutQuart from its position to the players' average plus the offset over 3 s.
    /// </summary>
    private IEnumerator DoVictory() {
        yield return 0;

        Instance.ChangeGameState(e_GameState.FINISH_ANIM);

        Vector3 center = Vector3.zero;

        for(int i = 0; i < PlayerList.Count; i++) {
            center += PlayerList[i].transform.position;

            PlayerList[i].Victory();
        }

        center /= PlayerList.Count;


        var target = center + VICTORY_CAMERA_OFFSET;
        var camStart = Camera.main.transform.position;
        var camDiff = target - camStart;

        var camRotStart = Camera.main.transform.rotation.eulerAngles;
        // DeltaAngle gives the shortest signed turn per axis. Example: a start y of 350 towards
        // -32 gives -22 rather than a turn of 338 degrees.
        var camRotDiff = new Vector3(Mathf.DeltaAngle(camRotStart.x, VICTORY_CAMERA_ROTATION.x), Mathf.DeltaAngle(camRotStart.y, VICTORY_CAMERA_ROTATION.y), Mathf.DeltaAngle(camRotStart.z, VICTORY_CAMERA_ROTATION.z));

        var startTime = Time.time;
        var finish = false;
        while(Time.time - startTime < VICTORY_CAMERA_ANIMATE_DURATION) {
            if(!finish) {
                // FINISH and its level complete panel come 0.9 s into the tween while the camera
                // keeps moving.
                if(Time.time - startTime >= VICTORY_DELAY) {
                    Instance.ChangeGameState(e_GameState.FINISH);
                    finish = true;
                }
            }

            var t = Time.time - startTime;

            Camera.main.transform.position = Brivetia.Animation.Easing.VectorEase(
                new Brivetia.Animation.Easing.FloatEaseDelegate(Brivetia.Animation.Easing.easeOutQuart),
                camStart, camDiff, t, VICTORY_CAMERA_ANIMATE_DURATION
                );

            Camera.main.transform.rotation = Quaternion.Euler(Brivetia.Animation.Easing.VectorEase(
                new Brivetia.Animation.Easing.FloatEaseDelegate(Brivetia.Animation.Easing.easeOutQuart),
                camRotStart, camRotDiff, t, VICTORY_CAMERA_ANIMATE_DURATION
                ));
            yield return 0;
        }

        yield return new WaitForSeconds(VICTORY_DELAY);
    }

    #endregion

	#region Level Settings

	/// <summary>
	/// Read in Awake, Start and elsewhere to choose offline play, the life-saver path, the Steam
	/// coin count, best distance and the quit scene.
	/// </summary>
	public bool IsSurvivalMode;

	#endregion

	#region Statistics

	[HideInInspector]
	public float SurvivalDistanceTravelled;

	#endregion
}

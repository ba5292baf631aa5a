/*
 * Creates the player characters through PhotonNetwork at the left and right start points, numbers
 * them 0 and 1, puts each player's hierarchy on its own layer and tags both. It then builds one
 * wall template and hands it, with a distance and a player number, to each player's
 * CreateAntiCheats component. The static Instance exposes the factory set in Awake.
 */
using UnityEngine;

public class CharacterFactory : MonoBehaviour {

	public Transform 	leftStartPosition;
	public Transform 	rightStartPosition;

	public GameObject[] characterList_prefab;

    public GameObject Player1;
	public GameObject Player2;

	public void Awake () 
	{
        _characterFactorySingleton = this;

        // Player1 is created only offline or on the master client, and Player2 only offline or
        // outside a room; all later lines read both, so they expect both to be set here.
        if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {
            e_Character playerOne = (e_Character)SurvivalSettings.GetPlayerOne();
            Player1 = PhotonNetwork.Instantiate("Prefabs/Characters/Goats/" + playerOne, leftStartPosition.position, Quaternion.identity, 0);
        }
        if(PhotonNetwork.offlineMode || !PhotonNetwork.inRoom) {
		    e_Character playerTwo = (e_Character) SurvivalSettings.GetPlayerTwo();
            Player2 = PhotonNetwork.Instantiate("Prefabs/Characters/Goats/" + playerTwo, rightStartPosition.position, Quaternion.identity, 0);
        }
        // characterList_prefab must hold an entry at the player-two index for this name lookup.
        Player2.name = characterList_prefab[SurvivalSettings.GetPlayerTwo()].name;

        Player1.GetComponent<PlayerController>().playerNo = 0;
        Player2.GetComponent<PlayerController>().playerNo = 1;

        SetLayerToPlayer(Player1, 8);
        SetLayerToPlayer(Player2, 9);

        Player1.tag = Player2.tag = "Character";

        CreateAntiCheats cAC1 = Player1.GetComponent<CreateAntiCheats>();
        CreateAntiCheats cAC2 = Player2.GetComponent<CreateAntiCheats>();

        // One wall object gets a kinematic Rigidbody, a scale and a layer, is assigned to both
        // anti-cheat components as their template, then is destroyed at the end of Awake.
        GameObject newMask = new GameObject("AntiCheat Wall", new System.Type[] { typeof(BoxCollider) });
        newMask.AddComponent<Rigidbody>().isKinematic = true;
        newMask.transform.localScale = new Vector3(100, 25, 1);
        newMask.layer = 12;
        cAC1.AC_WallPrefab = newMask;
        cAC1.TargetToSpawn = Player1;
        cAC1.MaxDistance = 30;
        cAC1.AttachedPlayer = 1;
        cAC2.AC_WallPrefab = newMask;
        cAC2.TargetToSpawn = Player2;
        cAC2.MaxDistance = 30;
        cAC2.AttachedPlayer = 2;
        Destroy(newMask);
    }

    static void SetLayerToPlayer(GameObject gobj, int layer)
    {
        // Objects carrying a particle system go to layer 15 and all others to the given layer; the
        // recursion repeats this down the whole hierarchy.
        gobj.layer = gobj.particleSystem != null ? 15 : layer;

        foreach (Transform child in gobj.transform)
        {
            child.gameObject.layer = child.particleSystem != null ? 15 : layer;
            SetLayerToPlayer(child.gameObject, layer);
        }
    }

    private static CharacterFactory _characterFactorySingleton;

    public static CharacterFactory Instance
    {
        get { return _characterFactorySingleton; }
    }
}

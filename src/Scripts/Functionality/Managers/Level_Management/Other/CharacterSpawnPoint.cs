/*
 * On start, spawns a networked character at this point when the point belongs to the local client,
 * then gives it this point's player number.
 */
using UnityEngine;

public class CharacterSpawnPoint : MonoBehaviour
{
  public int playerNo;
  public e_Character characterToSpawn;

  private void Start()
  {
    bool spawnHere = false;
    // Offline every point spawns; online, the master client takes player 0 and other clients take
    // player 1.
    if (PhotonNetwork.offlineMode)
      spawnHere = true;
    else if (this.playerNo == 0 && PhotonNetwork.isMasterClient)
      spawnHere = true;
    else if (this.playerNo == 1 && !PhotonNetwork.isMasterClient)
      spawnHere = true;
    if (!spawnHere)
      return;
    GameObject character = PhotonNetwork.Instantiate("Prefabs/Characters/Goats/" + this.characterToSpawn, this.transform.position, Quaternion.identity, 0);
    character.name = character.name.Replace("(Clone)", string.Empty);
    PlayerController player = character.GetComponent<PlayerController>();
    player.playerNo = this.playerNo;
  }

  private void OnDrawGizmos()
  {
    Gizmos.DrawSphere(this.transform.position, 1f);
  }
}

using UnityEngine;

public class CharacterSpawnPoint : MonoBehaviour
{
  public int playerNo;
  public e_Character characterToSpawn;

  private void Start()
  {
    bool flag = false;
    if (PhotonNetwork.offlineMode)
      flag = true;
    else if (this.playerNo == 0 && PhotonNetwork.isMasterClient)
      flag = true;
    else if (this.playerNo == 1 && !PhotonNetwork.isMasterClient)
      flag = true;
    if (!flag)
      return;
    GameObject gameObject = PhotonNetwork.Instantiate("Prefabs/Characters/Goats/" + (object) this.characterToSpawn, this.transform.position, Quaternion.identity, 0);
    gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
    PlayerController component = gameObject.GetComponent<PlayerController>();
    component.playerNo = this.playerNo;
  }

  private void OnDrawGizmos()
  {
    Gizmos.DrawSphere(this.transform.position, 1f);
  }
}

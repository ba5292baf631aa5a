/*
 * Belongs to one track segment and caches its blocks and its side's coin and trap prefabs. It
 * builds a trigger box around the segment that carries the segment's name and side.
 * RefreshWithPrefabs resets the blocks and lets the master client spawn coins and traps at the
 * side's current rates.
 */
using UnityEngine;

public class SegmentSubManager : MonoBehaviour
{
  private const string COIN_PREFAB_PATH = "Prefabs/Collectables/Coin";
  public float TileSizeOffset = 0.5f;
  public Transform FirstTilePosition;
  public Transform LastTilePosition;
  private Base_Block[] _blockList;
  private GameObject _coinPrefab;
  private string[] _trapPrefabs;
  private bool _isRightSide;

  private void Awake()
  {
    this._blockList = this.transform.GetComponentsInChildren<Base_Block>();
    // Needs the parent side's SegmentManager instance to be registered already.
    this._isRightSide = this.transform.parent.GetComponent<SegmentManager>().IsRightSide;
    if (this._isRightSide)
    {
      this._coinPrefab = SegmentManager.RightInstance.CoinPrefab;
      this._trapPrefabs = SegmentManager.RightInstance.TrapPrefabs;
    }
    else
    {
      this._coinPrefab = SegmentManager.LeftInstance.CoinPrefab;
      this._trapPrefabs = SegmentManager.LeftInstance.TrapPrefabs;
    }
  }

  private void Start()
  {
    GameObject segmentCollider = new GameObject("segmentCollider", new System.Type[1]
    {
      typeof (BoxCollider)
    });
    segmentCollider.collider.isTrigger = true;
    segmentCollider.transform.parent = this.transform;
    // The box is centred between the first and last tile, shifted 1.5 forward, and placed at x -20
    // on the right or -14 on the left. It measures 60 by 100 by the segment length plus 30.
    Vector3 colliderPosition = (this.FirstTilePosition.localPosition + this.LastTilePosition.localPosition) / 2f;
    colliderPosition.z += 1.5f;
    colliderPosition.x = this._isRightSide ? -20f : -14f;
    segmentCollider.transform.localPosition = colliderPosition;
    Vector3 size = this.LastTilePosition.localPosition - this.FirstTilePosition.localPosition;
    ((BoxCollider) segmentCollider.collider).size = new Vector3(60f, 100f, size.z + 30f);
    SurvivalCollisionTrigger collisionTrigger = segmentCollider.AddComponent<SurvivalCollisionTrigger>();
    collisionTrigger.GameObjectParentName = this.gameObject.name;
    collisionTrigger.IsRightSide = this._isRightSide;
    Vector3 localPosition = collisionTrigger.transform.localPosition;
    localPosition.y = 0.0f;
    collisionTrigger.transform.localPosition = localPosition;
  }

  public void RefreshWithPrefabs(int segmentIncrement)
  {
    float coinSpawnRate = (this._isRightSide ? SegmentManager.RightInstance : SegmentManager.LeftInstance).CoinSpawnRate;
    float trapSpawnRate = (this._isRightSide ? SegmentManager.RightInstance : SegmentManager.LeftInstance).TrapSpawnRate;
    if (this._coinPrefab == null || this._trapPrefabs == null)
    {
      Debug.LogError("Please add the appropriate prefabs to the SegmentManager objects.");
    }
    else
    {
      foreach (Base_Block block in this._blockList)
      {
        block.gameObject.SetActive(true);
        block.ResetPosition();
        // The fall delay shrinks by 2 per batch, with a floor of 2: batch 0 gives 11, batch 2
        // gives 7, and batch 5 and later give 2.
        block.DelayToFall = Mathf.Max(11 - segmentIncrement * 2, 2);
        // Random.Range(0,100) yields 0 to 99, so a rate of 30 passes on 71 to 99, 29 values in
        // 100. Only non-stone blocks with no child yet can get a coin. The coin is raised 0 to 8
        // units and parented to the block.
        if (block.OriginalMaterial != e_BlockMaterial.Stone && block.transform.childCount == 0 && PhotonNetwork.isMasterClient && (double) Random.Range(0, 100) > 100.0 - (double) coinSpawnRate)
        {
          GameObject coin = PhotonNetwork.Instantiate(COIN_PREFAB_PATH, block.transform.position + new Vector3(0.0f, (float) Random.Range(0, 9), 0.0f), Quaternion.identity, 0);
          coin.transform.parent = block.transform;
        }
        if (block.OriginalMaterial == e_BlockMaterial.Stone && PhotonNetwork.isMasterClient && (double) Random.Range(0, 100) > 100.0 - (double) trapSpawnRate)
        {
          bool flanked = false;
          bool flankedLeftAndRight = false;
          RaycastHit hitInfo;
          // Uses 6-unit raycasts. Hits on both left and right mark the block flanked and turn the
          // trap -90 degrees; hits front and back only mark it flanked.
          if (Physics.Raycast(block.transform.position, Vector3.right, out hitInfo, 6f) && Physics.Raycast(block.transform.position, Vector3.left, out hitInfo, 6f))
          {
            flanked = true;
            flankedLeftAndRight = true;
          }
          if (Physics.Raycast(block.transform.position, Vector3.forward, out hitInfo, 6f) && Physics.Raycast(block.transform.position, Vector3.back, out hitInfo, 6f))
            flanked = true;
          // Unflanked blocks draw from every trap name but the last, since the int upper bound is
          // exclusive.
          string trapName = flanked ? this._trapPrefabs[Random.Range(0, this._trapPrefabs.Length)] : this._trapPrefabs[Random.Range(0, this._trapPrefabs.Length - 1)];
          GameObject trap = PhotonNetwork.Instantiate("Prefabs/Blocks/Trap Blocks/" + trapName, block.transform.position, Quaternion.identity, 0);
          if (trap != null)
          {
            if (flankedLeftAndRight)
              trap.transform.Rotate(Vector3.up, -90f);
            block.Disappear();
          }
        }
      }
    }
  }
}

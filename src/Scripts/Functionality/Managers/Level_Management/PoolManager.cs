/*
 * Pre-instantiates 200 inactive normal tiles at the manager's position on Awake and exposes the
 * manager as Instance. getTiles returns the first pooled normal tile without removing or
 * activating it. It returns null for other block types or for an empty pool. Pressing M calls
 * getTiles and discards the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
  public const int MAX_NORMAL_TILES = 200;
  public const int MAX_TJUMP_TILES = 75;
  public const int MAX_TSLIDE_TILES = 75;
  public Base_Block.e_Block_Type blockType;
  public GameObject tile_Prefab;
  public GameObject tJump_Prefab;
  public GameObject tSlide_Prefab;
  public List<GameObject> tileList;
  public List<GameObject> tJumpTileList;
  public List<GameObject> tSlideTileList;
  private static PoolManager _poolManagerSingleton;

  public static PoolManager Instance
  {
    get
    {
      return PoolManager._poolManagerSingleton;
    }
  }

  private void Awake()
  {
    // Each Awake overwrites the singleton, so with two managers the later one wins; Instance is
    // null before any Awake.
    PoolManager._poolManagerSingleton = this;
    this.CreateNormalTilesSet();
  }

  private void CreateNormalTilesSet()
  {
    this.tileList = new List<GameObject>();
    for (int index = 0; index < PoolManager.MAX_NORMAL_TILES; ++index)
    {
      this.tileList.Add(Object.Instantiate(this.tile_Prefab, this.transform.position, Quaternion.identity) as GameObject);
      this.tileList[index].SetActive(false);
    }
  }

  /// <summary>
  /// Unlike the normal set, these 75 tiles stay active after creation.
  /// </summary>
  private void CreateTJumpTilesSet()
  {
    this.tJumpTileList = new List<GameObject>();
    for (int index = 0; index < PoolManager.MAX_TJUMP_TILES; ++index)
      this.tJumpTileList.Add(Object.Instantiate(this.tJump_Prefab, this.transform.position, Quaternion.identity) as GameObject);
  }

  private void CreateTSlideTilesSet()
  {
    this.tSlideTileList = new List<GameObject>();
    for (int index = 0; index < PoolManager.MAX_TSLIDE_TILES; ++index)
      this.tSlideTileList.Add(Object.Instantiate(this.tSlide_Prefab, this.transform.position, Quaternion.identity) as GameObject);
  }

  private void Update()
  {
    if (!Input.GetKeyDown(KeyCode.M))
      return;
    this.getTiles(Base_Block.e_Block_Type.NORMAL);
  }

  public GameObject getTiles(Base_Block.e_Block_Type eBlockType)
  {
    switch (eBlockType)
    {
      case Base_Block.e_Block_Type.NORMAL:
        if (this.tileList.Count > 0)
          return this.tileList[0];
        break;
    }
    return null;
  }

  private void returnTiles()
  {
  }
}

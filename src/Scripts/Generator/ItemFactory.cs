/*
 * Places coins on a segment's tiles after the AreaSegment on the same object has built its grid.
 * For each of the four columns it finds the first active non-trap tile from row 0 up, then puts
 * coins on it and on up to two active tiles after it in that column. createCoin separately spawns
 * a pair of coin prefabs three units apart along Z.
 */
using UnityEngine;

public class ItemFactory : MonoBehaviour {

	[SerializeField]
	private GameObject coin_Prefab;
	public AreaSegment segmentInstance;

	/// <summary>
	/// Start runs after the AreaSegment's Awake, so the grid already exists here.
	/// </summary>
	void Start()
	{
		segmentInstance = GetComponent<AreaSegment>();

		for(int column = 0; column < 4; column++) {
			generateCoinPattern(column);
		}
	}

    public void createCoin(Vector3 position)
    {
        GameObject go = Instantiate(coin_Prefab, position, Quaternion.identity) as GameObject;
        go.transform.parent = gameObject.transform;

        go = Instantiate(coin_Prefab, new Vector3(position.x, position.y, position.z + 3), Quaternion.identity) as GameObject;
        go.transform.parent = gameObject.transform;
    }

    void generateCoinPattern(int column)
    {
        GameObject[,] tiles = segmentInstance.ListOfTiles;
        // Only this column's flags are copied; other columns stay false in the new array.
        bool[,] tileIsActive = new bool[tiles.GetLength(0), tiles.GetLength(1)];
        for (int row = 0; row < tiles.GetLength(1); row++)
            tileIsActive[column, row] = segmentInstance.getTileIsActive(column, row);
        for (int row = 0; row < tiles.GetLength(1); row++)
            if (segmentInstance.isNormalTile(column, row))
            {
                GenerateItems(tiles, tiles[column, row], tileIsActive);
                return;
            }
    }

    public void GenerateItems(GameObject[,] TileList, GameObject StartPositionObject, bool[,] Tile_IsActive)
    {

        StartPositionObject.GetComponent<Base_Block>().CreateCoin();

        //// Up 1x
        for (int i = 1; i < 3; ++i)
        {
            // Stops once the next row passes the grid end; a start on row 18 can add a coin on row
            // 19 at most.
            if ((int)StartPositionObject.GetComponent<Base_Block>().Grid_Position.y + i >= TileList.GetLength(1))
            {
                return;
            }
            else if (Tile_IsActive[(int)StartPositionObject.GetComponent<Base_Block>().Grid_Position.x, (int)StartPositionObject.GetComponent<Base_Block>().Grid_Position.y + i])
            {
                TileList[(int)StartPositionObject.GetComponent<Base_Block>().Grid_Position.x, (int)StartPositionObject.GetComponent<Base_Block>().Grid_Position.y + i].GetComponent<Base_Block>().CreateCoin();
            }
        }
    }
}

/*
 * Builds one 4 by 20 grid of falling tiles for a track segment: a random scatter, a row fill, then
 * neighbour-fill passes that link tiles up, then a pass that turns some traps back into plain
 * cubes. IsActive, isTrap and RowActive mirror the grid in ListOfTiles and are shared by every
 * pass. BlockGenerator rolls whether a cell gets a tile and of what kind, while AddBlock and
 * ClearBlock create and remove the tile objects. Other scripts query the finished grid through
 * getTileIsActive, isNormalTile and the position helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaSegment : MonoBehaviour {

	public Transform StartPoint;
	public float CubeSize;

	/// <summary>
	/// Indexed [column, row]; a cell stays null until AddBlock fills it.
	/// </summary>
	public GameObject[,] ListOfTiles;
	/// <summary>
	/// Holds only tiles that carry a Base_Block; ClearBlock removes from it.
	/// </summary>
	public List<GameObject> ListOfActiveTiles;

	private bool[,] IsActive;

	/// <summary>
	/// True for a row once BlockGenerator has placed any tile in it; CheckEmptyRows reads it.
	/// </summary>
	public bool[] RowActive;
	public bool[,] isTrap;
	
	private int MaxSizeX;
    private int MaxSizeZ;
	
	public e_BlockMaterial blockMaterial;
	public GameObject Cube_prefab;
    public GameObject None_Prefab;
    public GameObject Red_Prefab;
    public GameObject Blue_Prefab;
    public GameObject Green_Prefab;
    public GameObject Yellow_Prefab;

	public GameObject tJump_Prefab;
	public GameObject tSlide_Prefab;

	/// <summary>
	/// Counts CheckDiagonalTiles passes; Awake resets it to zero after generation.
	/// </summary>
	public int NumberOfTimesChecked;
    public bool isLeft;

    private enum e_Difficulty { EASY, NORMAL, HARD }

	void Awake () 
	{
        Initialise();

        // The grid is laid out with the segment unrotated; AddBlock parents tiles to it, so
        // restoring the rotation afterwards turns them with the segment.
        Quaternion pTemp = transform.rotation;
        transform.rotation = Quaternion.identity;

        GenerateArea();
		CheckEmptyRows();

		// Each BlockGenerator call succeeds only half the time, so three rounds of adjacent,
		// diagonal and adjacent fills raise the chance that isolated tiles gain neighbours.
		for (int i = 0; i < 3; i++) {
			CheckAdjacentTiles();
			CheckDiagonalTiles();
			CheckAdjacentTiles();
		}

		// Runs last so it sees the final layout.
		CheckTrapPlacement();

        transform.rotation = pTemp;
		NumberOfTimesChecked = 0;
	}
	
	void Update () 
	{
		// Debug keys rerun single passes on the built grid.
		if(Input.GetKeyDown(KeyCode.G)) {
			CheckAdjacentTiles ();	
		}

		if (Input.GetKeyDown (KeyCode.F)) {
			CheckDiagonalTiles();
		}

		if (Input.GetKeyDown (KeyCode.H)) {
			CheckTrapPlacement();
		}
	}

	void Initialise()
	{
        MaxSizeX = 4;
        MaxSizeZ = 20;

        StartPoint = gameObject.transform;
        // Tile spacing equals the prefab's rendered width along X.
        CubeSize = Cube_prefab.renderer.bounds.size.x;

        IsActive = new bool[MaxSizeX, MaxSizeZ];
		isTrap = new bool[MaxSizeX, MaxSizeZ];
		RowActive = new bool[MaxSizeZ];

		for(int rowIndex = 0; rowIndex < MaxSizeZ; rowIndex++) {
			RowActive[rowIndex] = false;
		}

		ListOfTiles = new GameObject[MaxSizeX, MaxSizeZ];
		ListOfActiveTiles = new List<GameObject>();
	}

	void GenerateArea()
	{
		for(int ctr_Z = 0; ctr_Z < MaxSizeZ; ctr_Z++) {
			for(int ctr_X = 0; ctr_X < MaxSizeX; ctr_X++) {
				// Cell centre: with CubeSize 2 and start x 10, column 3 gives 3 * 2 + 10 + 1 = 17.
				float xPosition = (ctr_X * CubeSize)+(StartPoint.position.x + CubeSize / 2f);
				float zPosition = (ctr_Z * CubeSize)+(StartPoint.position.z + CubeSize / 2f);
                                
				BlockGenerator (xPosition, zPosition, new Vector2(ctr_X, ctr_Z));
			}
		}
	}

	void CheckAdjacentTiles()
	{
		for(int ctr_Z = 0; ctr_Z < MaxSizeZ; ctr_Z++) {
			for(int ctr_X = 0; ctr_X < MaxSizeX; ctr_X++) {
				// Tiles created at a later row or column during this scan are visited later in the
				// same pass, so growth can chain forward.
				if(IsActive[ctr_X, ctr_Z]) {
					// Check Z Values
					if(ctr_Z < MaxSizeZ && ctr_Z >= 0) {
						// Edge rows can only reach inward; in middle rows a neighbour is tried
						// only when both Z neighbours are empty, picking up or down by coin flip.
						if(ctr_Z == 0) {
							if(!IsActive[ctr_X, ctr_Z+1]) {
								BlockGenerator( get_xPosition(ctr_X), get_zPosition(ctr_Z+1), new Vector2(ctr_X, ctr_Z+1));
							}
						}

						else if(ctr_Z == (MaxSizeZ - 1)) {
							if(!IsActive[ctr_X, ctr_Z - 1]) {
								BlockGenerator( get_xPosition(ctr_X), get_zPosition(ctr_Z - 1), new Vector2(ctr_X, ctr_Z - 1));
							}
						}

						else {
							if(!IsActive[ctr_X, ctr_Z+1] && !IsActive[ctr_X, ctr_Z - 1]) {
								if(Random.value >= 0.5f) {
									BlockGenerator( get_xPosition(ctr_X), get_zPosition(ctr_Z+1), new Vector2(ctr_X, ctr_Z+1));
								}

								else {
									BlockGenerator( get_xPosition(ctr_X), get_zPosition(ctr_Z - 1), new Vector2(ctr_X, ctr_Z - 1));
								}
							}
						}
					}
					
					// Check X Values
					if(ctr_X < MaxSizeX && ctr_X >= 0) {
						// Along X, middle columns always try the +X side.
						if(ctr_X == 0) {
							if(!IsActive[ctr_X+1,ctr_Z]) {
								BlockGenerator( get_xPosition(ctr_X+1), get_zPosition(ctr_Z), new Vector2(ctr_X+1, ctr_Z));
							}
						}
						
						else if(ctr_X == (MaxSizeX - 1)) {
							if(!IsActive[ctr_X - 1, ctr_Z]) {
								BlockGenerator( get_xPosition(ctr_X - 1), get_zPosition(ctr_Z), new Vector2( ctr_X - 1, ctr_Z));
							}
						}
						
						else {
							if(!IsActive[ctr_X + 1, ctr_Z] && !IsActive[ctr_X - 1, ctr_Z]) {
								BlockGenerator( get_xPosition(ctr_X + 1), get_zPosition(ctr_Z), new Vector2(ctr_X + 1, ctr_Z));
							}
						}
					}
				}
			}
		}
	}

	void CheckTrapPlacement()
	{
		for(int ctr_Z = 0; ctr_Z < MaxSizeZ; ctr_Z++) {
			for(int ctr_X = 0; ctr_X < MaxSizeX; ctr_X++) {
				// Rows stop below MaxSizeZ - 2 so ctr_Z + 2 stays in range; traps in the last two
				// rows are left as they are.
				if(IsActive[ctr_X, ctr_Z] && isTrap[ctr_X, ctr_Z] && ctr_Z < MaxSizeZ - 2) {
					// A trap followed by a trap or a gap in the same column, or with a trap two
					// rows ahead, is destroyed and replaced by a plain cube, which leaves its
					// isTrap flag cleared.
					if(isTrap[ctr_X, ctr_Z + 1] || !IsActive[ctr_X, ctr_Z + 1]) {
						ClearBlock(new Vector2(ctr_X, ctr_Z));
						AddBlock ( get_xPosition(ctr_X), get_zPosition(ctr_Z), new Vector2(ctr_X, ctr_Z), Cube_prefab);
					}

					if(isTrap[ctr_X, ctr_Z + 2]) {
						ClearBlock (new Vector2(ctr_X, ctr_Z));
						AddBlock ( get_xPosition(ctr_X), get_zPosition(ctr_Z), new Vector2(ctr_X, ctr_Z), Cube_prefab);
					}
				}
			}
		}
	}

	bool isTrapTile(GameObject tile)
	{
		// Unity's bool conversion makes tile false for null or destroyed objects.
		if(tile) {
			if(tile.GetComponent<Base_Block>().Block_Type == Base_Block.e_Block_Type.JUMP_TRAP || tile.GetComponent<Base_Block>().Block_Type == Base_Block.e_Block_Type.SLIDE_TRAP) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	void CheckDiagonalTiles()
	{
		NumberOfTimesChecked ++;
		for(int ctr_Z = 0; ctr_Z < MaxSizeZ; ctr_Z++) {
			for(int ctr_X = 0; ctr_X < MaxSizeX; ctr_X++) {

				if(IsActive[ctr_X, ctr_Z]) {
					// Check -X, +Z
					if(ctr_X > 0 && ctr_Z + 1 < MaxSizeZ) {
						if(IsActive[ctr_X - 1, ctr_Z + 1]) {
							if(!IsActive[ctr_X - 1, ctr_Z]) {
								if(!IsActive[ctr_X, ctr_Z + 1]) {
									if(Random.value > 0.5f) {
										BlockGenerator(get_xPosition(ctr_X - 1), get_zPosition(ctr_Z), new Vector2(ctr_X - 1, ctr_Z));
									} else {
										BlockGenerator(get_xPosition(ctr_X), get_zPosition(ctr_Z + 1), new Vector2(ctr_X, ctr_Z + 1));
									}
								}
							}
						}
					}

					// Check +X, +Z
					if(ctr_X + 1 < MaxSizeX && ctr_Z + 1 < MaxSizeZ) {
						if(IsActive[ctr_X + 1, ctr_Z + 1]) {
							if(!IsActive[ctr_X + 1, ctr_Z]) {
								if(!IsActive[ctr_X, ctr_Z + 1]) {
									if(Random.value > 0.5f) {
										BlockGenerator(get_xPosition(ctr_X + 1), get_zPosition(ctr_Z), new Vector2(ctr_X + 1, ctr_Z));
									} else {
										BlockGenerator(get_xPosition(ctr_X), get_zPosition(ctr_Z + 1), new Vector2(ctr_X, ctr_Z + 1));
									}
								}
							}
						}
					}

					// Check +X, -Z
					if(ctr_X + 1 < MaxSizeX && ctr_Z > 0) {
						if(IsActive[ctr_X + 1, ctr_Z - 1]) {
							if(!IsActive[ctr_X + 1, ctr_Z]) {
								if(!IsActive[ctr_X, ctr_Z - 1]) {
									if(Random.value > 0.5f) {
										BlockGenerator(get_xPosition(ctr_X + 1), get_zPosition(ctr_Z), new Vector2(ctr_X + 1, ctr_Z));
									} else {
										BlockGenerator(get_xPosition(ctr_X), get_zPosition(ctr_Z - 1), new Vector2(ctr_X, ctr_Z - 1));
									}
								}
							}
						}
					}

					// Check -X, -Z
					if(ctr_X > 0 && ctr_Z > 0) {
						if(IsActive[ctr_X - 1, ctr_Z - 1]) {
							if(!IsActive[ctr_X - 1, ctr_Z]) {
								if(!IsActive[ctr_X, ctr_Z - 1]) {
									if(Random.value > 0.5f) {
										BlockGenerator(get_xPosition(ctr_X - 1), get_zPosition(ctr_Z), new Vector2(ctr_X - 1, ctr_Z));
									} else {
										BlockGenerator(get_xPosition(ctr_X), get_zPosition(ctr_Z - 1), new Vector2(ctr_X, ctr_Z - 1));
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public bool getTileIsActive(Vector2 tileIndex)
	{
		// Float indices are truncated to int; an index outside the 4 by 20 grid throws.
		if(IsActive[(int)tileIndex.x, (int)tileIndex.y]) {
			return true;
		} else {
			return false;
		}
	}

	public bool getTileIsActive(float xIndex, float yIndex)
	{
		if(IsActive[(int)xIndex, (int)yIndex]) {
			return true;
		} else {
			return false;
		}
	}

	public float get_xPosition(int index) {
		return (index * CubeSize) + (StartPoint.position.x + CubeSize / 2f);	
	}
	
	public float get_zPosition(int index) {
		return (index * CubeSize) + (StartPoint.position.z + CubeSize / 2f);	
	}

	void CheckEmptyRows()
	{
		// Every row with no generated tile gets one plain cube in a random column; integer
		// Random.Range excludes MaxSizeX, giving columns 0 to 3.
		for(int rowIndex = 0; rowIndex < RowActive.Length; rowIndex++) {
			if(!RowActive[rowIndex]) {
				int pRand = Random.Range(0, MaxSizeX);
				float xPosition = (pRand * CubeSize) + (StartPoint.position.x + CubeSize / 2f);
				float zPosition = (rowIndex * CubeSize) + (StartPoint.position.z + CubeSize / 2f);
                AddBlock(xPosition, zPosition, new Vector2(pRand, rowIndex), Cube_prefab);
			}
		}
	}

	public bool isNormalTile(float xIndex, float yIndex)
	{
		if(IsActive[(int)xIndex, (int)yIndex]) {
			if(!isTrap[(int)xIndex, (int)yIndex]) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	void BlockGenerator (float x_Position, float z_Position, Vector2 CubeIndex)
	{
		// Half of calls give a tile; of those, trapActive up to 0.85 gives a plain cube (85%), up
		// to 0.92 a jump trap (7%), and the rest a slide trap (8%).
		var blockActive = Random.value;
		
		if( blockActive < 0.50f) {
			RowActive[(int)CubeIndex.y] = true;
			IsActive[(int)CubeIndex.x, (int)CubeIndex.y] = true;

			var trapActive = Random.value;

			if(trapActive <= 0.85f) {
				AddBlock (x_Position, z_Position, CubeIndex, Cube_prefab);
			}

			else if (trapActive <= 0.92f){
				isTrap[(int)CubeIndex.x, (int)CubeIndex.y] = true;
				AddBlock (x_Position, z_Position, CubeIndex, tJump_Prefab);
			}

			else if (trapActive <= 1.00f) {
				isTrap[(int)CubeIndex.x, (int)CubeIndex.y] = true;
				AddBlock (x_Position, z_Position, CubeIndex, tSlide_Prefab);
			}
		} 

		else {
			// A failed roll only clears the flags; callers pass only empty cells, so no tile
			// object is left behind.
			IsActive[(int)CubeIndex.x, (int)CubeIndex.y] = false;
			isTrap[(int)CubeIndex.x, (int)CubeIndex.y] = false;
		}
	}
	 
	void ClearBlock(Vector2 CubesIndex)
	{
		// The tile leaves the active list before it is destroyed; the ListOfTiles slot is left for
		// AddBlock to overwrite.
		ListOfActiveTiles.Remove(ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y]);
		Destroy(ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y]);
		IsActive[(int)CubesIndex.x, (int)CubesIndex.y] = false;
		isTrap[(int)CubesIndex.x, (int)CubesIndex.y] = false;
	}

	void AddBlock(float xPos, float zPos, Vector2 CubesIndex, GameObject Spawn_Prefab)
	{
		// Spawned at height 0 in world space, then parented below.
		ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y] = Instantiate (Spawn_Prefab, new Vector3(xPos, 0, zPos), Quaternion.identity) as GameObject;

		// The Grid_Position set here is what ItemFactory reads to walk along a column.
		if(ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].GetComponent<Base_Block>() != null) {
			ListOfActiveTiles.Add(ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y]);
			ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].GetComponent<Base_Block>().SetGrid_Position(CubesIndex);
		}

		// AddBlock marks the cell active but never sets isTrap; BlockGenerator sets that before
		// spawning a trap.
		IsActive[(int)CubesIndex.x, (int)CubesIndex.y] = true;

		// Each tile takes its block look from SurvivalSettings and is flagged to fall.
		ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].GetComponent<Base_Block>().SetBlockType(SurvivalSettings.GetBlockType());
		ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].GetComponent<Base_Block>().DoFall = true;
		
		ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].transform.eulerAngles = new Vector3(0, 180, 0);
		ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].transform.parent = transform;

        // Left and right segments put their tiles on layers 10 and 11.
        if (isLeft) {
            ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].layer = 10;
        } else {
            ListOfTiles[(int)CubesIndex.x, (int)CubesIndex.y].layer = 11;
        }
    }
}

/*
 * Keeps a rolling list of track segments placed one after another along Z. Start spawns
 * numberOfSegments of them, and PlayerTrackerTrigger calls DeleteAreaSegment and AddAreaSegment as
 * the player moves on, removing the oldest and appending a new one past the last. The static
 * Instance is set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour {

    public GameObject prefab_ListOfSegments;
    public List<GameObject> segmentList;
    public Transform startPosition;

    public int segmentGapOffset;
    public int numberOfSegments;
    public int curSegmentIndex;

    public int MaxSizeX = 4;
    public int MaxSizeZ = 20;

    // Player
    public int playerLocationIndex;

    private static LevelGenerator levelGenerator_Singleton;
    public static LevelGenerator Instance
    {
        get { return levelGenerator_Singleton; }
    }

    void Awake()
    {
        levelGenerator_Singleton = this;
        segmentList = new List<GameObject>();

        segmentGapOffset = 0;
    }

    void Start()
    {
        for (int i = 0; i < numberOfSegments; ++i){
            AddAreaSegment();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.B))
        {
            DeleteAreaSegment();
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            AddAreaSegment();
        }
    }

    public void DeleteAreaSegment()
    {
        // Nothing is deleted until the player has reached a segment index above 3.
        if (playerLocationIndex > 3 && segmentList.Count > 0)
        {
            Destroy(segmentList[0]);
            segmentList.RemoveAt(0);
        }
    }

    public void AddAreaSegment()
    {
        // Each segment sits its index times MaxSizeZ * 6 + segmentGapOffset further along Z; with
        // MaxSizeZ 20 and gap 0, segment 3 starts 360 units ahead.
        segmentList.Add(Instantiate(prefab_ListOfSegments, new Vector3(startPosition.position.x, startPosition.position.y, startPosition.position.z + (curSegmentIndex * ((MaxSizeZ * 6) + segmentGapOffset))), Quaternion.identity) as GameObject);
        // Assigned after Instantiate, so the segment's AreaSettings Awake has already run without
        // it.
        segmentList[segmentList.Count - 1].GetComponent<AreaSettings>().segmentIndex = curSegmentIndex;
        curSegmentIndex++;
    }

    void setPlayerLocationIndex(int index)
    {
        playerLocationIndex = index;
    }
    
}

/*
 * Streams survival track segments for one side. Segments are drawn at random from a pool list,
 * chained end to end along local z, filled with coins and traps, and later returned to the pool.
 * SegmentPopper triggers SummonNextSection, which retires the current batch, places a fresh batch
 * after the last segment, raises spawn rates and moves TheSummoner to the new end. RemoveSegment
 * later deactivates a retired segment by name and puts it back in the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SegmentManager : MonoBehaviour
{
  private int _tileDistance;
  private GameObject _lastSegmentAdded;
  /// <summary>
  /// Counts completed batches; it sets spawn rates here and the block fall delay in
  /// SegmentSubManager.
  /// </summary>
  private int _segmentIncrement;
  [Range(0.0f, 100f)]
  public float CoinSpawnRate = 30f;
  [Range(0.0f, 100f)]
  public float TrapSpawnRate = 30f;
  public GameObject CoinPrefab;
  public string[] TrapPrefabs;
  public GameObject TheSummoner;
  [Header("Segment Object Management")]
  public List<GameObject> SegmentGameObjects = new List<GameObject>();
  public bool IsRightSide;
  [Header("Easy Adjustables")]
  [Range(3f, 9f)]
  public int SegmentsToRenderAtOnce = 5;
  public int DelayBeforeSegmentIsRemoved = 15;
  private List<GameObject> _activeSegmentList = new List<GameObject>();
  private List<GameObject> _previouslyActiveSegmentList = new List<GameObject>();
  private float _origTrapSpawnRate;
  private float _origCoinSpawnRate;

  public static SegmentManager LeftInstance { get; private set; }

  public static SegmentManager RightInstance { get; private set; }

  private void Awake()
  {
    if (this.IsRightSide)
      SegmentManager.RightInstance = this;
    else
      SegmentManager.LeftInstance = this;
    this._origTrapSpawnRate = this.TrapSpawnRate;
    this._origCoinSpawnRate = this.CoinSpawnRate;
  }

  private void Start()
  {
    if (this.SegmentGameObjects.Count == 0)
    {
      Debug.LogError("Segment Array is empty.");
    }
    else
    {
      // Element 0 is always the opening segment and stays in the pool. The draw here starts at
      // index 2, so elements 0 and 1 are never picked for the first batch.
      this._activeSegmentList.Add(this.SegmentGameObjects[0]);
      for (int index = 0; index < this.SegmentsToRenderAtOnce - 1; ++index)
      {
        int randomIndex = Random.Range(2, this.SegmentGameObjects.Count);
        this._activeSegmentList.Add(this.SegmentGameObjects[randomIndex]);
        this.SegmentGameObjects.Remove(this.SegmentGameObjects[randomIndex]);
      }
      // The opening segment is activated where it stands and gets no coins or traps.
      this._activeSegmentList[0].SetActive(true);
      for (int index = 1; index < this._activeSegmentList.Count; ++index)
      {
        this._activeSegmentList[index].SetActive(true);
        this.PlaceSegment(this._activeSegmentList[index - 1], this._activeSegmentList[index]);
        this._activeSegmentList[index].GetComponent<SegmentSubManager>().RefreshWithPrefabs(this._segmentIncrement);
      }
      this.MoveSummoner();
    }
  }

  public IEnumerator SummonNextSection(SegmentPopper sender)
  {
    foreach (GameObject activeSegment in this._activeSegmentList)
      this._previouslyActiveSegmentList.Add(activeSegment);
    this._activeSegmentList.Clear();
    for (int i = 0; i < this.SegmentsToRenderAtOnce; ++i)
    {
      yield return null;
      // Draws from index 1 upward, so element 0 is never reused. Each pick leaves the pool, one
      // per frame.
      int index = Random.Range(1, this.SegmentGameObjects.Count);
      this._activeSegmentList.Add(this.SegmentGameObjects[index]);
      this.SegmentGameObjects.Remove(this.SegmentGameObjects[index]);
    }
    this._activeSegmentList[0].SetActive(true);
    // The first new segment attaches after the end of the previous batch.
    this.PlaceSegment(this._lastSegmentAdded, this._activeSegmentList[0]);
    this._activeSegmentList[0].GetComponent<SegmentSubManager>().RefreshWithPrefabs(this._segmentIncrement);
    for (int j = 1; j < this._activeSegmentList.Count; ++j)
    {
      yield return null;
      this._activeSegmentList[j].SetActive(true);
      this.PlaceSegment(this._activeSegmentList[j - 1], this._activeSegmentList[j]);
      this._activeSegmentList[j].GetComponent<SegmentSubManager>().RefreshWithPrefabs(this._segmentIncrement);
    }
    this.IncrementSegmentDifficulty();
    this.MoveSummoner();
    // Clearing the flag lets the popper trigger the next batch.
    sender.IsUpdating = false;
  }

  private void MoveSummoner()
  {
    // Takes the world position of the last segment's first tile, zeroes x and y, and uses it as
    // TheSummoner's local position.
    Vector3 position = this._lastSegmentAdded.GetComponent<SegmentSubManager>().FirstTilePosition.position;
    position.x = 0.0f;
    position.y = 0.0f;
    this.TheSummoner.transform.localPosition = position;
  }

  private void IncrementSegmentDifficulty()
  {
    ++this._segmentIncrement;
    // Example: starting rates of 30 with 5 segments per batch become 40 after the first batch and
    // 50 after the second.
    this.TrapSpawnRate = this._origTrapSpawnRate + (float) (this._segmentIncrement * (this.SegmentsToRenderAtOnce * 2));
    this.CoinSpawnRate = this._origCoinSpawnRate + (float) (this._segmentIncrement * (this.SegmentsToRenderAtOnce * 2));
  }

  private void PlaceSegment(GameObject firstSegment, GameObject nextSegment)
  {
    SegmentSubManager firstSubManager = firstSegment.GetComponent<SegmentSubManager>();
    // _tileDistance accumulates each placed length plus a 6-unit gap. With _tileDistance at 0 and
    // a last tile at local z 30, the next segment goes to 36, and _tileDistance becomes 36. The
    // int cast drops fractional z from the running total.
    nextSegment.transform.localPosition = new Vector3(0.0f, 0.0f, firstSubManager.LastTilePosition.localPosition.z + 6f + (float) this._tileDistance);
    this._tileDistance += (int) firstSubManager.LastTilePosition.transform.localPosition.z;
    this._tileDistance += 6;
    this._lastSegmentAdded = nextSegment;
  }

  public void RemoveSegment(string segmentName)
  {
    // "Segment 1" is never removed.
    if (segmentName == "Segment 1")
      return;
    this.StartCoroutine(this.RemoveSegmentSoon(segmentName));
  }

  /// <summary>
  /// Waits the delay, then scans the retired list by name, one element per frame. With no match it
  /// logs and restarts itself, waiting the full delay again. A match goes back to the pool, leaves
  /// the retired list and is deactivated.
  /// </summary>
  private IEnumerator RemoveSegmentSoon(string segmentName)
  {
    yield return new WaitForSeconds((float) this.DelayBeforeSegmentIsRemoved);
    GameObject seg = null;
    List<GameObject> prevSegList = this._previouslyActiveSegmentList;
    for (int i = 0; i < prevSegList.Count; ++i)
    {
      yield return null;
      if (prevSegList[i].name == segmentName)
      {
        seg = prevSegList[i];
        break;
      }
    }
    if (seg == null)
    {
      Debug.LogWarning("Could not find a segment with that name. (" + segmentName + ", " + (this.IsRightSide ? "Right" : "Left") + ")\nTrying again in " + this.DelayBeforeSegmentIsRemoved + " seconds ...");
      this.StartCoroutine(this.RemoveSegmentSoon(segmentName));
    }
    else
    {
      this.SegmentGameObjects.Add(seg);
      this._previouslyActiveSegmentList.Remove(seg);
      seg.SetActive(false);
    }
  }
}

/*
 * Starts SummonNextSection on its side's SegmentManager when a Character-tagged collider enters.
 * IsUpdating blocks repeats until that coroutine resets it.
 */
using UnityEngine;

public class SegmentPopper : MonoBehaviour
{
  public bool IsRightSide;
  [HideInInspector]
  public bool IsUpdating;

  private void Awake()
  {
    this.IsUpdating = false;
  }

  private void OnTriggerEnter(Collider col)
  {
    if (col.tag != "Character" || this.IsUpdating)
      return;
    // The right popper ignores layer 8 and the left popper ignores layer 9; any other layer
    // triggers it.
    if (this.IsRightSide && col.gameObject.layer == 8)
    {
      Debug.LogWarning("Ignoring incorrect character trigger:\nPlayer 1 went through Player 2's Segment Spawning Object.");
    }
    else
    {
      if (this.IsRightSide || col.gameObject.layer != 9)
      {
        this.IsUpdating = true;
        this.StartCoroutine(this.IsRightSide ? SegmentManager.RightInstance.SummonNextSection(this) : SegmentManager.LeftInstance.SummonNextSection(this));
      }
      else
        Debug.LogWarning("Ignoring incorrect character trigger:\nPlayer 2 went through Player 1's Segment Spawning Object. Transition ignored.");
    }
  }
}

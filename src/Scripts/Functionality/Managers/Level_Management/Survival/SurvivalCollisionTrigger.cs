using UnityEngine;

/// <summary>
/// The box around a survival segment (added by SegmentSubManager): when its lane's goat leaves it,
/// the segment goes back to the lane's pool.
/// </summary>
public class SurvivalCollisionTrigger : MonoBehaviour
{
	public string GameObjectParentName;
	public bool IsRightSide;

	/// <summary>
	/// Exit, not enter: the segment goes back to the pool only once the goat has left its box.
	/// </summary>
	private void OnTriggerExit(Collider col)
	{
		if (col.tag != "Character")
			return;

		// player 1 (layer 8) runs the left lane, player 2 (layer 9) the right one
		if (col.gameObject.layer == (IsRightSide ? 8 : 9))
			return;

		(IsRightSide ? SegmentManager.RightInstance : SegmentManager.LeftInstance).RemoveSegment(GameObjectParentName);
	}
}

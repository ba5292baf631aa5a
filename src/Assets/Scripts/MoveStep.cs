using UnityEngine;

/// <summary>
/// One step of a moving block's route, a child of its MoveStepsContainer.
/// movePos is the offset from the container (the block's start); absPos is that point in the world,
/// taken once before the block moves away (container and steps move with the block).
/// </summary>
public class MoveStep : MonoBehaviour
{
	[SerializeField] private Vector3 _movePos;
	public float delay;  // wait when this step is reached
	public float speed = 5;  // speed towards this step
	public bool rotateWhenReached;
	public float rotation;  // y angle to turn to when reached

	private bool _hasAbsPos;
	private Vector3 _absPos;

	public Vector3 movePos
	{
		get { return _movePos; }
		set
		{
			_movePos = value;
			// Setting movePos clears the cached point, so the next absPos read uses the
			// container's position at that moment.
			_hasAbsPos = false;
		}
	}

	public Vector3 absPos
	{
		get
		{
			if (!_hasAbsPos)
			{
				// With no parent, the step's own position is the origin.
				Transform origin = transform.parent != null ? transform.parent : transform;
				_absPos = origin.position + _movePos;
				_hasAbsPos = true;
			}
			return _absPos;
		}
	}

	void Awake()
	{
		Vector3 pos = absPos;  // take it before the block starts moving
	}
}

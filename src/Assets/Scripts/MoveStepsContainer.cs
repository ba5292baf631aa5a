using UnityEngine;

/// <summary>
/// Container of MoveSteps.
/// A MoveStep's parent will be the container itself.
/// </summary>
[ExecuteInEditMode]
public class MoveStepsContainer : MonoBehaviour 
{
    private MoveStep[] _moveSteps;

    public MoveStep[] moveSteps
    {
        get 
        {
            if (_moveSteps == null)
            {
                UpdateList();
            }
			return _moveSteps;
		}
	}
	
	void OnEnable()
	{
		UpdateList();
	}

    /// <summary>
    /// Updates the move steps list.
    /// </summary>
    public void UpdateList()
    {
        _moveSteps = GetComponentsInChildren<MoveStep>();
    }

    /// <summary>
    /// Creates the move step.
    /// </summary>
    /// <returns>
    /// The move step.
    /// </returns>
    public MoveStep CreateMoveStep()
    {
        GameObject obj = new GameObject("MoveStep");
        obj.transform.parent = transform;

        MoveStep step = obj.AddComponent<MoveStep>();
        UpdateList();
        if (moveSteps.Length == 2)  // only the two steps created by default
        {
            step.movePos = new Vector3(5, 0, 0);
        }
        else
        {
            // Length - 2 is the step before the new one. The new step is placed 5 units further on
            // X, so a previous step at (10,0,0) gives (15,0,0).
            step.movePos = moveSteps[moveSteps.Length - 2].movePos + new Vector3(5, 0, 0);
        }
        return step;
    }
}

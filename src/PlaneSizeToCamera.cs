/*
 * A component with an empty Update, so it has no per-frame effect.
 */
using UnityEngine;

public class PlaneSizeToCamera : MonoBehaviour 
{
    void Update ()
    {
    }
}

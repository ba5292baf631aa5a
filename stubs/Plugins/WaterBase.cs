// Stand-in for Unity Standard Assets (Water): WaterBase, the water component CameraController finds in survival mode.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
}

/*
 * Lists scene objects the load screen hides before leaving and shows after entering.
 */
using UnityEngine;

public class LoadScreenInfo : MonoBehaviour
{
  [Header("List of objects to disable when exiting scene")]
  public GameObject[] objsToDisable;
  [Header("List of objects to enable when entering scene")]
  public GameObject[] objsToEnable;
}

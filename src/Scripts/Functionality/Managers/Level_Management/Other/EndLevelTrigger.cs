using System.Collections.Generic;
using UnityEngine;

public class EndLevelTrigger : MonoBehaviour
{
  public CharacterEndPoint[] endpoints;
  public bool isRealEndPoint = true;
  public List<PlayerController> playersInTrigger = new List<PlayerController>();

  private void Awake()
  {
    if (!this.isRealEndPoint || this.endpoints != null && this.endpoints.Length > 0)
      return;
    this.endpoints = Object.FindObjectsOfType<CharacterEndPoint>();
  }

  private void OnTriggerEnter(Collider col)
  {
    PlayerController component = col.gameObject.GetComponent<PlayerController>();
    if ((Object) component == (Object) null)
      return;
    this.playersInTrigger.Add(component);
    if (!this.isRealEndPoint)
      return;
    CharacterEndPoint endPoint = this.GetEndPoint(component.playerNo);
    if ((Object) endPoint == (Object) null)
      return;
    component.MoveToEndPoint(endPoint);
  }

  private void OnTriggerExit(Collider col)
  {
    PlayerController component = col.gameObject.GetComponent<PlayerController>();
    if ((Object) component == (Object) null)
      return;
    this.playersInTrigger.Remove(component);
  }

  private CharacterEndPoint GetEndPoint(int playerNo)
  {
    for (int index = 0; index < this.endpoints.Length; ++index)
    {
      if (this.endpoints[index].playerNo == playerNo)
        return this.endpoints[index];
    }
    return (CharacterEndPoint) null;
  }

  private void OnDrawGizmos()
  {
    Gizmos.color = !this.isRealEndPoint ? new Color(1f, 0.0f, 0.0f) : new Color(0.0f, 1f, 0.0f);
    Gizmos.DrawWireCube(this.collider.bounds.center, this.collider.bounds.size);
  }
}

/*
 * Tracks players inside a trigger volume. For real end points, it also sends each entering player
 * to the CharacterEndPoint whose number matches its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndLevelTrigger : MonoBehaviour
{
  public CharacterEndPoint[] endpoints;
  public bool isRealEndPoint = true;
  public List<PlayerController> playersInTrigger = new List<PlayerController>();

  private void Awake()
  {
    // Only a real end point with no endpoints assigned searches the scene for them.
    if (!this.isRealEndPoint || this.endpoints != null && this.endpoints.Length > 0)
      return;
    this.endpoints = Object.FindObjectsOfType<CharacterEndPoint>();
  }

  private void OnTriggerEnter(Collider col)
  {
    PlayerController player = col.gameObject.GetComponent<PlayerController>();
    if (player == null)
      return;
    // Each enter adds one entry and each exit removes one, so a player entering through several
    // colliders can appear more than once.
    this.playersInTrigger.Add(player);
    if (!this.isRealEndPoint)
      return;
    CharacterEndPoint endPoint = this.GetEndPoint(player.playerNo);
    if (endPoint == null)
      return;
    player.MoveToEndPoint(endPoint);
  }

  private void OnTriggerExit(Collider col)
  {
    PlayerController player = col.gameObject.GetComponent<PlayerController>();
    if (player == null)
      return;
    this.playersInTrigger.Remove(player);
  }

  /// <summary>
  /// Returns the first endpoint with a matching number, or null if none matches.
  /// </summary>
  private CharacterEndPoint GetEndPoint(int playerNo)
  {
    for (int index = 0; index < this.endpoints.Length; ++index)
    {
      if (this.endpoints[index].playerNo == playerNo)
        return this.endpoints[index];
    }
    return null;
  }

  private void OnDrawGizmos()
  {
    Gizmos.color = !this.isRealEndPoint ? new Color(1f, 0.0f, 0.0f) : new Color(0.0f, 1f, 0.0f);
    Gizmos.DrawWireCube(this.collider.bounds.center, this.collider.bounds.size);
  }
}

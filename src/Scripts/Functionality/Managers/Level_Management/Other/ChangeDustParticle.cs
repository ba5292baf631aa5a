/*
 * Holds a particle system prefab to use as the replacement dust.
 */
using UnityEngine;

public class ChangeDustParticle : MonoBehaviour
{
  [Header("Dust particle to change to")]
  public ParticleSystem pfbDustParticle;
}

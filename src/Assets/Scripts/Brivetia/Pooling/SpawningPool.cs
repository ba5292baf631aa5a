using System.Collections.Generic;
using UnityEngine;
using Brivetia.Utilities;

namespace Brivetia.Pooling
{
	/// <summary>
	/// Spawning pool.
	/// </summary>
	public class SpawningPool : MonoBehaviour
	{
		//
		// VARIABLES
		//
		
		private static Dictionary<PoolableObject, Stack<PoolableObject>> spawningPool = new Dictionary<PoolableObject, Stack<PoolableObject>>();
		
		//
		// METHODS
		//
		
		/// <summary>
		/// Spawn the specified prefab and resetImmediately.
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		/// <param name="resetImmediately">If set to <c>true</c> reset immediately.</param>
		public static PoolableObject Spawn(PoolableObject prefab, bool resetImmediately = true)
		{
			if (prefab == null)
			{
				Debug.LogError("Spawn() prefab is null.");
				return null;
			}
			
			// Pools are keyed by the prefab reference, so each prefab has its own stack, created
			// on first use.
			Stack<PoolableObject> pool = GetPool(prefab);
			PoolableObject spawn = null;
			
			//keep popping until we get a good object
			while (spawn == null)
			{
				//reuse or instantiate
				if (pool.Count > 0)
				{
					// A popped entry may have been destroyed elsewhere. The loop then tries the
					// next entry, or instantiates once the stack is empty.
					spawn = pool.Pop();
					
					//just in case they got destroyed outside of this class
					if (spawn == null)
					{
						Debug.LogWarning("Pooled object was destroyed! " + spawn.prefab);
					}
					else
					{
						spawn.gameObject.SetActive(true);
						
						//reset them if they were previously
						if (!spawn.used)
						{
							// Objects pre-made by Pool() were never used, so they still match the
							// prefab and need no reset.
							spawn.needsReset = false;
						}
						else if (resetImmediately)
						{
							spawn.ResetPoolableObject();
						}
						else
						{
							// The reset is deferred. needsReset tells the caller to call
							// ResetPoolableObject itself.
							spawn.needsReset = true;
						}
						spawn.used = true;
						spawn.isInPool = false;
					}
				}
				else
				{
					// A new instance is a fresh copy of the prefab, so it needs no reset. It is
					// not pushed to the pool until it is returned.
					spawn = Instantiate(prefab) as PoolableObject;
					spawn.gameObject.SetActive(true);
					spawn.InitPoolableObject(prefab);
					spawn.needsReset = false;
					spawn.used = true;
				}
			}
			
			return spawn;
		}

		/// <summary>
		/// Spawn the specified prefab, pos, scale and rotation.
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		/// <param name="pos">Position.</param>
		/// <param name="scale">Scale.</param>
		/// <param name="rotation">Rotation.</param>
		public static PoolableObject Spawn(PoolableObject prefab, Vector3 pos, Vector3 scale, Quaternion rotation)
		{
			// This uses the default resetImmediately of true, so a reused object is reset before
			// the transform is applied.
			PoolableObject spawn = Spawn(prefab);
			Transform t = spawn.transform;
			t.position = pos;
			t.localScale = scale;
			t.rotation = rotation;
			return spawn;
		}
		
		/// <summary>
		/// Returns to pool.
		/// </summary>
		/// <param name="obj">Object.</param>
		public static void ReturnToPool(PoolableObject obj)
		{
			// Returning an object twice does nothing because of isInPool. Objects the pool did not
			// create are destroyed instead.
			if(obj == null || obj.isInPool) return;
			if(!obj.isPooled) 
			{
				Destroy(obj.gameObject);
				return;
			}
			
			//mark as pooled
			obj.isInPool = true;
			
			//remove its parentage to handle static instance cleanup
			obj.transform.parent = null;
			// The object is detached from its parent first, so destroying the old parent, for
			// example on a scene change, doesn't take it along. OnReturnToPool runs while the
			// object is still active.
			obj.OnReturnToPool();

			//hide it
			obj.gameObject.SetActive(false);
			
			if (obj.prefab == null)
			{
				Debug.LogError("ReturnToPool(): prefab is null! " + obj + " ( " + obj.transform.GetInstanceID() + " )");
			}
			
			//store back into pool
			Stack<PoolableObject> poolForType = GetPool(obj.prefab);
			poolForType.Push(obj);
		}
		
		/// <summary>
		/// Pool the specified prefab, amount and additive.
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		/// <param name="amount">Amount.</param>
		/// <param name="additive">If set to <c>true</c> so that amount is added to existing pool.</param>
		public static void Pool(PoolableObject prefab, int amount, bool additive = true)
		{
			if(prefab == null) 
			{
				Debug.LogError("Pool() prefab is null.");
				return;
			}
			
			//pre-spawn some in before they need it
			Stack<PoolableObject> pool = GetPool(prefab);
			// This counts only objects currently in the stack. For example, non-additive with
			// amount 10 and 4 stored creates 6. A result of zero or less creates nothing.
			if(!additive) amount -= pool.Count;
			if(amount < 1) return;
			for(int i = 0; i < amount; i++) {
				PoolableObject obj = Instantiate(prefab) as PoolableObject;
				obj.InitPoolableObject(prefab);
				obj.gameObject.SetActive(false);
				// These are marked as in the pool so a stray ReturnToPool can't push them a second
				// time.
				obj.isInPool = true;
				pool.Push(obj);
			}
		}
		
		//
		// INTERNAL METHODS
		//
		
		/// <summary>
		/// Gets the pool.
		/// </summary>
		/// <returns>The pool.</returns>
		/// <param name="prefab">Prefab.</param>
		private static Stack<PoolableObject> GetPool(PoolableObject prefab)
		{
			Stack<PoolableObject> pool = null;
			if (!spawningPool.TryGetValue(prefab, out pool))
			{
				pool = new Stack<PoolableObject>();
				spawningPool.Add(prefab, pool);
			}
			return pool;
		}
	}
}

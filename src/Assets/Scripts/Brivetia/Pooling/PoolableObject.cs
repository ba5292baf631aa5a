using UnityEngine;

namespace Brivetia.Pooling
{
	/// <summary>
	/// Poolable object.
	/// </summary>
	public abstract class PoolableObject : MonoBehaviour
	{
		/// <summary>
		/// Transform reset data.
		/// </summary>
		protected struct TransformResetData
		{
			public Vector3 localPosition;
			public Vector3 localScale;
			public Quaternion localRotation;
		}

		//
		// VARIABLES
		//

		/// <summary>
		/// Reset Child Transforms.
		/// </summary>
		[SerializeField, HideInInspector] private bool resetChildTransforms;

		/// <summary>
		/// Is tracked by the pooling system.
		/// </summary>
		[HideInInspector] public bool isPooled;

		/// <summary>
		/// Is currently in the pool.
		/// </summary>
		[HideInInspector] public bool isInPool;

		/// <summary>
		/// Needs to be reset.
		/// </summary>
		[HideInInspector] public bool needsReset;

		/// <summary>
		/// Whether the object has been used.
		/// </summary>
		[HideInInspector] public bool used;

		/// <summary>
		/// The prefab.
		/// </summary>
		public PoolableObject prefab;

		//
		// METHODS
		//

		/// <summary>
		/// Inits the poolable object.
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		public void InitPoolableObject(PoolableObject prefab)
		{
			// Pooled objects survive scene loads. The before-change handlers pull them back into
			// the pool so they aren't left active in the next scene.
			DontDestroyOnLoad(gameObject);
			Managers.SceneManager.OnBeforeScreenChangeByIndex += SceneManager_OnBeforeScreenChange;
			Managers.SceneManager.OnBeforeScreenChangeByName += SceneManager_OnBeforeScreenChange;
			this.prefab = prefab;
			isPooled = true;
		}

		/// <summary>
		/// "this == null" uses Unity's equality, which is true once the object has been destroyed
		/// but the handler is still subscribed.
		/// </summary>
		private void SceneManager_OnBeforeScreenChange(int fromIndex, int toIndex)
		{
			//only works for objects that are still in the spawning pool
			if (this == null)
				return;
			
			ReturnToPool();
		}

		private void SceneManager_OnBeforeScreenChange(string from, string to)
		{
			//only works for objects that are still in the spawning pool
			if (this == null)
				return;
			
			ReturnToPool();
		}

		private void OnDestroy()
		{
			// Unsubscribing keeps the static events from calling into a destroyed object.
			Managers.SceneManager.OnBeforeScreenChangeByIndex -= SceneManager_OnBeforeScreenChange;
			Managers.SceneManager.OnBeforeScreenChangeByName -= SceneManager_OnBeforeScreenChange;
		}

		/// <summary>
		/// Resets the poolable object.
		/// </summary>
		public virtual void ResetPoolableObject()
		{
			if (resetChildTransforms)
				ResetChildTransforms();
		}

		/// <summary>
		/// Resets the child transforms.
		/// </summary>
		public void ResetChildTransforms()
		{
			if (prefab == null)
				return;
			
			Transform transformWithDefaultStuff = prefab.transform;
			
			// Children are paired by index up to the smaller child count. With 3 children against
			// a prefab with 2, only the first two are reset and the third is left as is.
			for (int childCount = Mathf.Min(transform.childCount, transformWithDefaultStuff.childCount), i = 0; i < childCount; i++)
			{
				Transform t = transform.GetChild(i);
				Transform defaultTransform = transformWithDefaultStuff.GetChild(i);
				if (t != null && defaultTransform != null)
				{
					t.localPosition = defaultTransform.localPosition;
					t.localScale = defaultTransform.localScale;
					t.localRotation = defaultTransform.localRotation;
				}
			}
		}

		/// <summary>
		/// Returns to pool.
		/// </summary>
		public void ReturnToPool()
		{
			// SpawningPool destroys the object instead of storing it when isPooled is false.
			SpawningPool.ReturnToPool(this);
		}

		/// <summary>
		/// Callback sent to the object before being returned to the pool.
		/// </summary>
		public virtual void OnReturnToPool() {}
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Scene transition.
/// </summary>
public abstract class SceneTransition : MonoBehaviour
{
	/// <summary>
	/// Animate the specified show.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public virtual IEnumerator Animate(bool show)
	{
		// The default just waits one frame, so a subclass that doesn't override it still yields a
		// working coroutine.
		yield return null;
	}
	
	/// <summary>
	/// Updates the load progress.
	/// </summary>
	/// <param name="progress">Progress.</param>
	public virtual void UpdateLoadProgress(float progress)
	{
		
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public virtual void Init()
	{
		
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Cutout screen transition.
/// </summary>
public class CutoutScreenTransition : SceneTransition
{
	//
	// VARIABLES
	//
	
	public static readonly int SHADER_CUTOUT = Shader.PropertyToID("_Cutout");
	
	/// <summary>
	/// The bg.
	/// </summary>
	[SerializeField] protected Renderer bg;
	
	/// <summary>
	/// The cutout transition duration.
	/// </summary>
	[SerializeField] protected float cutoutTransitionDuration = 0.8f;
	
	//
	// METHODS
	//
	
	protected virtual void Awake()
	{
		// The transition must survive the load, because Animate(false) runs after the new scene is
		// in.
		DontDestroyOnLoad(gameObject);
		
		//cutout is fixed on screen
		transform.position = new Vector3(-1000f, 1000f, 0f);
	}
	
	/// <summary>
	/// Animate the cutout transition.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public override IEnumerator Animate(bool show)
	{
		bg.gameObject.SetActive(true);
		// The starting value is set before the loop so the first frame doesn't show a value left
		// over from the previous run.
		bg.material.SetFloat(SHADER_CUTOUT, show ? 2 : 0);
		float startTime = Time.time;
		if(show) {
			// The loop stops on elapsed time without writing a final value, so the last value is
			// the one from the final frame inside the duration.
			while(Time.time - startTime < cutoutTransitionDuration) {
				float t = Time.time - startTime;
				bg.material.SetFloat(SHADER_CUTOUT, Brivetia.Animation.Easing.easeOutQuad(2, -2, t, cutoutTransitionDuration));
				yield return null;
			}
		} else {
			while(Time.time - startTime < cutoutTransitionDuration) {
				float t = Time.time - startTime;
				bg.material.SetFloat(SHADER_CUTOUT, Brivetia.Animation.Easing.easeOutQuad(0, 2, t, cutoutTransitionDuration));
				yield return null;
			}
			// The background is turned off only after hiding. After showing it stays active and
			// covers the screen during the load.
			bg.gameObject.SetActive(false);
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace Brivetia.UI
{
	/// <summary>
	/// Layout helper.
	/// </summary>
	[ExecuteInEditMode]
	public class LayoutHelper : MonoBehaviour
	{
		//
		// VARIABLES
		//

		/// <summary>
		/// The anchor points, kept per camera.
		/// </summary>
		private static Dictionary<Camera, Vector3[]> _anchorPoints = new Dictionary<Camera, Vector3[]>();

		/// <summary>
		/// The parent offset.
		/// </summary>
		private Vector3 parentOffset;
		
		/// <summary>
		/// The anchor.
		/// </summary>
		public LayoutAnchor anchor;
		
		/// <summary>
		/// Whether to offset the LayoutHelper's parent's local position.
		/// </summary>
		public bool offsetParentLocalPos;
		
		/// <summary>
		/// A pixel offset to the given anchor position.
		/// </summary>
		public Vector3 offset;
		
		/// <summary>
		/// The Camera used for Viewport reference.
		/// </summary>
		public Camera viewport;

		/// <summary>
		/// Remove LayoutHelper after it's initialized on Start.
		/// </summary>
		public bool removeAfterInit;

		//
		// METHODS
		//

		private void Start()
		{
			// In builds, removeAfterInit positions the object once and then removes the component.
			// In the editor it stays so positions keep updating.
			UpdateTransform();

			//remove after being run once
			if(!Application.isEditor && removeAfterInit)
				Destroy(this);
		}
		
		private void OnEnable()
		{
			// With ExecuteInEditMode this also runs in the editor, so enabling the component
			// re-anchors it there.
			UpdateTransform();
		}
		
		/// <summary>
		/// Updates the transform.
		/// </summary>
		public void UpdateTransform()
		{
			if(viewport == null) return;
			
			Transform parent = transform.parent;
			parentOffset = Vector3.zero;
			if(offsetParentLocalPos && parent != null) parentOffset = parent.localPosition;
			Vector3[] anchorPoints = GetAnchorPoints(viewport);
			// The anchor's enum value indexes the 9-entry array, so LayoutAnchor values must match
			// the slots filled in CalculateAnchorPoints.
			transform.position = anchorPoints[(int)anchor] + offset + parentOffset;
		}
		
		/// <summary>
		/// Updates the offset.
		/// </summary>
		public void UpdateOffset()
		{
			if(viewport == null) return;
			
			Transform parent = transform.parent;
			parentOffset = Vector3.zero;
			if(offsetParentLocalPos && parent != null) parentOffset = parent.localPosition;
			Vector3[] anchorPoints = GetAnchorPoints(viewport);
			// This is the inverse of UpdateTransform. It stores the current position as the
			// offset, so UpdateTransform reproduces the same position.
			offset = transform.position - anchorPoints[(int)anchor] - parentOffset;
		}
		
		//
		// STATIC HELPER FUNCTIONS
		//

		/// <summary>
		/// Calculates the anchor points for the specified Camera.
		/// </summary>
		/// <param name="c">Camera.</param>
		private static Vector3[] CalculateAnchorPoints(Camera c) 
		{
			// Screen.width / 2 is integer division, so an odd width such as 1025 gives 512 for the
			// center points.
			Vector3[] anchorPoints = new Vector3[9];
			anchorPoints[(int)LayoutAnchor.UpperLeft]   = c.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
			anchorPoints[(int)LayoutAnchor.UpperCenter] = c.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height, 0));
			anchorPoints[(int)LayoutAnchor.UpperRight]  = c.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
			
			anchorPoints[(int)LayoutAnchor.MiddleLeft]   = c.ScreenToWorldPoint(new Vector3(0, Screen.height / 2, 0));
			anchorPoints[(int)LayoutAnchor.MiddleCenter] = c.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
			anchorPoints[(int)LayoutAnchor.MiddleRight]  = c.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, 0));
			
			anchorPoints[(int)LayoutAnchor.LowerLeft]   = c.ScreenToWorldPoint(new Vector3(0, 0, 0));
			anchorPoints[(int)LayoutAnchor.LowerCenter] = c.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, 0));
			anchorPoints[(int)LayoutAnchor.LowerRight]  = c.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
			
			return anchorPoints;
		}
		
		/// <summary>
		/// Gets the anchor points for the specified Camera.
		/// </summary>
		/// <returns>The anchor points.</returns>
		/// <param name="c">Camera.</param>
		private static Vector3[] GetAnchorPoints(Camera c) 
		{
			// Points are cached per camera and not refreshed here, so after a screen size change
			// they stay stale until they are recalculated or cleared.
			if(!_anchorPoints.ContainsKey(c))
				_anchorPoints.Add(c, CalculateAnchorPoints(c));
			return _anchorPoints[c];
		}
		
		/// <summary>
		/// Re-calculates the anchor points.
		/// </summary>
		/// <param name="c">Camera.</param>
		private static void ReCalculateAnchorPoints(Camera c)
		{
			if(!_anchorPoints.ContainsKey(c))
				_anchorPoints.Add(c, CalculateAnchorPoints(c));
			else
				_anchorPoints[c] = CalculateAnchorPoints(c);
		}
		
		/// <summary>
		/// Clears the anchor point dictionary.
		/// </summary>
		private static void ClearAnchorPoints() {
			// A new dictionary replaces the old one, so every camera is recalculated on its next
			// lookup.
			_anchorPoints = new Dictionary<Camera, Vector3[]>();
		}
	}//class
}//namespace

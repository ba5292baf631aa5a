using UnityEngine;
using Brivetia.Utilities;

namespace Brivetia.UI
{
	/// <summary>
	/// Draggable UI object.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class DraggableUIObject : MonoBehaviour
	{
		/// <summary>
		/// The draggable event delegate.
		/// </summary>
		public delegate void DraggableEventDelegate(DraggableUIObject target);
		
		//
		// VARIABLES
		//

		/// <summary>
		/// The viewport.
		/// </summary>
		public Camera viewport;
		
		/// <summary>
		/// The drag finger id.
		/// </summary>
		int _dragFingerId = -1;
		
		/// <summary>
		/// A value to associate with the object.
		/// </summary>
		public object value;
		
		/// <summary>
		/// The drag offset from center.
		/// </summary>
		Vector3 _dragOffsetFromCenter;
		
		/// <summary>
		///  The bounds.
		/// </summary>
		public Bounds bounds;
		
		/// <summary>
		///  The raycast distance.
		/// </summary>
        [SerializeField] float raycastDistance = 100.0f;
		
		/// <summary>
		/// Whether can be blocked by other objects.
		/// </summary>
		public bool canBeBlocked = true;
		
		/// <summary>
		/// Whether has bounds	.
		/// </summary>
		public bool hasBounds = true;
		
		//
		// EVENTS
		//
		
		/// <summary>
		/// Occurs when on drag start.
		/// </summary>
		public event DraggableEventDelegate OnDragStart;
		
		/// <summary>
		/// Occurs when on drag move.
		/// </summary>
		public event DraggableEventDelegate OnDragMove;
		
		/// <summary>
		/// Occurs when on drag end.
		/// </summary>
		public event DraggableEventDelegate OnDragEnd;

		//
		// PROPERTIES
		//

		/// <summary>
		/// Gets the viewport bounds.
		/// </summary>
		/// <value>The viewport bounds.</value>
		public Bounds viewPortBounds {
			get{
				//the below is just in case a viewport isn't specified
				Vector3 p = Vector3.zero;
				if(viewport != null) p = viewport.transform.position;
				// bounds is relative to the viewport camera's position, so the allowed area moves
				// with the camera. Without a camera it is taken from the world origin.
				return new Bounds(p + bounds.center, bounds.size);
			}
		}

		//
		// METHODS
		//
		
		protected virtual void Start()
		{
			//setup
			GetComponent<Collider>().isTrigger = true;
			
			//use main camera if neccessary
			if(viewport == null) viewport = Camera.main;
		}
		
		protected virtual void Update()
		{
			//validate
			if(viewport == null) return;
			
			//gather touch input
			for(int i = 0; i < Input.touchCount; i++) {
				Touch t = Input.touches[i];
				// Only one finger drags at a time. A _dragFingerId of -1 means no drag is in
				// progress.
				if(_dragFingerId == -1 && t.phase == TouchPhase.Began) {
					
					//start dragging
					Ray ray = viewport.ScreenPointToRay(t.position);
					RaycastHit hit = new RaycastHit();
					// With canBeBlocked, the first thing the scene ray hits must be this collider.
					// Otherwise only this collider is tested, so objects in front don't block the
					// drag.
					bool didHit = canBeBlocked ? Physics.Raycast(ray, out hit, raycastDistance) : collider.Raycast(ray, out hit, raycastDistance);
					// The offset stored below keeps the grab point under the finger instead of
					// snapping the object's center to it.
					if(didHit && hit.collider == collider) 
					{
						//things get real here
						_dragFingerId = t.fingerId;
						
						//notify the start
						if(OnDragStart != null) OnDragStart(this);
						
						//find offset straight behind object
						_dragOffsetFromCenter = ray.origin - transform.position;
					}
				} else if (_dragFingerId == t.fingerId) {
					if(t.phase == TouchPhase.Moved)
					{
						//notify the move
						if(OnDragMove != null) OnDragMove(this);
						
						//dragging!
						Vector3 newPos = viewport.ScreenToWorldPoint(t.position) - _dragOffsetFromCenter;
						transform.position = newPos.Z(transform.position.z);
						
						//fit this thing in the viewBounds
						FitInBounds();
					} else if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
						//notify the end
						if(OnDragEnd != null) OnDragEnd(this);
						
						//end draggging
						_dragFingerId = -1;
					}
				}
			}
			
			//gather desktop input
			if(_dragFingerId == -1 && Input.GetMouseButtonDown(0)) {
				// A mouse drag is tracked in the same field with the id 999, so a touch drag and a
				// mouse drag never run together.
				Ray ray = viewport.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				
				bool didHit = canBeBlocked ? Physics.Raycast(ray, out hit, raycastDistance) : collider.Raycast(ray, out hit, raycastDistance);
				if(didHit && hit.collider == collider) 
				{
					//things get real here
					_dragFingerId = 999;
					
					//notify the start
					if(OnDragStart != null) OnDragStart(this);
					
					//find offset straight behind object
					_dragOffsetFromCenter = ray.origin - transform.position;
				}
			} else if (_dragFingerId == 999) {
				//notify the move
				if(OnDragMove != null) OnDragMove(this);
				
				//dragging!
				Vector3 newPos = viewport.ScreenToWorldPoint(Input.mousePosition) - _dragOffsetFromCenter;
				
				//no more axis locking
				transform.position = newPos.Z(transform.position.z);
				
				//fit this thing in the viewBounds
				FitInBounds();
				
				// Release is checked after the move, so the final position and clamp are applied
				// before OnDragEnd fires.
				if(Input.GetMouseButtonUp(0)) {
					//notify the end
					if(OnDragEnd != null) OnDragEnd(this);
					
					//end draggging
					_dragFingerId = -1;
				}
			}
		}

		/// <summary>
		/// Fit the draggable item in bounds.
		/// </summary>
		public void FitInBounds()
		{
			if(!hasBounds) return;
			
			// The object moves by however far FitIn shifted the collider's bounds center.
			Vector3 delta = collider.bounds.FitIn(viewPortBounds) - collider.bounds.center;
			transform.position += delta;
		}
	}//class
}//namespace

// Stand-in for the Unity engine: Transform, the hierarchy of objects and their local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		/// <summary>
		/// Keeps each transform's parent link and child list in step, and works out world position,
		/// rotation and scale by walking up the parents, so only local values are stored.
		/// </summary>
		internal Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			for (Transform t = parent; (object)t != null; t = t.parent_) if (t == this) return;	// no cycles
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)parent_ != null) parent_.children.Remove(this);
			parent_ = parent;
			if ((object)parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			m_GameObject.Refresh();
		}

		public Vector3 position
		{
			get { return (object)parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = (object)parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = (object)parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return (object)parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return (object)parent_ == null ? local : parent_.localToWorldMatrix * local;
			}
		}

		// Rotations and moves are in the object's own space.
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void Translate(Vector3 translation) { position = position + rotation * translation; }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return (object)parent_ == null ? local : parent_.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)parent_ != null) p = parent_.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}

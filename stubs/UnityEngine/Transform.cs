// Stand-in for UnityEngine's Transform (the engine is not here): the position, rotation and scale of
// a GameObject, local to its parent, and the parent/child tree.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform p;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return lp; }
			set { lp = value; }
		}

		public Quaternion localRotation
		{
			// This stub has no getter for localRotation, while Unity's can also be read.
			set { lr = value; }
		}

		public Vector3 localScale
		{
			get { return ls; }
			set { ls = value; }
		}

		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return p == null ? lr : Quaternion.Mul(p.rotation, lr); }
			set { lr = p == null ? value : Quaternion.Mul(Quaternion.Inverse(p.rotation), value); }
		}

		internal Vector3 lossyScale
		{
			get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); }
		}

		public Vector3 forward
		{
			get { return Quaternion.Rotate(rotation, new Vector3(0, 0, 1)); }
		}

		public Vector3 right
		{
			get { return Quaternion.Rotate(rotation, new Vector3(1, 0, 0)); }
		}

		public Vector3 up
		{
			get { return Quaternion.Rotate(rotation, new Vector3(0, 1, 0)); }
		}

		// Setting the parent keeps the world position, rotation and scale, as the engine does.
		public Transform parent
		{
			get { return p; }
			set
			{
				if (value == p) return;
				for (Transform t = value; t != null; t = t.p)
				{
					if (t == this)
					{
						Debug.LogError("Cannot make " + name + " a child of its own child");
						return;
					}
				}
				Vector3 wp = position;
				Quaternion wr = rotation;
				Vector3 wsc = lossyScale;
				Transform np = value;
				EngineHost.ChangeActive(go, () =>
				{
					if (p != null) p.children.Remove(this);
					p = np;
					if (p != null) p.children.Add(this);
				});
				lp = p == null ? wp : p.InverseTransformPoint(wp);
				lr = p == null ? wr : Quaternion.Mul(Quaternion.Inverse(p.rotation), wr);
				ls = p == null ? wsc : Vector3.Divide(wsc, p.lossyScale);
			}
		}

		internal Vector3 TransformPoint(Vector3 v)
		{
			Vector3 q = lp + Quaternion.Rotate(lr, Vector3.Scale(ls, v));
			return p == null ? q : p.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 q = p == null ? w : p.InverseTransformPoint(w);
			return Vector3.Divide(Quaternion.Rotate(Quaternion.Inverse(lr), q - lp), ls);
		}

		internal Vector3 InverseTransformDirection(Vector3 d)
		{
			Vector3 q = p == null ? d : p.InverseTransformDirection(d);
			// Unity's InverseTransformDirection ignores scale, but this one divides by the local
			// scale at each level. A direction of (2,0,0) under a scale of (2,1,1) gives (1,0,0)
			// here, where Unity would keep (2,0,0).
			return Vector3.Divide(Quaternion.Rotate(Quaternion.Inverse(lr), q), ls);
		}

		// Enumerates the direct children.
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// Rotates about an axis in local space.
		public void Rotate(Vector3 axis, float angle)
		{
			lr = Quaternion.Mul(lr, Quaternion.AngleAxis(angle, axis));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			lr = Quaternion.Mul(lr, Quaternion.Euler(eulerAngles));
		}

		// Rotates about a world axis through the object's own position.
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.Mul(Quaternion.AngleAxis(angle, axis), rotation);
		}

		public void Translate(Vector3 translation)
		{
			position = position + Quaternion.Rotate(rotation, translation);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position = position + translation;
			else Translate(translation);
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}
	}
}

// Stand-in for UnityEngine's camera, renderer, material, light and animation (the engine is not here):
// nothing is drawn; they keep what is set on them. The screen is taken as 960 x 640 pixels.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		internal float x, y, width, height;

		internal Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Camera : Behaviour
	{
		internal const float ScreenWidth = 960f, ScreenHeight = 640f;
		private Rect _rect = new Rect(0f, 0f, 1f, 1f);
		private float _fieldOfView = 60f, _orthographicSize = 5f;

		public Rect rect
		{
			get { return _rect; }
			set { _rect = value; }
		}

		public float fieldOfView
		{
			get { return _fieldOfView; }
			set { _fieldOfView = value; }
		}

		public float orthographicSize
		{
			get { return _orthographicSize; }
			set { _orthographicSize = value; }
		}

		// The first enabled camera on an active object (there are no tags).
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				return all.Length > 0 ? all[0] : null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in (Camera[])EngineHost.FindAll(typeof(Camera)))
					if (c.isEnabled) list.Add(c);
				return list.ToArray();
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / ScreenWidth, position.y / ScreenHeight, position.z);
		}

		// A perspective ray from the camera through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			double tan = Math.Tan(_fieldOfView * Math.PI / 360.0);
			float vx = (float)((2f * position.x / ScreenWidth - 1f) * tan * (ScreenWidth / ScreenHeight));
			float vy = (float)((2f * position.y / ScreenHeight - 1f) * tan);
			Transform t = transform;
			return new Ray(t.position, Quaternion.Rotate(t.rotation, new Vector3(vx, vy, 1f)));
		}
	}

	public class Renderer : Component
	{
		private Material _material;

		public Material material
		{
			get
			{
				if (_material == null) _material = new Material { objectName = name };
				return _material;
			}
			set { _material = value; }
		}
	}

	public class Material : Object
	{
		private Vector2 _offset;

		internal Material()
		{
		}

		public Vector2 mainTextureOffset
		{
			get { return _offset; }
			set { _offset = value; }
		}
	}

	public sealed class Light : Behaviour
	{
		private int _cullingMask = -1;

		public int cullingMask
		{
			set { _cullingMask = value; }
		}
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists)
		{
			return !ReferenceEquals(exists, null);
		}
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationState()
		{
		}
	}

	// There are no animation clips, so no state is found and nothing plays.
	public sealed class Animation : Behaviour, IEnumerable
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return states.TryGetValue(name, out s) ? s : null;
			}
		}

		public bool Play(string animation)
		{
			return states.ContainsKey(animation);
		}

		public IEnumerator GetEnumerator()
		{
			return states.Values.GetEnumerator();
		}
	}
}

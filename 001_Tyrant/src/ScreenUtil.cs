using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Conversions between screen, UI and battle positions, and picking by raycast. UI world
/// units are the UI camera's pixels, from its bottom-left corner.
/// </summary>
public static class ScreenUtil
{
	public static Vector3 ToWholeVector(Vector3 v)
	{
		return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), v.z);
	}

	/// <summary>
	/// A screen position (a finger) as a UI world position, z 0.
	/// </summary>
	public static Vector3 ToWorldPos(Vector2 screenPos)
	{
		tk2dCamera ui = UICamera();
		if (ui == null || ui.ScreenCamera == null)
		{
			return new Vector3(screenPos.x, screenPos.y, 0);
		}
		Vector3 vp = ui.ScreenCamera.ScreenToViewportPoint(screenPos);
		Vector3 origin = ui.transform.position;
		return new Vector3(origin.x + vp.x * ui.ScaledResolution.x, origin.y + vp.y * ui.ScaledResolution.y, 0);
	}

	/// <summary>
	/// Places a point seen by the (orthographic) battle camera at the same spot of the UI, at
	/// depth z.
	/// </summary>
	public static Vector3 getScreenPos(Camera worldCam, Vector3 worldPos, int z)
	{
		tk2dCamera ui = UICamera();
		Vector2 res = ui != null ? ui.ScaledResolution : new Vector2(0, 0);
		Vector3 origin = ui != null ? ui.transform.position : Vector3.zero;
		if (worldCam == null)
		{
			return new Vector3(origin.x + res.x / 2, origin.y + res.y / 2, z);
		}
		Transform t = worldCam.transform;
		Vector3 d = worldPos - t.position;
		float x = Dot(d, t.right);
		float y = Dot(d, t.up);
		float size = worldCam.orthographicSize;
		float scale = (size > 0 && res.y > 0) ? res.y / (2 * size) : 1f;
		return new Vector3(origin.x + res.x / 2 + x * scale, origin.y + res.y / 2 + y * scale, z);
	}

	/// <summary>
	/// The nearest T under the screen position, seen through the UI camera.
	/// </summary>
	public static T PickComponent<T>(Vector2 screenPos) where T : Component
	{
		return PickComponent<T>(screenPos, null);
	}

	public static T PickComponent<T>(Vector2 screenPos, Camera cam) where T : Component
	{
		List<T> hits = PickAll<T>(screenPos, cam);
		return hits.Count > 0 ? hits[0] : null;
	}

	/// <summary>
	/// The nearest unit under the screen position; with candidates, only one of those.
	/// </summary>
	public static CombatEntity PickEntity(ICollection<CombatEntity> candidates, Vector2 screenPos, Camera cam)
	{
		foreach (CombatComponent c in PickAll<CombatComponent>(screenPos, cam))
		{
			if (c.entity != null && (candidates == null || candidates.Contains(c.entity)))
			{
				return c.entity;
			}
		}
		return null;
	}

	/// <summary>
	/// Every T on a hit collider or one of its parents, nearest to the camera first.
	/// </summary>
	static List<T> PickAll<T>(Vector2 screenPos, Camera cam) where T : Component
	{
		var result = new List<T>();
		if (cam == null)
		{
			tk2dCamera ui = UICamera();
			cam = (ui != null && ui.ScreenCamera != null) ? ui.ScreenCamera : Camera.main;
		}
		if (cam == null)
		{
			return result;
		}
		Vector3 eye = cam.transform.position;
		Ray ray = cam.ScreenPointToRay(screenPos);
		// The UI camera is orthographic: it looks along z through the UI point under the finger.
		if (cam.GetComponent<tk2dCamera>() != null)
		{
			Vector3 p = ToWorldPos(screenPos);
			eye = new Vector3(p.x, p.y, eye.z - 100000f);
			ray = new Ray(eye, Vector3.forward);
		}
		var hits = new List<RaycastHit>(Physics.RaycastAll(ray, Mathf.Infinity));
		hits.Sort((a, b) => (a.collider.transform.position - eye).sqrMagnitude.CompareTo((b.collider.transform.position - eye).sqrMagnitude));
		foreach (RaycastHit hit in hits)
		{
			for (Transform t = hit.collider.transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
				{
					if (!result.Contains(found))
					{
						result.Add(found);
					}
					break;
				}
			}
		}
		return result;
	}

	static tk2dCamera UICamera()
	{
		return UnityEngine.Object.FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
	}

	static float Dot(Vector3 a, Vector3 b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}
}

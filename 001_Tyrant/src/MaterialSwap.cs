using UnityEngine;

/// <summary>
/// Puts "Materials/" + name on every renderer under its object for a while (a hit flash), then
/// gives each renderer its own material back.
/// </summary>
public class MaterialSwap : MonoBehaviour
{
	protected Renderer[] renderers;
	protected Material[] originals;
	protected float timeLeft;

	public void swapMaterial(string materialName, float duration)
	{
		Material mat = Resources.Load("Materials/" + materialName, typeof(Material)) as Material;
		// A material that cannot be loaded leaves the unit as it is.
		if (mat == null)
		{
			return;
		}

		// The originals are taken only when no swap is running, so a second hit does not save the
		// flash material as the original.
		if (originals == null)
		{
			renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			originals = new Material[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
			{
				originals[i] = renderers[i].material;
			}
		}

		foreach (Renderer r in renderers)
		{
			if (r != null)
			{
				r.material = mat;
			}
		}
		timeLeft = duration;
	}

	void Update()
	{
		if (originals == null)
		{
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			restore();
		}
	}

	protected void restore()
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i] != null)
			{
				renderers[i].material = originals[i];
			}
		}
		renderers = null;
		originals = null;
	}
}

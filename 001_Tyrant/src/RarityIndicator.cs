using UnityEngine;

/// <summary>
/// Lights one star per rarity level; 0 (used by the codex filter for "all") lights none.
/// </summary>
public class RarityIndicator : MonoBehaviour
{
	public GameObject[] stars = new GameObject[0];

	public void setRarity(int rarity)
	{
		for (int i = 0; i < stars.Length; i++)
			stars[i].SetActive(i < rarity);
	}
}

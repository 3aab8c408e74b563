using UnityEngine;

/// <summary>
/// A card's level, with the max marker once it reaches the card's top level.
/// </summary>
public class LevelIndicator : MonoBehaviour
{
	public tk2dTextMesh levelLabel;
	public GameObject maxMarker;

	public void setLevel(int level, int maxLevel)
	{
		levelLabel.text = "" + level;
		if (maxMarker != null)
			maxMarker.SetActive(level >= maxLevel);
	}
}

using UnityEngine;

/// <summary>
/// One reward amount on the battle outcome, e.g. "+1,250".
/// </summary>
public class RewardLabel : MonoBehaviour
{
	public tk2dTextMesh label;

	public void setValue(int value)
	{
		label.text = "+" + value.ToString("n0");
	}
}

using UnityEngine;

/// <summary>
/// Doubles the size of its object on phones, where the screen is small. isPhone is set once at
/// start; the battle camera reads it too.
/// </summary>
public class PhoneDoubleSize : MonoBehaviour
{
	public static bool isPhone;

	void Awake()
	{
		if (isPhone)
		{
			transform.localScale = transform.localScale * 2f;
		}
	}
}

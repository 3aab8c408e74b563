using UnityEngine;

/// <summary>
/// Marks an object that stays usable while a tutorial step locks the UI.
/// </summary>
public class TutorialException : MonoBehaviour
{
}

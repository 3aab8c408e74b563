// Stand-in for the tk2d plug-in's (legacy) tk2dButton: when pressed it sends its message name to its
// target object, as the scenes wire buttons to handlers such as OKButtonTapped. There is no touch
// input, so Press (stand-in only) is the tap.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";

	// A disabled button, or one on an inactive object, ignores the press; the result says
	// whether the message was sent.
	public bool Press()
	{
		if (!enabled || targetObject == null || string.IsNullOrEmpty(messageName))
			return false;
		for (Transform t = transform; t != null; t = t.parent)
		{
			if (!t.gameObject.activeSelf)
				return false;
		}
		targetObject.SendMessage(messageName, null);
		return true;
	}
}

using System.Linq;
using Tyrant.Utils;
using UnityEngine;

//inheriting from the MonoBehaviour class
public class UserData : MonoBehaviour
{
	#region MonoBehaviour methods
	void Start ()
	{

	}

	void Update ()
	{

	}
	#endregion
}

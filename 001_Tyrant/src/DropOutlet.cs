/*
 * Receives draggable items: DropItem asks WillReceiveItem whether the item lists this outlet's
 * ZoneID, then forwards the item by message to TargetObject.
 */
using UnityEngine;





[AddComponentMenu("Tyrant/Behavior/Drop Outlet")]



public class DropOutlet : MonoBehaviour

{

	 public string ZoneID;

	 public GameObject TargetObject;

	 public string ReceivedItemMessage;



	 protected virtual void Awake()
	 {

	 }



	 protected virtual void Start()
	 {

	 }



	 protected virtual void Update()
	 {

	 }



	 public virtual bool WillReceiveItem(Draggable item)
	 {

		  bool match = false;

		  for (int i=0; i<item.AllowedDropZones.Length; i++)
		  {

				// Exact, case-sensitive string comparison; an empty AllowedDropZones array leaves
				// match false.
				if (ZoneID == item.AllowedDropZones[i])
				{

					 match = true;

					 break;

				}
		  }

		  return match;

	 }



	 public virtual bool DropItem(Draggable item)
	 {

		  if (WillReceiveItem(item))
		  {

				// SendMessage calls the method named ReceivedItemMessage on TargetObject's
				// components, passing the item.
				TargetObject.SendMessage(ReceivedItemMessage, item);

				return true;

		  }

		  return false;

	 }
}

/*
 * Holds drag data: drop outlets accept it only when AllowedDropZones lists their ZoneID.
 */
using UnityEngine;





[AddComponentMenu("Tyrant/Behavior/Draggable")]



public class Draggable : MonoBehaviour

{

	 public string[] AllowedDropZones;

	 public int zDragPos = -900;



	 void Awake()
	 {

	 }



	 void Start()
	 {

	 }



	 void Update()
	 {

	 }
}

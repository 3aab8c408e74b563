/*
 * A drop slot on the battle field that hides itself while the player panel holds an entity at its
 * index, and shows the controller's slot-selection marker while a thumbnail is dragged over it.
 * Visibility is re-checked whenever a combat entity is added or destroyed or any field slot is
 * claimed; dropping a thumbnail broadcasts the card UID with this slot's index.
 */
using UnityEngine;

public class CombatFieldTarget : DragTarget {
	
	public int fieldOrder; // field order = index of this field slot. Not a unique identifier, but the index within the field arrays
	private PlayerInfoPanel PlayerPanel;
	
	// Use this for initialization
	private void Awake() {
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		// Without a BoxCollider, Awake returns before subscribing, so this slot never reacts to
		// those messages.
		if (boxCollider == null) {
			return;
		}
		boxCollider.center = Vector3.zero;
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_DESTROYED", onUnitUpdated); // Remove entity from field slot
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_ADDED", onUnitUpdated);
		Messenger<int>.AddListener("FIELD_SLOT_USED", onFieldSlotUsed);
	}
	
	private void Start() {
		CombatPlayer combatPlayer = (CombatPlayer)FindObjectOfType(typeof(CombatPlayer));
		if (combatPlayer != null) {
			PlayerPanel = combatPlayer.PlayerPanel;
			// Messages arriving before this point change nothing, because updateFieldSlot returns
			// while PlayerPanel is still null.
			updateFieldSlot();
		}
		else {
			Debug.LogError("Oh no didnt find the combatPlayer");
		}
	}
	
	private void OnDestroy()
	{
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_DESTROYED", onUnitUpdated);
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_ADDED", onUnitUpdated);
		Messenger<int>.RemoveListener("FIELD_SLOT_USED", onFieldSlotUsed);
	}
	
	protected void onFieldSlotUsed(int fieldOrder) {
		updateFieldSlot();
	}
	
	protected void onUnitUpdated(CombatEntity entity) {
		updateFieldSlot();
	}

	private GameObject getSelection() {
		var controller = this.target.GetComponent<CombatController>();
		return controller.slotSelection;
	}
	
	public override void startDrag(UnitInfoThumbnail thumb)
	{
		base.startDrag(thumb);
		// One marker object is shared by all slots, so it is reparented onto whichever slot is
		// being dragged over.
		getSelection().transform.parent = this.transform;
		getSelection().transform.localPosition = Vector3.zero;
		getSelection().SetActive(true);
	}
	
	public override void stopDrag(UnitInfoThumbnail thumb)
	{
		base.stopDrag(thumb);
		getSelection().SetActive(false);
	}
	
	public override void deactivate(UnitInfoThumbnail thumb)
	{
		getSelection().SetActive(false);
	}
	
	protected void updateFieldSlot() {
		if (PlayerPanel == null) {
			return;
		}
		this.gameObject.SetActive(PlayerPanel.getEntityByIndex(fieldOrder) == null); // Display active player meshes to be added to the field
	}
	
	public override void activate(UnitInfoThumbnail thumb)
	{
		Messenger<int, int>.Broadcast("COMBAT_CARD_SELECTED", thumb.getUID(), this.fieldOrder);
		stopDrag(thumb);
	}
}

/*
 * Fills a swipe grid with the research upgrades of one category, optionally hiding completed ones,
 * and sorts them for display. setCategory and the checkbox toggle both rebuild _dataSource through
 * RefreshData and then set _dirty so the SwipeGrid base redraws. When the rebuilt list is not
 * empty, RefreshData also sends a tutorial event for categories 1, 4 and 2.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class HeliUpgradeList : SwipeGrid
{        
	public tk2dTextMesh none;
	public CheckBox hideCompletedBox;
	

    #region initialization
        
	/// <summary>
	/// Category whose upgrades are listed; it stays 0 until setCategory is called.
	/// </summary>
	protected int categoryID;
    
    private void Awake()
    {
    	// The box starts checked, so completed upgrades are hidden by default from the first build
    	// of the list.
    	hideCompletedBox.setSelected(true);
		
		onDataUpdated();
    }
    
    private void OnDestroy()
    {
    }

	public int getCount()
	{
		if( _dataSource != null )
		{
			return _dataSource.Count;
		}
		
		return 0;
	}

	#endregion
		
	#region interface
	
	public void setCategory( int categoryID )
	{
		this.categoryID = categoryID;
		
		RefreshData();
		
		_dirty = true;
	}
	
	/// <summary>
	/// The checkbox state is flipped before rebuilding, so the list reflects the new state.
	/// </summary>
	public void onToggleCheckBox()
	{
		hideCompletedBox.setSelected(!hideCompletedBox.isSelected());
		RefreshData();			
     	_dirty = true;
	}
	
     public void RefreshData()
    {
    	List< DataObject > defs = Managers.Upgrade.getUpgradeDefinitions();
    
    	_dataSource = new List< DataObject >();
    	foreach( DataObject d in defs )
    	{
    		ServiceUpgradeDefinition def = d as ServiceUpgradeDefinition;
    		
    		if( def.Category == categoryID )
    		{
    			// An upgrade is kept unless hiding is on and the upgrade is completed.
    			if( !hideCompletedBox.isSelected() || !Managers.Upgrade.isCompleted( def.UpgradeID ) )
    			{
    				_dataSource.Add( d );
    			}
    		}
		}
    	
    	
		// Order: incomplete before completed, then card rarity, then equipment rarity, then Order
		// ascending. A rarity decides only when the two ids and their rarities differ.
		_dataSource.Sort((a, b) =>  {
			var def1 = a as ServiceUpgradeDefinition;
			var def2 = b as ServiceUpgradeDefinition;

			bool complete1 = Managers.Upgrade.isCompleted(def1.UpgradeID);
			bool complete2 = Managers.Upgrade.isCompleted(def2.UpgradeID);

			if(complete1 && !complete2)
				return 1;
			if(complete2 && !complete1)
				return -1;

			// Lower rarity values sort first, and two upgrades granting the same card fall through
			// to the next key.
			if(def1.Card != def2.Card && Managers.Card.getCardRarity(def1.Card) != Managers.Card.getCardRarity(def2.Card))
				return Managers.Card.getCardRarity(def1.Card).CompareTo(Managers.Card.getCardRarity(def2.Card));

			if(def1.EquipmentID != def2.EquipmentID && Managers.Equipment.getEquipmentRarity(def1.EquipmentID) != Managers.Equipment.getEquipmentRarity(def2.EquipmentID))
				return Managers.Equipment.getEquipmentRarity(def1.EquipmentID).CompareTo(Managers.Equipment.getEquipmentRarity(def2.EquipmentID));

			// Example: two incomplete upgrades with equal rarities and Order 3 and 5 put the Order
			// 3 upgrade first.
			if(def1.Order < def2.Order)
				return -1;
			if(def1.Order > def2.Order)
				return 1;

			return 0;
		});
    	
		if( _dataSource.Count > 0 )
		{
			if( categoryID == 1 )
			{
				Managers.Tutorial.SendEvent( "popup", "researchHeli", "1" );
			}
			else if( categoryID == 4 )
			{
				Managers.Tutorial.SendEvent( "popup", "researchEquipment", "1" );
			}
			else if( categoryID == 2 )
			{
				Managers.Tutorial.SendEvent( "popup", "researchFusion", "1" );
			}
		}
    }
	
	#endregion

    /// <summary>
    /// Called from Awake, so the list is built once before the first category is set.
    /// </summary>
    private void onDataUpdated()
    {
    	RefreshData();
    	
    	_dirty = true;
    }
}

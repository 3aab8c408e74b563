using UnityEngine;
using System.Collections.Generic;

public interface IPurchaseManager
{
	// Raises the purchase process
	void Purchase(string identifier);
	
	// Can Make Purchases
	bool CanMakePayments { get; }
	
	// Update Items/Refresh
	void RefreshItems();
	
	List<WarBondData> Items { get; }
	
	bool IsTransactionPending { get; }
	
	void Reset();

	/// <summary>
	/// The cost comes back as a string, so it is for display and not for arithmetic.
	/// </summary>
	string getBundleCost(string bundle_id);
}

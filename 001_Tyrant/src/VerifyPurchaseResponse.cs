using UnityEngine;

/// <summary>
/// The server's verdict on a store receipt, as IAPManager.OnReceiptVerified reads it. Nothing
/// asks the server for one.
/// </summary>
public class VerifyPurchaseResponse : GameServiceResponse
{
	public string gross_amount;
	public string currency_code;
	public string product_id;
	public string quantity_purchased;
	public string transaction_id;
	public string purchase_type;
	public int hc;
	public int sc;
	public int sc2;

	public VerifyPurchaseResponse() : base()
	{
	}
}

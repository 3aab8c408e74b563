using UnityEngine;

using Tyrant.Utils;

/// <summary>
/// The server's verdict on a store receipt. The members carry the JSON keys' names.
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

	public VerifyPurchaseResponse(JSONObject json) : base(json)
	{
		gross_amount = JSONUtils.ToJSONString(json, "gross_amount");
		currency_code = JSONUtils.ToJSONString(json, "currency_code");
		product_id = JSONUtils.ToJSONString(json, "product_id");
		quantity_purchased = JSONUtils.ToJSONString(json, "quantity_purchased");
		transaction_id = JSONUtils.ToJSONString(json, "transaction_id");
		purchase_type = JSONUtils.ToJSONString(json, "purchase_type");
		hc = JSONUtils.ToJSONInt(json, "hc");
		sc = JSONUtils.ToJSONInt(json, "sc");
		sc2 = JSONUtils.ToJSONInt(json, "sc2");
	}
}

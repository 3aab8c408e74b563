using Tyrant.Utils;

/// <summary>
/// A premium currency package as the store shows it, filled from a purchase identifier.
/// </summary>
public class WarBondData : DataObject
{
	public string ProductID { get; set; }
	public int WarBondAmount { get; set; }
	public string WarBondIcon { get; set; }
	public string WarBondCost { get; set; }
	public string Discount { get; set; }
	public string SpecialIcon { get; set; }
	public bool Hidden { get; set; }
	public double EndTime { get; set; }
}

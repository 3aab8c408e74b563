using UnityEngine;

/// <summary>
/// The purchase confirmation for items with gacha data (random units); the scene lays it out for
/// that, the flow is StoreInfoPopup's.
/// </summary>
public class GachaPopup : StoreInfoPopup
{
}

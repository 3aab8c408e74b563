/*
 * Represents one heli on the home base as a tappable spot with a floating tooltip. The tooltip is
 * built from the UI/HeliTooltip resource the first time it is needed, is owned by this button and
 * is destroyed in OnDestroy. Each frame while enabled, Update counts down a tap cooldown and moves
 * the tooltip to the heli's screen position. isEnabled decides from tutorial and progress state
 * whether the tooltip shows.
 */
using UnityEngine;

public class HelicarrierButton : MonoBehaviour {
	
	/// <summary>
	/// These ids are compared with id, and HelicarrierTooltip also picks its icon from them.
	/// </summary>
	public const int HELI_GENERATOR = 1;
	public const int HELI_SQUADS = 2;
	public const int HELI_RESEARCH = 3;
	public const int HELI_ARMORY = 4;
	public const int HELI_STORE = 5;
	public const int HELI_GUILD = 6;
	public const int HELI_COMMAND = 7;
	
	public HomeBaseController controller = null;	
	
	public string name;
	public int id = 0;
	private HelicarrierTooltip tooltip = null;
	protected float positionTime = 0;
	/// <summary>
	/// Seconds left before another tap is accepted; onTap sets it to 1 and Update counts it down.
	/// </summary>
	protected float tapDelay = 0;
	

	public HelicarrierTooltip getTooltip()
	{
		ensureTooltip();
		return tooltip;
	}
	
	protected void ensureTooltip()
	{
		if( tooltip == null )
		{
			GameObject tooltipPrefab = Resources.Load("UI/HeliTooltip") as GameObject;
			
			GameObject obj = (GameObject) Instantiate(tooltipPrefab);
			
			tooltip = obj.GetComponent< HelicarrierTooltip >();
			tooltip.setHeliButton( this );
			
			// isEnabled can only return true now that tooltip has been assigned just above.
			tooltip.gameObject.SetActive( isEnabled() );
			
			updatePosition();
		}					
	}
	
	public void updateTooltipVisibility()
	{
		ensureTooltip();
		
		if( tooltip != null )
		{	
			tooltip.gameObject.SetActive( isEnabled() );
		}
	}
	
	public void OnDestroy()
	{
		if( tooltip != null )
		{
			Destroy( tooltip.gameObject );
			tooltip = null;
		}
	}
	
	private void updatePosition()
	{
		Vector3 position = controller.getHeliScreenPosition( id );
		
		if( tooltip != null )
		{
			tooltip.transform.position = position;
			
			// Shifts the tooltip 30 units down in its own space from the heli's screen position.
			tooltip.transform.Translate( 0, -30, 0 );
		}
	}
	
	public void Update()
	{
		if( !isEnabled() )
		{
			return;
		}
		
		if( tapDelay > 0 )
		{
			tapDelay -= Time.deltaTime;			
		}
		
		ensureTooltip();
		// Follows the heli on screen when the base camera pans or zooms.
		updatePosition();
	}
	
	public bool isEnabled()
	{
		// Without a tooltip the button counts as disabled, so Update does nothing until getTooltip
		// or updateTooltipVisibility creates one.
		if( tooltip == null )
		{
			return false;
		}
		
		TutorialElement arrowTarget = Managers.Tutorial.getArrowTarget();
		if( arrowTarget != null && arrowTarget != tooltip.getTutorialElement() )
		{
			// If some tutorial arrow activates a different target, hide this one.
			return false;
		}
		
		// Guild and command are never enabled; research needs MaxCampaignCompleted of at least 2,
		// and armory needs at least one fusion.
		if( id == HELI_RESEARCH )
		{
			if( Managers.Mission.MaxCampaignCompleted < 2 )
			{
			 	// disable if you haven't beaten M1-2 yet
				return false;
			}
		}
		else if( id == HELI_GUILD )
		{
			return false;
		}
		else if( id == HELI_ARMORY )
		{
			if( Managers.Fusion.getNumFusions() <= 0 )
			{
				// don't enable if there are no fusions to perform
				return false;
			}
		}
		else if( id == HELI_COMMAND )
		{
			return false;
		}
		
		return true;
	}
	
	public void onTap()
	{
		// Taps within about 1 second of the last accepted tap are ignored; the countdown only
		// advances while the button is enabled.
		if( tapDelay <= 0 )
		{		
			controller.onTapHeli( id );
			tapDelay = 1.0f;
		}
	}
}

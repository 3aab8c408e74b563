/*
 * Draws a heli's floating label, frame and gauge, fading them out while the player drags or
 * pinches the view and back in after a delay once the gesture ends. Gesture handlers only change
 * target alphas, and Update eases the actual alphas toward those targets each frame. The owning
 * HelicarrierButton is set through setHeliButton, which also sets the tutorial element id and the
 * label text. Taps are passed back to that button.
 */
using UnityEngine;
using System.Collections;

public class HelicarrierTooltip : MonoBehaviour {
	
	protected HelicarrierButton button = null;
	public tk2dTextMesh label = null;
	public tk2dSlicedSprite frame = null;
	public GaugeBar gauge = null;
	
	/// <summary>
	/// Multiplies frame time in the Lerp in Update; higher values fade faster.
	/// </summary>
	public float FadeSpeed = 10.0f;
	/// <summary>
	/// Seconds after a gesture ends before FadeIn restores alpha; it is read only once, in Start.
	/// </summary>
	public float DelaySeconds = 5.0f;
	
	/// <summary>
	/// A scratch color reused every frame; only its alpha changes, so all three elements become
	/// white with that alpha.
	/// </summary>
	private Color targetTempColor = Color.white;
	
	protected TutorialElement tutorialElement;
	
	#region UI Fade Control
	
	/// <summary>
	/// Alphas as set in the scene at Start; FadeIn returns to these values.
	/// </summary>
	private float originalLabelAlpha = 0.0f;
	private float originalFrameAlpha = 0.0f;
	private float targetLabelAlpha = 0.0f;
	private float targetFrameAlpha = 0.0f;
	private WaitForSeconds waitDelay;
	
	private void Start()
	{
		waitDelay = new WaitForSeconds(DelaySeconds);
		
		originalLabelAlpha = label.color.a;
		originalFrameAlpha = frame.color.a;
		
		targetLabelAlpha = label.color.a;
		targetFrameAlpha = frame.color.a;
	}
	
	private void Update()
	{
		// Each frame closes part of the gap to the target: at FadeSpeed 10 and 60 fps, about a
		// sixth of the remaining difference.
		targetTempColor.a = Mathf.Lerp(label.color.a, targetLabelAlpha, Time.deltaTime * FadeSpeed);
		label.color = targetTempColor;
		
		targetTempColor.a = Mathf.Lerp(frame.color.a, targetFrameAlpha, Time.deltaTime * FadeSpeed); 
		frame.color = targetTempColor;
		
		// The gauge follows the frame's target alpha.
		targetTempColor.a = Mathf.Lerp(gauge.Gauge.color.a, targetFrameAlpha, Time.deltaTime * FadeSpeed);
		gauge.Gauge.color = targetTempColor;
	}
	
	#endregion
	
	public void setProgress( float percent )
	{	
	   	// percent is a fraction: 0.25 becomes a gauge value of 25.
	   	gauge.SetValue( 100f * percent );
		gauge.gameObject.SetActive( true );
	}
	
	public void setHeliButton( HelicarrierButton button )
	{
		this.button = button;
		
		string spriteName = "";
		// Ids without a case, such as store, leave spriteName empty.
		switch (button.id)
		{
		case HelicarrierButton.HELI_GENERATOR:
			spriteName = "icon_money";
			break;
		case HelicarrierButton.HELI_SQUADS:
			spriteName = "icon_unit";
			break;
		case HelicarrierButton.HELI_ARMORY:
			spriteName = "icon_store";
			break;
		case HelicarrierButton.HELI_RESEARCH:
			spriteName = "icon_repairs";
			break;
		}
		
		if( tutorialElement == null )
		{
			tutorialElement = gameObject.GetComponent<TutorialElement>();
		}
		
		if( tutorialElement != null )
		{
			// Gives the tutorial element an id such as heli.3 for the research heli.
			tutorialElement.ElementID = "heli." + button.id;
		}
		
		label.text = "" + button.name;
		
		// The width estimate treats every character as wide as the font's widest; e.g. 8
		// characters give 8 times largestWidth times the x scale.
		float labelWidth = label.font.largestWidth * label.scale.x * button.name.Length;
		
		var frameDimensions = frame.dimensions;
		frameDimensions.Set( labelWidth, frame.dimensions.y );
		// Not necessary to adjust the dimensions since the sprite is stretched now
		
		frame.ForceBuild();
	}
	
	#region On Mouse Tap
	
	// subscribe to Fingergestures on drag and pinch to hide all of the ui elements here until somekind of delay
	void OnEnable()
	{
		// Each handler added here is removed in OnDisable, so a disabled tooltip does not react to
		// gestures.
		FingerGestures.OnDragMove += FingerGestures_OnDragMove;
		FingerGestures.OnPinchMove += FingerGestures_OnPinchMove;
		FingerGestures.OnTwoFingerDragMove += FingerGestures_OnTwoFingerDragMove;
	
		FingerGestures.OnDragEnd += FingerGestures_OnDragEnd;
		FingerGestures.OnPinchEnd += FingerGestures_OnPinchEnd;
		FingerGestures.OnTwoFingerDragEnd += FingerGestures_OnTwoFingerDragEnd;
	}

	void OnDisable()
	{
		FingerGestures.OnDragMove -= FingerGestures_OnDragMove;
		FingerGestures.OnPinchMove -= FingerGestures_OnPinchMove;
		FingerGestures.OnTwoFingerDragMove -= FingerGestures_OnTwoFingerDragMove;
		
		FingerGestures.OnDragEnd -= FingerGestures_OnDragEnd;
		FingerGestures.OnPinchEnd -= FingerGestures_OnPinchEnd;
		FingerGestures.OnTwoFingerDragEnd -= FingerGestures_OnTwoFingerDragEnd;
	}

	void FingerGestures_OnDragEnd (Vector2 fingerPos) {StartCoroutine(FadeIn());}

	void FingerGestures_OnPinchEnd (Vector2 fingerPos1, Vector2 fingerPos2) {StartCoroutine(FadeIn());}

	void FingerGestures_OnTwoFingerDragEnd (Vector2 fingerPos) {StartCoroutine(FadeIn());}

	void FingerGestures_OnDragMove (Vector2 fingerPos, Vector2 delta) {FadeOut();}

	void FingerGestures_OnPinchMove (Vector2 fingerPos1, Vector2 fingerPos2, float delta) {FadeOut();}

	void FingerGestures_OnTwoFingerDragMove (Vector2 fingerPos, Vector2 delta) {FadeOut();}
	
	private void FadeOut()
	{
		// Stopping coroutines cancels any pending FadeIn, so a gesture that resumes within the
		// delay keeps the tooltip hidden.
		StopAllCoroutines();
		targetFrameAlpha = 0;
		targetLabelAlpha = 0;
	}
	
	/// <summary>
	/// Waits the shared WaitForSeconds, then restores the original alphas; every gesture end starts
	/// one of these, and FadeOut cancels them.
	/// </summary>
	IEnumerator FadeIn()
	{
		yield return waitDelay;
		targetFrameAlpha = originalFrameAlpha;
		targetLabelAlpha = originalLabelAlpha;
	}
    
	#endregion
	
	public void onTap()
	{
		// Forwarding to the button applies its tap cooldown to taps on the tooltip.
		button.onTap();
	}
	
	public TutorialElement getTutorialElement()
	{
		return tutorialElement;
	}
}

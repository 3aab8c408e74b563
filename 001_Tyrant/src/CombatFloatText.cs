/*
 * Floating combat label. DoFloat sets the text, colour and optional icon, then starts two iTween
 * tweens that each last FloatSpeed seconds: one fades alpha and one moves the object by FloatX and
 * FloatY. When the move finishes, the object destroys itself, so each instance plays only once.
 */
using UnityEngine;
using System.Collections;

public class CombatFloatText : MonoBehaviour {
	
	public tk2dTextMesh TextSlot;
	public tk2dTextMesh ShadowSlot;
	public tk2dSprite sprite;
	
	public float FloatSpeed;
	public float FloatX = 5;
	public float FloatY = 50;
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void DoFloat(string text, Color color, string icon = null) {
		TextSlot.text = text;
		TextSlot.color = color;


		if (ShadowSlot != null) {
			ShadowSlot.text = text;
		}
		// The icon is shown only when an icon name is given; otherwise its object is turned off.
		if (sprite != null) {
			if ( icon != null) {
				Managers.Sprite.SwapSprite(sprite, TSprite.UI, icon);
				sprite.gameObject.SetActive(true);
			} else {
				sprite.gameObject.SetActive(false);
			}
		}
		DoAnimation();
	}
	
	private void DoAnimation() {
		// Stop any existing animations on this game object
		iTween.Stop(this.gameObject);
		
		// Alpha fade out target text
		Hashtable alphaArgs = new Hashtable();
		// The callback receives values from 2 down to 0, so alpha only drops below 1 during the
		// second half of the tween.
		alphaArgs.Add("from", 2);
		alphaArgs.Add("to", 0);
		alphaArgs.Add("time", FloatSpeed);
		// iTween finds AnimationCallback by name, so renaming that method breaks the fade without
		// a compile error.
		alphaArgs.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(this.gameObject, alphaArgs);
		
		// Move label upward
		Hashtable moveArgs = new Hashtable();
		moveArgs.Add ("x", FloatX);
		moveArgs.Add ("y", FloatY);
		moveArgs.Add ("easetype", "linear");
		moveArgs.Add ("time", FloatSpeed);
		// Destruction is tied to the move; both tweens use FloatSpeed, so the fade ends at the
		// same moment.
		moveArgs.Add ("oncomplete", "AnimationComplete");
		iTween.MoveBy(this.gameObject, moveArgs);
	}

	private void AnimationCallback(float newValue) {
		// Only alpha changes; the RGB colour set in DoFloat is kept.
		TextSlot.color = new Color(TextSlot.color.r, TextSlot.color.g, TextSlot.color.b, newValue);
		if (ShadowSlot != null) {
			ShadowSlot.color = new Color(ShadowSlot.color.r, ShadowSlot.color.g, ShadowSlot.color.b, newValue);
		}
	}
	
	private void AnimationComplete() {
		Destroy(this.gameObject);
	}
}

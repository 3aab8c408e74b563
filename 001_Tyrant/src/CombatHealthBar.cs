/*
 * Vertical gauge that scales a sliced sprite's height in proportion to a value clamped to
 * 0..Capacity. It can tween with iTween from the previous value to the new one.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Combat/Health Bar")]
public class CombatHealthBar : MonoBehaviour {
	
	public tk2dSlicedSprite Gauge;
	public float Capacity = 100;
	
	public bool Animate = true;
	public float AnimationSpeed = 1;
	
	protected Vector3 _initialScale;
	protected float _value = 100;
		
	void Awake() {
		// Captured once as the full-capacity scale; DisplayValue changes only y, relative to this.
		_initialScale = Gauge.scale;
	}
	
	void Start () {
	}
		
	void Update () {
	}

	public void AdjustHealth(float value){
		SetHealth (_value+value);
	}

	public void SetHealth(float value) {
		float fromValue = _value;
		// Clamping the old value as well keeps the tween start in range, for example the initial
		// 100 when Capacity is set below 100.
		fromValue = Mathf.Clamp(fromValue, 0, Capacity);
		_value = Mathf.Clamp(value, 0, Capacity);
		if (Animate)
			DoAnimation(fromValue, _value);
		else
			DisplayValue(_value);
	}

	private void DoAnimation(float fromValue, float toValue) {
		// Stop any existing animations on this game object
		iTween.Stop(this.gameObject);
		
		Hashtable alphaArgs = new Hashtable();
		alphaArgs.Add("from", fromValue);
		alphaArgs.Add("to", toValue);
		alphaArgs.Add("time", AnimationSpeed);
		alphaArgs.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(this.gameObject, alphaArgs);
	}
		
	private void AnimationCallback(float newValue) {
		DisplayValue(newValue);
	}
	
	private void DisplayValue(float value) {
		// Example: with Capacity 100 and value 25, the height is 0.25 times the initial y scale.
		Gauge.scale = new Vector3(_initialScale.x, _initialScale.y * (value/Capacity), _initialScale.z);
	}
}

/*
 * Jitters the object's local position on all three axes with an amplitude that falls linearly to
 * zero over the given duration, then puts it back at local zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{   
    private float shakeAmount;
    private float shakeTotal;
    private float duration;

    /// <summary>
    /// A new call replaces any shake in progress.
    /// </summary>
    public void Shake(float amount, float duration)
    {
        shakeAmount = amount;
        this.duration = duration;
        shakeTotal = shakeAmount/duration;
    }
	
	// Update is called once per frame
	void Update()
    {
	    if(shakeAmount > 0)
        {
            transform.localPosition = new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount));
            shakeAmount -= shakeTotal * Time.deltaTime;
            if(shakeAmount <= 0f)
            {
                transform.localPosition = Vector3.zero;
            }
        }
	}
}

/*
 * Floating text popup. DoFloat sets the text and colour and makes the object visible. Two iTween
 * tweens then run for FloatSpeed seconds: one fades the text and icon from alpha 1 to 0, the other
 * moves the object by FloatX and FloatY. When the move finishes, the object is hidden again.
 */
using UnityEngine;
using System.Collections;

public class FloatText : MonoBehaviour
{
    public tk2dTextMesh TextSlot;
    public tk2dSprite icon;
    public float FloatSpeed = 0;
    public float FloatX = 5.0f;
    public float FloatY = 100.0f;

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void DoFloat(string text, Color color)
    {
        TextSlot.text = text;
        TextSlot.color = color;
        gameObject.SetActive(true);
        DoAnimation();
    }

    private void DoAnimation()
    {
        // Stops tweens still running from an earlier float, so a new call starts from full opacity
        // without stacking motions.
        iTween.Stop(gameObject);
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("from", 1);
        hash.Add("to", 0);
        hash.Add("time", FloatSpeed);
        // iTween calls the callbacks by their string names, so renaming either method breaks the
        // fade or the hide.
        hash.Add("onupdate", "AnimationCallback");
        iTween.ValueTo(gameObject, hash);
        hash = new System.Collections.Hashtable();
        hash.Add("x", FloatX);
        hash.Add("y", FloatY);
        hash.Add("easetype", "linear");
        hash.Add("time", FloatSpeed);
        hash.Add("oncomplete", "AnimationComplete");
        iTween.MoveBy(gameObject, hash);   
    }

    private void AnimationCallback(float newValue)
    {
        TextSlot.color = new Color(TextSlot.color.r, TextSlot.color.g, TextSlot.color.b, newValue);
        // The icon is tinted white, so only its alpha changes.
        icon.color = new Color(1, 1, 1, newValue);
    }

    private void AnimationComplete()
    {
        gameObject.SetActive(false);
    }
}

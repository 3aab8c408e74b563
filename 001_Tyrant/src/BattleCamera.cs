/*
 * Drives battle camera effects: a decaying random shake, a tweened turn toward a target, a tweened
 * zoom of field of view or orthographic size, and a tweened change of the global time scale. Each
 * effect has its own busy flag, so a call made while that effect is still running is ignored
 * rather than queued or restarted. The shake is advanced by hand in Update. The other three hand
 * their work to iTween ValueTo, which calls the named update method each frame and the named
 * completion method at the end, and for those three only the completion callback clears the flag.
 */
using UnityEngine;
using System.Collections;
using System;

public class BattleCamera : MonoBehaviour
{
    private bool zooming = false;
    public Camera camera;
    private bool shaking = false;
    private bool isTimewarp = false;
    private bool isTargeting = false;
    private float shakeAmount;
    private float turnSpeed = 1f;
    private float shakeTotal;
    private float duration;
    private Vector3 startPos;
    private Vector3 target;

    public void shake(float amount, float duration)
    {
        if(shaking)
            return;
        shaking = true;
        shakeAmount = amount;
        this.duration = duration;
        // shakeTotal is the amplitude lost per second, so the shake reaches zero after duration
        // seconds; with amount 25 and duration 1 it shrinks by 25 each second, about 0.42 per
        // frame at 60 frames per second.
        shakeTotal = shakeAmount/duration;
        // The camera goes back to startPos once the shake has died down.
        startPos = transform.position;
    }

    void Update()
    {
        if(shaking)
        {
            // The offset is random on x and y only, within plus or minus the current amplitude,
            // and it replaces the position each frame instead of adding to it.
            transform.localPosition = new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount), 0);
            shakeAmount -= shakeTotal * Time.deltaTime;
            if(shakeAmount <= 0f)
            {
                shaking = false;
                transform.position = startPos;
            }
        }
    }

    public void lookat(Transform trans, float duration)
    {
        if(isTargeting)
            return;
        isTargeting = true;
        // start is a point one unit ahead of the camera, so the tween moves the look point from
        // where the camera faces now to the target's position.
        var start = camera.transform.forward + camera.transform.position;
        target = trans.position;
        // This immediate LookAt turns only a small step, a fraction Time.deltaTime*turnSpeed of
        // the way, before the tween takes over.
        var direction = Vector3.Lerp(start, target, Time.deltaTime * turnSpeed);
        camera.transform.LookAt(direction, Vector3.up);
        Hashtable lookParams = new Hashtable();
        lookParams.Add("time", duration);
        lookParams.Add("from", start);
        lookParams.Add("to", target);
        lookParams.Add("onupdate", "updatelookat");
        lookParams.Add("onupdatetarget", this.gameObject);
        lookParams.Add("oncomplete", "finishedlookat");
        lookParams.Add("oncompletetarget", this.gameObject);
        iTween.ValueTo(this.gameObject, lookParams);

    }

    void updatelookat(Vector3 look)
    {
        camera.transform.LookAt(look);
    }

    void finishedlookat()
    {
        isTargeting = false;
    }

    public void zoom(float amount, float duration, bool isPerspective=false)
    {
        if(zooming)
            return;
        zooming = true;
        Hashtable zoomParams = new Hashtable();
        zoomParams.Add("time", duration);
        // isPerspective chooses both the starting value and the update callback, so perspective
        // cameras tween fieldOfView and orthographic ones tween orthographicSize toward amount.
        if(isPerspective)
        {
            zoomParams.Add("from", camera.camera.fieldOfView);
            zoomParams.Add("onupdate", "updateZoomPerp");
        }
        else
        {
            zoomParams.Add("from", camera.camera.orthographicSize);
            zoomParams.Add("onupdate", "updateZoomOrtho");
        }
        zoomParams.Add("to", amount);
        zoomParams.Add("onupdatetarget", this.gameObject);
        zoomParams.Add("oncomplete", "finishZoom");
        zoomParams.Add("oncompletetarget", this.gameObject);
        iTween.ValueTo(this.gameObject, zoomParams);
    }

    public void updateZoomPerp(float val)
    {
        camera.camera.fieldOfView = val;
    }
 
    public void updateZoomOrtho(float val)
    {
        camera.camera.orthographicSize = val;
    }

    public void finishZoom()
    {
        zooming = false;
    }

    public void timewarp(float amount, float duration)
    {
        if(isTimewarp)
            return;
        isTimewarp = true;
        Hashtable timewarpParams = new Hashtable();
        timewarpParams.Add("time", duration);
        timewarpParams.Add("from", Time.timeScale);
        timewarpParams.Add("to", amount);
        timewarpParams.Add("onupdate", "updateTimewarp");
        timewarpParams.Add("onupdatetarget", this.gameObject);
        timewarpParams.Add("oncomplete", "finishTimewarp");
        timewarpParams.Add("oncompletetarget", this.gameObject);
        // The tween runs on unscaled time, since the time scale it changes would slow it down.
        timewarpParams.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, timewarpParams);
    }

    public void updateTimewarp(float val)
    {
        Time.timeScale = val;
    }

    public void finishTimewarp()
    {
        isTimewarp = false;
    }
}

/*
 * Pans the object by mouse drag on the world x and z axes while keeping the total pan within plus
 * or minus maxX and maxY. Once a held drag has made no movement for snapDelay seconds, it tweens
 * the object back to its local origin. xChange and yChange hold the running offset that the clamp
 * checks and that the snap's completion resets.
 */
using UnityEngine;
using System.Collections;

public class CameraDrag : MonoBehaviour
{
    private Vector3 dragOrigin;
    private bool hasMoved;
    private float xChange;
    private float yChange;
    private float snapTimeLeft;
    public float dragSpeed = 2;
    public int maxX = 200;
    public int maxY = 100;
    public float snapDelay = 4;
    public float snapTime = 1;
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            dragOrigin = Input.mousePosition;
            hasMoved = true;
            snapTimeLeft = snapDelay;
            return;
        }

        if (!Input.GetMouseButton(0)) 
            return;

        // The mouse movement since the last frame is scaled to viewport units before dragSpeed is
        // applied, and its vertical part moves the object along world z.
        Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);

        float xMove = pos.x * dragSpeed;
        float yMove = pos.y * dragSpeed;
        // Each move is cut so the total stays in range; with maxX 200, xChange 195 and xMove 10,
        // xMove becomes 5.
        if(xChange + xMove > maxX)
        {
            xMove = maxX - xChange;
        }
        else if(xChange + xMove < -maxX)
        {
            xMove = -(maxX + xChange);
        }
        if(yChange + yMove > maxY)
        {
            yMove = maxY - yChange;
        }
        else if(yChange + yMove < -maxY)
        {
            yMove = -(maxY + yChange);
        }
        // The snap countdown runs only while the button is held and the move is zero, whether from
        // a still pointer or a clamp at the limit.
        if(hasMoved && yMove == 0 && xMove == 0)
        {
            if(snapTimeLeft > 0)
            {
                snapTimeLeft -= Time.deltaTime;
            }
            if(snapTimeLeft <= 0)
            {
                Hashtable posParams = new Hashtable();
                posParams.Add("position", Vector3.zero);
                posParams.Add("islocal", true);
                posParams.Add("time", snapTime);
                posParams.Add("oncompletetarget", this.gameObject);
                posParams.Add("oncomplete", "onCompleteSnap");

                iTween.MoveTo(this.gameObject, posParams);
                return;
            }
        }
            
        xChange += xMove;
        yChange += yMove;
        var move = new Vector3(xMove, 0, yMove);

        dragOrigin = Input.mousePosition;
        // Any real movement cancels a snap tween that is running.
        iTween.Stop(this.gameObject);
        transform.Translate(move, Space.World);
        hasMoved = true;
	}

    public void onCompleteSnap()
    {
        hasMoved = false;
        snapTimeLeft = 0;
        xChange = 0;
        yChange = 0;
    }
}

/*
 * Lets the player drag a UnitInfoThumbnail onto a DragTarget with one finger, using FingerGestures
 * begin, move and end events that are subscribed only while enabled. dragElement and
 * _dragFingerIndex hold the drag in progress: begin fills them only when no drag is running, and
 * move and end ignore other fingers. During a move the thumbnail follows the finger and the target
 * under it is told startDrag. On release the target under the finger is told activate and the
 * thumbnail goes back to its start position.
 */
using UnityEngine;
using Tyrant.Utils;

public class UnitDragController : MonoBehaviour
{
    public Camera camera;
    public GameObject dragTargetObject;
    
    protected UnitInfoThumbnail dragElement;
    protected Vector3 _startDragPos;
    protected Vector3 _startDragPosLocal;
    protected int _dragFingerIndex;
    protected DragTarget startingDragTarget;
    
    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
    }
    
    protected virtual void OnDisable()
    {        
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
    }

    protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        // Only one drag runs at a time, so a second finger cannot start another.
        if (dragElement != null)
        {
            return;
        }

        dragElement = ScreenUtil.PickComponent<UnitInfoThumbnail>(fingerPos);
        
        if (dragElement == null)
        {
            return ;
        }
        
        // Don't drag the dummy back row card.
        if (dragElement.getUnitIndex() <= 0)
        {
            // Clearing dragElement on each rejection leaves the controller free for the next drag
            // begin.
            dragElement = null;
            return;
        }

        if (! dragElement.enabled)
        {
            dragElement = null;
            return;
        }
        
        // No dragging while a popup is open during combat.
        if (Managers.ScreenMgr.CurrentScreen == TScreen.Combat && Managers.ScreenMgr.IsPopupOpen)
        {
            dragElement = null;
            return;
        }

        dragElement.onStartDrag();
        
        if (dragTargetObject != null)
        {
            dragTargetObject.gameObject.SetActive(true);
        }
        
        // Kept so that hovering back over the box the drag started from snaps the thumbnail home
        // in the move handler.
        startingDragTarget = ScreenUtil.PickComponent<DragTarget>(fingerPos);
        // Both world and local start positions are kept: the move handler restores both, and the
        // end handler restores the local one.
        _startDragPos = dragElement.transform.position;
        _startDragPosLocal = dragElement.transform.localPosition;
        _dragFingerIndex = fingerIndex;
        
        Messenger<UnitInfoThumbnail>.Broadcast("UNIT_DRAG_STARTED", dragElement);
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // Moves by any finger other than the dragging one are ignored.
        if (dragElement == null || fingerIndex != _dragFingerIndex)
        {
            return;
        }
        
        DragTarget startObj = ScreenUtil.PickComponent<DragTarget>(fingerPos);
        
        // Dragging over the starting target box.
        if (startObj != null && startObj == startingDragTarget)
        {
            // Over the starting box the thumbnail sits at its original place instead of following
            // the finger.
            dragElement.transform.position = _startDragPos;
            dragElement.transform.localPosition = _startDragPosLocal;
            return;
        }        
        
        Vector3 pos = ScreenUtil.ToWorldPos(fingerPos);
        // Uses the finger's world x and y, with z set 800 below the starting z.
        dragElement.transform.position = ScreenUtil.ToWholeVector(new Vector3(pos.x, pos.y, _startDragPos.z - 800));

        DragTarget obj = ScreenUtil.PickComponent<DragTarget>(fingerPos, camera);
        
        if (obj)
        {            
            // startDrag is called on the hovered target on every move event while the finger stays
            // over it.
            obj.startDrag(dragElement);
        }
        else
        {
            // Show the frame when not over a slot.
            dragElement.frameSlot.SetActive(true);
                                    
            // Each DragTarget found is told deactivate, including any target that was given
            // startDrag earlier in this drag.
            DragTarget[] objs = FindObjectsOfType(typeof(DragTarget)) as DragTarget[];
        
            foreach (DragTarget t in objs)
            {
                t.deactivate(dragElement);
            }
        }
    }

    
    protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        
        if (dragElement == null || fingerIndex != _dragFingerIndex)
        {
            return;
        }
        
        DragTarget obj = ScreenUtil.PickComponent<DragTarget>(fingerPos, camera);
        
        if (obj)
        {
            // Dropping outside any target calls nothing, and the thumbnail just returns to its
            // slot.
            obj.activate(dragElement);
        }
        
        if (dragTargetObject != null)
        {
            dragTargetObject.gameObject.SetActive(false);
        }

        dragElement.frameSlot.SetActive(true);

        // -1 matches no finger, so stray move or end events are ignored until the next begin.
        _dragFingerIndex = -1;
        dragElement.onStopDrag();
        // Only the local position is restored, which puts the thumbnail back in its slot.
        dragElement.transform.localPosition = _startDragPosLocal;
        dragElement = null;
    }
}

/*
 * Turns pointer events on its object into GameMain actions: a click sends a tap, and a drag sends
 * one flick once its summed movement passes 4 units, chosen by the larger axis. isDrag then blocks
 * further flicks and clicks until the drag ends and the total resets.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Touch : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    private bool isDrag;
    private Vector2 move;

    private GameMain main;

    void Start()
    {
        main = GameObject.Find("Script").GetComponent<GameMain>();

        //initialize
        isDrag = false;
        move = Vector2.zero;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(isDrag) 
        {
            return;
        }

        main.Action(InputType.tap, 0f);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        move = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(isDrag) 
        {
            return;
        }
    
        move += eventData.delta;

        //フリックで持ち上げる
        if(move.magnitude > 4f)
        {
            isDrag = true;

            move = move.normalized;

            InputType type;

            // Ties go to the vertical axis, so a move of (3, 3) becomes flickUp.
            if(Mathf.Abs(move.x) > Mathf.Abs(move.y))
            {
                type = move.x > 0f ? InputType.flickRight : InputType.flickLeft;
            }
            else
            {
                type = move.y > 0f ? InputType.flickUp : InputType.flickDown;
            }

            main.Action(type, 0f);
        }
    }
}

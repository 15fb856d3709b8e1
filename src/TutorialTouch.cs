/*
 * Turns pointer events into actions for the Tutorial component on the object named Script. A press
 * asks Tutorial's IsDoubleTap whether double taps count. If they do, clicks are counted, the
 * second sends wTap, and Update sends a tap when the 0.3 second window from the first click
 * lapses; otherwise each click is a tap. A drag sends one flick on its dominant axis once its
 * summed delta exceeds a fixed 4 units.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialTouch : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerClickHandler
{
    private const float TAP_TIME = 0.3f;

    private bool isDrag;
    private bool isDoubleTap;
    private int tapCount;
    private float tapTime;
    private Vector2 move;

    private Tutorial main;

    void Start()
    {
        main = GameObject.Find("Script").GetComponent<Tutorial>();

        //initialize
        isDrag = false;
        isDoubleTap = false;
        tapCount = 0;
        tapTime = TAP_TIME;
        move = Vector2.zero;
    }

    void Update()
    {
        if(isDoubleTap && tapCount > 0)
        {
            tapTime -= Time.deltaTime;

            // When no second click came within the window, the pending single tap is sent now and
            // the counters reset.
            if(tapTime < 0)
            {
                isDoubleTap = false;
                tapTime = TAP_TIME;
                tapCount = 0;

                main.Action(InputType.tap);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDoubleTap = main.IsDoubleTap();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(isDrag) 
        {
            return;
        }

        if(isDoubleTap)
        {
            tapCount++;

            // tapCount counts clicks within one window. After wTap both it and the timer are
            // reset.
            if(tapCount >= 2)
            {
                main.Action(InputType.wTap);

                tapCount = 0;
                tapTime = TAP_TIME;
            }
        }
        else
        {
            main.Action(InputType.tap);
        }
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

            // Normalising keeps the direction, so it does not change which flick is chosen. Ties
            // between the axes go to vertical.
            move = move.normalized;

            InputType type;

            if(Mathf.Abs(move.x) > Mathf.Abs(move.y))
            {
                type = move.x > 0f ? InputType.flickRight : InputType.flickLeft;
            }
            else
            {
                type = move.y > 0f ? InputType.flickUp : InputType.flickDown;
            }

            main.Action(type);
        }
    }
}

/*
 * Turns pointer events into GameMain actions and tells single taps from double taps while
 * GameMain's IsDoubleTap allows double taps. A press reads that flag. While it is set, clicks are
 * counted, a second click sends wTap, and Update sends a plain tap once the 0.3 second window from
 * the first click runs out. A drag sends one flick after passing a threshold scaled from a 640 by
 * 960 reference to the camera's viewport.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchWTap : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerClickHandler
{
    private const float TAP_TIME = 0.3f;
    private const float SWIPE = 50;

    private bool isDrag;
    private bool isDoubleTap;
    private int tapCount;
    private float tapTime;
    /// <summary>
    /// Viewport size over 640 by 960. On a 1280 by 1920 viewport the 50 unit swipe threshold
    /// becomes 100 pixels on each axis.
    /// </summary>
    private Vector2 screenRatio;
    private Vector2 move;

    private GameMain main;

    void Start()
    {
        main = GameObject.Find("Script").GetComponent<GameMain>();

        //initialize
        isDrag = false;
        isDoubleTap = false;
        tapCount = 0;
        tapTime = TAP_TIME;
        move = Vector2.zero;

        var rect = Camera.main.rect;
        var height = (Screen.height * rect.height);
        var width = (Screen.width * rect.width);

        var sw = width / ScreenControl.SCREEN_WIDTH;
        var sh = height / ScreenControl.SCREEN_HEIGHT;
        screenRatio = new Vector2(sw, sh);
    }

    void Update()
    {
        if(isDoubleTap && tapCount > 0)
        {
            tapTime -= Time.deltaTime;

            // The window counts down only while isDoubleTap is set and a click is pending. When it
            // lapses, the pending tap is sent and the count starts over.
            if(tapTime < 0)
            {
                isDoubleTap = false;
                tapTime = TAP_TIME;
                tapCount = 0;

                main.Action(InputType.tap, 0f);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Read on every press, so it follows the game's state at the moment of touch.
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

            // The second click inside one window sends wTap and resets both the count and the
            // timer.
            if(tapCount >= 2)
            {
                main.Action(InputType.wTap, 0f);

                tapCount = 0;
                tapTime = TAP_TIME;
            }
        }
        else
        {
            main.Action(InputType.tap, 0f);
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

        //フリックで持ち上げる(微妙に押したら上がるのでしきい値調整。むずかしい)
        if(Mathf.Abs(move.x) > (SWIPE * screenRatio.x))
        {
            isDrag = true;

            var type = move.x > 0f ? InputType.flickRight : InputType.flickLeft;

            main.Action(type, 0f);
        }
        else if(Mathf.Abs(move.y) > (SWIPE * screenRatio.y))
        {
            isDrag = true;

            var type = move.y > 0f ? InputType.flickUp : InputType.flickDown;

            main.Action(type, 0f);
        }
    }
}

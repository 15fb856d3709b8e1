/*
 * Logs each event-system callback it receives, together with its event data, to the console. The
 * methods hold no state and call nothing else.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemTest : MonoBehaviour , IEndDragHandler, IDropHandler,
                                   IScrollHandler, IMoveHandler , ISelectHandler,
                                    IDeselectHandler, IUpdateSelectedHandler
{

#region IUpdateSelectedHandler メンバ

/// <summary>
/// Unity raises this every frame while the object is selected, so it logs once per frame.
/// </summary>
public void OnUpdateSelected(BaseEventData eventData)
{
		Debug.Log("OnUpdateSelected : " + eventData);
}

#endregion

#region IDeselectHandler メンバ

public void OnDeselect(BaseEventData eventData)
{
		Debug.Log("OnDeselect : " + eventData);
}

#endregion

#region ISelectHandler メンバ

public void OnSelect(BaseEventData eventData)
{
		Debug.Log("OnSelect : " + eventData);
}

#endregion

#region IMoveHandler メンバ

/// <summary>
/// Move events come from navigation input and carry an axis direction in AxisEventData.
/// </summary>
public void OnMove(AxisEventData eventData)
{
		Debug.Log("OnMove : " + eventData);
}

#endregion

#region IScrollHandler メンバ

public void OnScroll(PointerEventData eventData)
{
		Debug.Log("OnScroll : " + eventData);
}

#endregion

#region IDropHandler メンバ

/// <summary>
/// OnDrop fires on the object under the pointer when a drag ends over it.
/// </summary>
public void OnDrop(PointerEventData eventData)
{
		Debug.Log("OnDrop : " + eventData);
}

#endregion

#region IEndDragHandler メンバ

public void OnBeginDrag(PointerEventData eventData)
{
		Debug.Log("OnBeginDrag : " + eventData);
}

public void OnEndDrag(PointerEventData eventData)
{
		Debug.Log("OnEndDrag : " + eventData);
}

public void OnDrag(PointerEventData eventData)
{
		Debug.Log("OnDrag : " + eventData);
}

#endregion
}

/*
 * Base tappable object. Pointer down plays a sound and raises Press, and a completed click plays
 * another sound and raises TapEnd, both only while isTap is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CutstomButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public delegate void TapAction();
    public bool isTap;
    public TapAction TapEnd = null;
    public TapAction Press = null;

    /// <summary>
    /// Subclasses that override Start must call this, or isTap keeps its default false and every
    /// tap is ignored.
    /// </summary>
    protected virtual void Start()
    {
        isTap = true;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (!isTap)
            return;
        SingleTon<SoundControl>.Instance.PlaySE("btn");
        if (Press != null)
        {
            Press();
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!isTap)
            return;
        SingleTon<SoundControl>.Instance.PlaySE("btn_hover");
        if (TapEnd != null)
        {
            TapEnd();
        }
    }
}

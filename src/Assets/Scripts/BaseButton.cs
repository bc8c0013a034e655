/*
 * Turns pointer events on a UI element into overridable hooks for press, release, long press,
 * hover enter and exit, and click, plus an enable switch. A left press starts a timer that Update
 * checks each frame. If the press lasts longer than Ping seconds, LongPressDo fires once, and the
 * later release no longer reaches PressUpDo.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseButton : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler,IPointerEnterHandler
{
    bool IsStart ;  //是否开始
    float LastTime ;
    public float Ping= 5;   //长按时间
    float clickTime;
    /// <summary>
    /// Each accepted press resets clickTime to this value, and Update counts it down. For example,
    /// a second press 0.1 seconds after the first is dropped.
    /// </summary>
    float interval = 0.2f;

    protected bool able = true;

	void Update ()
    {
        if (IsStart)
        {
            if (Time.time - LastTime > Ping)
            {
                IsStart = false;
                LongPressDo();
            }
        }
        if (clickTime > 0)
        {
            clickTime -= Time.deltaTime;
        }
	}


    public void OnPointerDown(PointerEventData eventData)
    {
        if (clickTime <= 0)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                clickTime = interval;
                LongPress(true);
                PressDownDo();
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // IsStart is already false after a long press has fired, so that release skips LongPress
        // and PressUpDo.
        if (IsStart)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                LongPress(false);
                PressUpDo();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ExitDo();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        EnterDo();
    }

    public void LongPress(bool bStart)
    {
        IsStart = bStart;
        LastTime = Time.time;
    }

    public virtual void LongPressDo()
    {
    }
    public virtual void PressDownDo()
    {
    }
    public virtual void PressUpDo()
    {
    }
    public virtual void ExitDo()
    {
    }
    public virtual void EnterDo()
    {
    }
    /// <summary>
    /// Needs a Button component on the same object. Subclasses call this before restyling.
    /// </summary>
    public virtual void Enable(bool data)
    {
        able = data;
        GetComponent<Button>().enabled = data;
    }

    public virtual void Click()
    { }
}

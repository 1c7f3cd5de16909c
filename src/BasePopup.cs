/*
 * Base for modal popups whose child named Box pulses in scale for duration seconds when shown or
 * closed. Update drives the pulse and deactivates the object once a close finishes. OK and Cancel
 * clear both events on every close, so subscribers fire at most once per showing. A static list
 * tracks every currently enabled popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 보통 팝업? 메뉴에 대한 처리
/// </summary>
public class BasePopup : MonoBehaviour
{
    public delegate void EventHandler();

    public event EventHandler onOK;
    public event EventHandler onCancel;

    protected Transform tm;
    protected Transform box;
    protected float time;
    protected bool show;
    protected bool animate = true;
    protected float duration = 0.15f;

    /// <summary>
    /// Kept in step by OnEnable and OnDisable, so PopupCount is the number of popups active right
    /// now.
    /// </summary>
    static protected List<BasePopup> enabledPopups = new List<BasePopup>();

    static public int PopupCount
    {
        get
        {
            return enabledPopups.Count;
        }
    }

    public bool Visible
    {
        get
        {
            return show;
        }
    }

    protected virtual void Awake()
    {
        tm = transform;
        box = tm.FindChild("Box");
        if (box != null)
            box.localScale = Vector3.one * 0.01f;

        Vector3 pos = tm.localPosition;
        pos.x = 0f;
        tm.localPosition = pos;
    }

    protected virtual void Start()
    {
        gameObject.SetActive(false);
    }

    protected virtual void Update()
    {
        if(animate)
        {
            if(time > 0f)
            {
                // Scale rises and falls as 1 + 0.05·sin(π·time/duration); halfway through, with
                // 0.075 s left of 0.15, it peaks at 1.05.
                box.localScale = Vector3.one * (1f + Mathf.Sin(Mathf.PI * time / duration) * 0.05f);
                time -= Time.deltaTime;
                // Zero marks the idle state, so an exact landing on it is moved to -1 to make sure
                // the finishing branch below still runs.
                if(time == 0f)
                    time = -1f; // 다른 상황에서는 time == 0f;
            }
            else if(time < 0f)
            {
                if(show)
                {
                    box.localScale = Vector3.one;
                    time = 0f;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if(show)
            {
                box.localScale = Vector3.one;
                time = 0f;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 내부전용
    /// </summary>
    virtual protected void Close()
    {
        time = duration;
        show = false;

        onOK = null;
        onCancel = null;
    }

    public virtual void OnBtnOK()
    {
        // The handler is copied first because Close clears onOK before it would be invoked.
        EventHandler handler = onOK;
        Close();

        if (handler != null)
            handler();
    }

    public virtual void OnBtnCancel()
    {
        EventHandler handler = onCancel;
        Close();

        if (handler != null)
            handler();
    }

    protected virtual void OnBtnClose()
    {
        Close();
    }

    public virtual void Show()
    {
        time = duration;
        show = true;
        gameObject.SetActive(true);
        box.localScale = Vector3.one;
    }

    protected virtual void OnEnable()
    {
        enabledPopups.Add(this);
    }

    protected virtual void OnDisable()
    {
        enabledPopups.Remove(this);
    }
}

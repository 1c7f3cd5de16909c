/*
 * Single-instance message popup reached through static Show calls, which fill in the text, pick
 * the button layout and subscribe the given callbacks before opening. The callbacks last for one
 * showing, since the base Close clears them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : BasePopup
{
    static public MessagePopup Instance { get; private set; }

    public Text txtOK;
    public Text txtCancel;
    public Text txtMessage;
    public Text txtTitle;
    public GameObject btnCancel;

    public enum eButtonStyle
    {
        OK,
        OKCancel
    }

    protected override void Awake()
    {
        base.Awake();
        // Static Show calls need this Awake to have run first; a MessagePopup that awakes later
        // replaces the earlier one.
        Instance = this;
    }

    static public void Show(string message)
    {
        Instance.ShowMessage(message, eButtonStyle.OK, null, null);
    }

    public static void Show(string message, EventHandler onOK)
    {
        Instance.ShowMessage(message, eButtonStyle.OK, onOK, null);
    }

    public static void Show(string message, eButtonStyle style, EventHandler onOK, EventHandler onCancel)
    {
        Instance.ShowMessage(message, style, onOK, onCancel);
    }

    void ShowMessage(string message, eButtonStyle style, EventHandler onOK, EventHandler onCancel)
    {
        if(onOK != null)
            this.onOK += onOK;
        if(onCancel != null)
            this.onCancel += onCancel;
        switch(style)
        {
            case eButtonStyle.OK:
                // OK style hides the cancel button; OKCancel shows it again when the popup is
                // reused.
                btnCancel.SetActive(false);
                break;
            case eButtonStyle.OKCancel:
                btnCancel.SetActive(true);
                break;
        }
        txtMessage.text = message;
        Show();
    }

    protected override void OnBtnClose()
    {
        OnBtnCancel(); // 팝업의 close는 취소로 간주한다.
    }
}

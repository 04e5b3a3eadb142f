/*
 * Shows a title and text with an OK button or a set of choice buttons, then reports the answer
 * through callbacks after the close animation. OK sets select to true and close sets it to false;
 * OnCloseAniEnd runs the callbacks after the base handler. ToTextWindowPara carries the texts, the
 * button type as an int, and either an OK-only callback or a bool callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextWindow : WindowBase
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text text;

    [SerializeField] private GameObject btnOK;
    [SerializeField] private List<GameObject> Buttons;

    /// <summary>
    /// OK(true)/回避(false)
    /// </summary>
    protected bool select;
    protected NoParameterDel m_OnOKCloseAniEnd;
    protected BoolParameterDel m_OnBoolCloseAniEnd;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        var para = p as ToTextWindowPara;
        title.text = para.Title;
        text.text = para.Text;
        // Type is compared as a raw int: 0 shows only OK, 1 shows every entry of Buttons, and any
        // other value shows none.
        btnOK.SetActive(para.Type == 0);
        for (var i = 0; i < Buttons.Count; ++i)
        {
            Buttons[i].SetActive(para.Type == 1);
        }
        m_OnOKCloseAniEnd = para.OnOKCloseAniEnd;
        m_OnBoolCloseAniEnd = para.OnBoolCloseAniEnd;
        base.OnOpenBeforeAni(p);

        // Set UI Hierarchy
        if (para.IsFrontOfAll)
        {
            // Front-of-all turns on Canvas.overrideSorting so this canvas uses its own sort order;
            // nothing here turns it off again.
            GetComponent<Canvas>().overrideSorting = true;
        }
    }

    public void OnClick_Close()
    {
        select = false;
        CloseWindow();
    }

    public void OnClick_OK()
    {
        select = true;
        CloseWindow();
    }

    public override void OnCloseAniEnd()
    {
        base.OnCloseAniEnd();

        // An OK callback handles OK only; the bool callback gets false on close, and gets true on
        // OK only when no OK callback is set.
        if (select && m_OnOKCloseAniEnd != null)
        {
            m_OnOKCloseAniEnd();
        }
        else if(m_OnBoolCloseAniEnd != null)
        {
            m_OnBoolCloseAniEnd(select);
        }
    }
}

public class ToTextWindowPara : WindowParameter
{
    public string Title;
    public string Text;
    public int Type;

    public bool IsFrontOfAll;

    public NoParameterDel OnOKCloseAniEnd;
    public BoolParameterDel OnBoolCloseAniEnd;

    public ToTextWindowPara()
    {
        
    }
    /// <summary>
    /// The two-text form defaults to the OK-only layout.
    /// </summary>
    public ToTextWindowPara(string title, string text) : this(title, text, TextWindowType.ButtonOK)
    {
    }
    public ToTextWindowPara(string title, string text, int type, NoParameterDel actionOK = null)
    {
        Text = text;
        Title = title;
        Type = type;
        OnOKCloseAniEnd = actionOK;
        OnBoolCloseAniEnd = null;
    }

    public ToTextWindowPara(string title, string text, TextWindowType type, NoParameterDel actionOK = null)
    {
        Text = text;
        Title = title;
        Type = (int)type;
        OnOKCloseAniEnd = actionOK;
        OnBoolCloseAniEnd = null;
    }
    

    /// <summary>
    /// This overload sets only the bool callback, so it receives both OK (true) and close (false).
    /// The unused last parameter makes a null callback pick the NoParameterDel overload.
    /// </summary>
    public ToTextWindowPara(string title, string text, TextWindowType type, BoolParameterDel action, bool unused = false)
    {
        Text = text;
        Title = title;
        Type = (int)type;
        OnBoolCloseAniEnd = action;
        OnOKCloseAniEnd = null;
    }
}

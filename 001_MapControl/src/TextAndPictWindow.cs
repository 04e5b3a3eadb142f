/*
 * Shows a title, text and one picture, with either an OK button or a yes/no pair picked by the
 * parameter's Type. The picture is loaded from ObjData through ResourcesLoader when that is set,
 * or else taken from a ready sprite. The OK callback runs after the close animation, and only when
 * OK closed the window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextAndPictWindow : WindowBase
{
    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text Contents;
    [SerializeField]
    private Image Icon;

    [SerializeField] 
    private GameObject btnOK;
    [SerializeField] 
    private List<GameObject> Buttons;

    protected NoParameterDel m_OnOkCloseAniEnd;

    //true = yes,false = no
    private bool select = false;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        var para = p as ToTextAndPictWindowPara;
        
        // Only the yes/no pair is toggled here, so Buttons slots 0 and 1 must hold them.
        btnOK.SetActive(para.Type == TextWindowType.ButtonOK);
        Buttons[0].SetActive(para.Type == TextWindowType.ButtonYesAndNo);
        Buttons[1].SetActive(para.Type == TextWindowType.ButtonYesAndNo);
        
        Title.text = para.Title;
        Contents.text = para.Text;
        
        // ObjData wins when both are set; with neither, the icon keeps its current sprite and an
        // error is logged.
        if (para.Obj != null)
        {
            ResourcesLoader.Instance.LoadIconSprite(Icon, para.Obj);
        }
        else if (para.Pict != null)
        {
            Icon.sprite = para.Pict;
        } else Debug.LogError("No Sprite Data!");
        m_OnOkCloseAniEnd = para.OnOKCloseAniEnd;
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

        // Runs after base.OnCloseAniEnd and only for OK; closing through OnClick_Close skips it.
        if (select && m_OnOkCloseAniEnd != null)
        {
            m_OnOkCloseAniEnd();
        }
    }
}

public class ToTextAndPictWindowPara : WindowParameter
{
    public string Title;
    public string Text;
    public TextWindowType Type;
    public NoParameterDel OnOKCloseAniEnd;

    public ObjData Obj;
    public Sprite Pict;

    public ToTextAndPictWindowPara(){}
    /// <summary>
    /// Each constructor sets one picture source and sets the other to null.
    /// </summary>
    public ToTextAndPictWindowPara(string title, string text, ObjData obj, TextWindowType type, NoParameterDel actionOK = null)
    {
        Text = text;
        Title = title;
        Obj = obj;
        Pict = null;
        Type = type;
        OnOKCloseAniEnd = actionOK;
    }

    public ToTextAndPictWindowPara(string title, string text, Sprite pict, TextWindowType type,
        NoParameterDel actionOK = null)
    {
        Text = text;
        Title = title;
        Obj = null;
        Pict = pict;
        Type = type;
        OnOKCloseAniEnd = actionOK;
    }
}

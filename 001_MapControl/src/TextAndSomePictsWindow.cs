/*
 * Shows a title, a comment and a row of item icons built from a list of ObjData, plus an OK button
 * or a yes/no pair picked by Type. SetupObjs clones prefabIcon under content once per object,
 * loads its sprite and writes its count. It then centres a short row, or turns on horizontal
 * scrolling for more than three icons. The stored OK callback runs from OnCloseAniEnd, before the
 * base handler, and only when OK closed the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextAndSomePictsWindow : WindowBase
{
    [SerializeField] private GameObject prefabIcon;
    [SerializeField] private Text txtTitle;
    [SerializeField] private Text txtComent;
    [SerializeField] private GameObject btnOK;
    [SerializeField] private GameObject btnYes;
    [SerializeField] private GameObject btnNo;
    [SerializeField] private Transform content;
    [SerializeField] private ScrollRect scroll;


    private const string NAME_ICON_VALUE = "Value";
    private const string TEXT_VALUE = "×{0}";
    
    /// <summary>
    /// Horizontal offset added to content for one, two or three icons, indexed by count - 1.
    /// </summary>
    private List<float> posContent = new List<float>{150f, 75f, 0f};

    protected NoParameterDel m_OnOKCloseAniEnd;
    
    protected bool isSelectOK;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        var para = p as ToTextAndSomePictsWindowPara;
        txtTitle.text = para.Title;
        txtComent.text = para.Comment;
        
        SetupObjs(para.Objs);
        // The scroll starts at the top and stays Elastic for 0.04 s after opening, then switches
        // to Clamped so the content cannot be dragged past its edges.
        scroll.verticalNormalizedPosition = 1;
        scroll.movementType = ScrollRect.MovementType.Elastic;
        StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(.04f, () =>
        {
            scroll.movementType = ScrollRect.MovementType.Clamped;
        });

        m_OnOKCloseAniEnd = para.OnOKCloseAniEnd;
        
        btnOK.SetActive(para.Type == TextWindowType.ButtonOK);
        btnYes.SetActive(para.Type == TextWindowType.ButtonYesAndNo);
        btnNo.SetActive(para.Type == TextWindowType.ButtonYesAndNo);
        base.OnOpenBeforeAni(p);
    }

    private void SetupObjs(List<ObjData> objs)
    {
        for (int i = 0; i < objs.Count; i++)
        {
            var obj = Instantiate(prefabIcon);
            obj.transform.SetParent(content);
            // Scale and z are reset after reparenting so the clone sits flat in the content at
            // unit size.
            obj.transform.localScale = Vector3.one;
            
            ResourcesLoader.Instance.LoadIconSprite(obj.GetComponent<Image>(),
                objs[i]);

            obj.SetActive(true);
            var pos = obj.transform.localPosition;
            pos.z = 0;
            obj.transform.localPosition = pos;

            var txt = obj.transform.Find(NAME_ICON_VALUE).GetComponent<Text>();
            // A missing Text stops the loop, so later objects get no icon and the layout step
            // below is skipped.
            if (txt == null)
            {
                Debug.LogError("Miss Getting Value Gameobjct!");
                return;
            }

            // Counts other than 1 show as ×n, e.g. 5 gives ×5; a count of 1 hides the label.
            if (objs[i].obj_value != 1)
            {
                txt.text = string.Format(TEXT_VALUE, objs[i].obj_value);
            }
            else
            {
                txt.gameObject.SetActive(false);
            }
        }

        // Three or fewer icons fit without scrolling and are shifted right: one icon by 150, two
        // by 75, three by 0.
        if (objs.Count <= 3)
        {
            scroll.horizontal = false;
            var pos = content.localPosition;
            pos.x += posContent[objs.Count - 1];
            content.localPosition = pos;
        }
        else
        {
            scroll.horizontal = true;
        }
        
    }
    
    public void OnClick_Close()
    {
        isSelectOK = false;
        CloseWindow();
    }

    public void OnClick_OK()
    {
        isSelectOK = true;
        CloseWindow();
    }
    
    public override void OnCloseAniEnd()
    {
        if (isSelectOK && m_OnOKCloseAniEnd != null)
        {
            m_OnOKCloseAniEnd();
        }
        
        base.OnCloseAniEnd();
    }
}

public class ToTextAndSomePictsWindowPara : WindowParameter
{
    public TextWindowType Type;
    public string Title;
    public string Comment;
    public List<ObjData> Objs;

    public NoParameterDel OnOKCloseAniEnd;

    public ToTextAndSomePictsWindowPara(string title, string comment, List<ObjData> objs, TextWindowType type, NoParameterDel onOKCloseAniEnd = null)
    {
        Type = type;
        Title = title;
        Comment = comment;
        Objs = objs;
        OnOKCloseAniEnd = onOKCloseAniEnd;
    }

    public ToTextAndSomePictsWindowPara()
    {
        
    }
}

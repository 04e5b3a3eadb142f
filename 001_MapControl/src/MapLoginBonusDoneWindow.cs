/*
 * Shows the reward just won from the login bonus, with the cat picture and item icon passed in
 * ToLoginBonusDoneWindowPara; the Go button closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLoginBonusDoneWindow : WindowBase
{
    [SerializeField] private Image iconCat;
    [SerializeField] private Image iconBonus;
    [SerializeField] private Text txtBonusValue;
    [SerializeField] private Text txtComment;

    private const string TEXT_VALUE = "×{0}";
    private const string TEXT_COMMENT = "{0}GET!";

    private ToLoginBonusDoneWindowPara para;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        // The count text is hidden by default and shown only for coin rewards.
        txtBonusValue.gameObject.SetActive(false);
        SetupUI(p as ToLoginBonusDoneWindowPara);
        base.OnOpenBeforeAni(p);
    }

    private void SetupUI(ToLoginBonusDoneWindowPara para)
    {
        ResourcesLoader.Instance.LoadIconSprite(iconBonus, para.Obj);
        iconCat.sprite = para.Pict;

        if (para.Obj.obj_kind == (int)ObjKind.KIND_CREDIT)
        {
            txtBonusValue.gameObject.SetActive(true);
            txtBonusValue.text = string.Format(TEXT_VALUE, para.Obj.obj_value);
            // Coins read as the amount plus コイン, so obj_value 500 gives ×500 and 500コインGET!; other
            // kinds use the name from ObjNameFromObjData.
            txtComment.text = string.Format(TEXT_COMMENT, para.Obj.obj_value + "コイン");
        }
        else
        {
            txtComment.text = string.Format(TEXT_COMMENT, ObjData.ObjNameFromObjData(para.Obj));
        }
    }

    public void OnClick_Go()
    {
        CloseWindow();
    }
}


public class ToLoginBonusDoneWindowPara : WindowParameter
{
    public Sprite Pict;
    public ObjData Obj;

    public ToLoginBonusDoneWindowPara(ObjData obj, Sprite pict)
    {
        Obj = obj;
        Pict = pict;
    }
}

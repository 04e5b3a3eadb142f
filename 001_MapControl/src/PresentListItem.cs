using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One present row (EndlessList): icon, name and amount of the present, its title, and a mark once
/// it has been received.
/// </summary>
public class PresentListItem : EndlessListItem
{
    [SerializeField] private Image icon;
    [SerializeField] private Text objName;
    [SerializeField] private Text objValue;
    [SerializeField] private Text title;
    [SerializeField] private GameObject objReceived;

    private const string TEXT_VALUE = "×{0}";

    public PresentListItemData PresentData {
        get { return (PresentListItemData)this.Data; }
    }

    public override void SetData(EndlessListItemData data, int dataIndex)
    {
        base.SetData(data, dataIndex);
        ResourcesLoader.Instance.LoadIconSprite(icon, PresentData.Obj);
        objName.text = PresentData.ObjName;
        objValue.text = string.Format(TEXT_VALUE, PresentData.Obj.obj_value);
        title.text = PresentData.presentListData.title;
        objReceived.SetActive(PresentData.IsReceived);
    }
}

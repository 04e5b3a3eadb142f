using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One received reward of "receive all": icon, name and amount.
/// </summary>
public class AcceptAllListItem : MonoBehaviour
{
    [SerializeField] protected Image m_Icon;
    [SerializeField] protected Text m_Name;
    [SerializeField] protected Text m_Value;

    private const string TEXT_VALUE = "×{0}";

    public void Setup(ObjData obj)
    {
        ResourcesLoader.Instance.LoadIconSprite(m_Icon, obj);
        m_Name.text = ObjData.ObjNameFromObjData(obj);
        m_Value.text = string.Format(TEXT_VALUE, obj.obj_value);
    }
}

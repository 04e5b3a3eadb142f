using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards received by "receive all", one row each; each Setup replaces the rows.
/// </summary>
public class AcceptAllList : MonoBehaviour
{
    /// <summary>
    /// Row template; it stays hidden and the rows are its copies under the same parent.
    /// </summary>
    [SerializeField] protected AcceptAllListItem m_ItemPrefab;

    protected List<AcceptAllListItem> m_Items = new List<AcceptAllListItem>();

    public void Setup(List<ObjData> objs)
    {
        m_ItemPrefab.gameObject.SetActive(false);
        foreach (AcceptAllListItem old in m_Items)
            Destroy(old.gameObject);
        m_Items.Clear();

        foreach (ObjData obj in objs)
        {
            AcceptAllListItem item = Instantiate(m_ItemPrefab, m_ItemPrefab.transform.parent);
            item.gameObject.SetActive(true);
            item.Setup(obj);
            m_Items.Add(item);
        }
    }
}

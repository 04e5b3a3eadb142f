using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of the player's cats; each Setup replaces the rows.
/// </summary>
public class CatInfoList : MonoBehaviour
{
    /// <summary>
    /// Row template; it stays hidden and the rows are its copies under the same parent.
    /// </summary>
    [SerializeField] protected CatListItem m_ItemPrefab;

    protected List<CatListItem> m_Items = new List<CatListItem>();

    public void Setup(List<CharacterList> owned)
    {
        m_ItemPrefab.gameObject.SetActive(false);
        foreach (CatListItem old in m_Items)
            Destroy(old.gameObject);
        m_Items.Clear();

        foreach (CharacterList chara in owned)
        {
            CatListItem item = Instantiate(m_ItemPrefab, m_ItemPrefab.transform.parent);
            item.gameObject.SetActive(true);
            item.Setup(chara.master_id, chara.name, true);
            m_Items.Add(item);
        }
    }
}

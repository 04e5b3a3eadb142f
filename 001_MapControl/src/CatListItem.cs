using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cat row of the cat list and the cat guide: icon and name, grey for a cat the player does not
/// own. A tap opens the cat's detail window.
/// </summary>
public class CatListItem : MonoBehaviour
{
	[SerializeField] protected Image m_Icon;
	[SerializeField] protected Text m_Name;

	protected int m_CatID;
	protected bool m_IsOwner;

	public void Setup( int catID, string catName, bool isOwner )
	{
		m_CatID = catID;
		m_IsOwner = isOwner;

		ResourcesLoader.Instance.LoadCharaIconSprite( m_Icon, catID );
		m_Icon.color = isOwner ? Color.white : Color.gray;
		m_Name.text = catName;
	}

	public void OnClick_Item()
	{
		MapUIManager.Instance.Open<MapCatDetailWindow>( new ToCatDetailWindowPara( m_CatID, m_IsOwner ) );
	}
}

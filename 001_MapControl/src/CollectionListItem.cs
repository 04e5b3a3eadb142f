using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One collection row: the icon, grey while not owned, and a mark on the badge that is set.
/// </summary>
public class CollectionListItem : MonoBehaviour
{
	[SerializeField] protected Image m_Icon;
	[SerializeField] protected GameObject m_SetMark;

	protected ParameterDel<CollectionListItem> m_OnClick;

	public CollectionListItemData Data { get; private set; }

	public void Setup( CollectionListItemData data, ParameterDel<CollectionListItem> onClick )
	{
		Data = data;
		m_OnClick = onClick;
		ResourcesLoader.Instance.LoadCollectionIconSprite( m_Icon, data.ID );
		SetupUI();
	}

	public void SetupUI()
	{
		m_Icon.color = Data.isOwner ? Color.white : Color.gray;
		m_SetMark.SetActive( Data.isSet );
	}

	public void OnClick_Item()
	{
		if( m_OnClick != null )
			m_OnClick( this );
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the cat shop: icon, name and price of a buyable cat, with a sold-out mark once the
/// player owns it.
/// </summary>
public class CatGoodsItem : MonoBehaviour
{
	public class GoodsItemData
	{
		public MasterCharacter GoodsData;
		public bool IsSoldOut;
	}

	[SerializeField] protected Image m_Icon;
	[SerializeField] protected Text m_Name;
	[SerializeField] protected Text m_Price;
	[SerializeField] protected GameObject m_SoldOut;

	protected ParameterDel<CatGoodsItem> m_OnClick;

	public GoodsItemData Data { get; private set; }

	public void Setup( GoodsItemData data, ParameterDel<CatGoodsItem> onClick )
	{
		Data = data;
		m_OnClick = onClick;

		ResourcesLoader.Instance.LoadCharaIconSprite( m_Icon, data.GoodsData.id );
		m_Name.text = data.GoodsData.name;
		m_Price.text = data.GoodsData.coin.ToString();
		m_SoldOut.SetActive( data.IsSoldOut );
	}

	public void OnClick_Item()
	{
		if( m_OnClick != null )
			m_OnClick( this );
	}
}

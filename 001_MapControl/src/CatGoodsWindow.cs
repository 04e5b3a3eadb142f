/*
 * Lists the cat goods for sale and opens a purchase confirmation for any item that is not sold
 * out. After a purchase it closes itself. If the cat has a story, closing the cat info window and
 * playing the story wait until this window's close animation has ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatGoodsWindow : WindowBase
{
	[SerializeField] protected CatGoodsList m_GoodsList;
	
	private NoParameterDel newOnCloseAniEnd = null;
	
	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		base.OnOpenBeforeAni( p );
		
		m_GoodsList.Init( OnClickItem );
		m_GoodsList.Setup();
		
		if( SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial( 7 ) )
			MapUIManager.Instance.OpenTutorial( KindTutorial.CatGoods );
	}
	
	public void OnClick_Close()
	{
		// Drops any pending story action so a manual close does nothing extra.
		newOnCloseAniEnd = null;
		CloseWindow();
	}
	
	//show buy confirm dialog
	private void OnClickItem( CatGoodsItem item)
	{
		//ignore sold out items
		if( item.Data.IsSoldOut )
			return;
		
		ToCatGoodsConfirmWindowPara para = new ToCatGoodsConfirmWindowPara( item.Data.GoodsData );
		para.OnCloseAfterBuy = (isStory,playStory) =>{
			if( isStory )
			{
				// Deferred so the story starts only after this shop window has finished closing.
				newOnCloseAniEnd = () =>{
					MapUIManager.Instance.Close<MapCatInfoWindow>();
					playStory();
				};
			}
			CloseWindow();
		};
		MapUIManager.Instance.Open<CatGoodsConfirmWindow>( para );
	}
	
	public override void OnCloseAniEnd()
	{
		base.OnCloseAniEnd();
		if( newOnCloseAniEnd != null )
			newOnCloseAniEnd();
	}
}

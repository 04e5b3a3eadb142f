/*
 * Shows a cat's price with its idle animation and lets the user buy it with coins. On Buy, the
 * coin balance is compared with the price. If the balance is enough and server data is in use, a
 * payment request is sent. On success the window records the achievement, fetches a story callback
 * from MapManager, shows a success dialog that closes this window, and locks the button. If coins
 * are short, a yes/no dialog offers the credit purchase window. When the close animation ends,
 * Live2D resources are released and, after a purchase, the caller's OnCloseAfterBuy gets whether a
 * story callback exists, plus that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CatGoodsConfirmWindow : WindowBase
{
	[SerializeField] private Text txtPrice;
	[SerializeField] private Text txtButton;
	
	private bool isBuy;
	
	protected MasterCharacter m_CharaData;
	protected ParametersDel<bool, NoParameterDel> m_OnCloseAfterBuy;
	protected NoParameterDel m_OnCloseAfterBuyPhase2;
	
	private const string TEXT_BEFOR_BUY				= "購入する";//"Buy"
	private const string TEXT_AFTER_BUY				= "購入済み";//"Owned"
	
	//for dialog
	private const string TITLE_IN_COMMON			= "購入確認";//"Purchase Confirmation"
	private const string TEXT_IN_COMMON_FAIL		= "コインが不足しています\nコインを購入しますか";//"Not enough coins\nWould you like to buy coins?"
	private const string TEXT_IN_COMMON_SUCCESS		= "新しい猫がやってきたよ";//"A new cat has arrived"
	
	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		base.OnOpenBeforeAni( p );
		
		// Reset on every opening, because this flag blocks repeat purchases and decides whether
		// OnCloseAniEnd calls back the caller.
		isBuy = false;
		ToCatGoodsConfirmWindowPara para = p as ToCatGoodsConfirmWindowPara;
		m_CharaData = para.CharaData;
		m_OnCloseAfterBuy = para.OnCloseAfterBuy;
		
		// A character with no Live2D data falls back to the idle animation of character "1".
		if( Live2DCharaManager.Instance.IsCharaData( m_CharaData.id.ToString() ) )
			Live2DCharaManager.Instance.PlayAni( Live2DCharaManager.Ani_Cat_Idle, m_CharaData.id.ToString(), 0.1f );
		else
			Live2DCharaManager.Instance.PlayAni( Live2DCharaManager.Ani_Cat_Idle, "1", 0.1f );
		
		txtPrice.text = m_CharaData.coin.ToString();
		txtButton.text = TEXT_BEFOR_BUY;
	}
	
	public void OnClick_Close()
	{
		CloseWindow();
	}
	
	public void OnClick_Buy()
	{
		if( isBuy )
			return;
		
		// The balance is read at click time and an equal balance counts as enough, so 100 coins
		// for a price of 100 takes the payment path.
		DoBuyChara( DataManager.Instance.GetData<UserInfo>().coin >= m_CharaData.coin );
		
	}
	
	private void DoBuyChara( bool isSuccess )
	{
		//if user has enough coins
		if( isSuccess )
		{
			// With local data in use, a successful coin check does nothing at all.
			if( !DataManager.Instance.IsUseLocalData )
			{
				Connections c = new Connections();
				c.RequestPaymentCharacter( m_CharaData.id,
					( bool result, bool isError ) =>
					{
						// Needs both no error and a true result; otherwise isBuy stays false and
						// the Buy button can be pressed again.
						if( !isError && result )
						{
							Achivement.PurchaseCat( m_CharaData.id );
							
							//show little dialog for success
							ToTextWindowPara para = new ToTextWindowPara( TITLE_IN_COMMON, TEXT_IN_COMMON_SUCCESS, TextWindowType.ButtonOK );
							para.OnCloseAniEnd = () =>{
								CloseWindow();
							};
							// Kept until OnCloseAniEnd; a null result is passed on to the caller
							// as "no story".
							m_OnCloseAfterBuyPhase2 = GameObject.Find("Map Camera").GetComponent<MapManager>().SetPlayCharaStory( m_CharaData.id );
							//set on close after dialog
							MapUIManager.Instance.Open<TextWindow>( para );
							
							isBuy = true;
							txtButton.text = TEXT_AFTER_BUY;
							// The label's parent object must carry the Button being disabled.
							txtButton.transform.parent.GetComponent<Button>().interactable = false;
						}
						
					});
			}
		}
		else
		{
			ToTextWindowPara para = new ToTextWindowPara( TITLE_IN_COMMON, TEXT_IN_COMMON_FAIL, TextWindowType.TwoButtonYesNo, () =>{
				// Runs only when the user accepts the offer to buy coins.
				MapUIManager.Instance.OpenPurchaseWindow( ObjKind.KIND_CREDIT );
				} );
			MapUIManager.Instance.Open<TextWindow>( para );
		}
	}
	
	public override void OnCloseAniEnd()
	{
		SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.ClearResources( AssetLoader.Type.Live2DResources );
		base.OnCloseAniEnd();
		
		//after success payment
		if( isBuy )
			m_OnCloseAfterBuy( ( m_OnCloseAfterBuyPhase2 != null ), m_OnCloseAfterBuyPhase2 );
	}
}

/// <summary>
/// Carries the cat to sell; OnCloseAfterBuy is assigned after construction.
/// </summary>
public class ToCatGoodsConfirmWindowPara : WindowParameter
{
	public MasterCharacter CharaData;
	public ParametersDel<bool, NoParameterDel> OnCloseAfterBuy;
	
	public ToCatGoodsConfirmWindowPara( MasterCharacter data )
	{
		CharaData = data;
	}
}

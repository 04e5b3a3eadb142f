/*
 * One window serves both asking friends for hearts and sending them, set by TypeActionForHeart. It
 * lists the cached friends who can still be asked or sent to, each with a checkbox, plus a toggle
 * that checks all rows. The action button sends the checked friend ids. One callback reports the
 * result in a dialog, and a second supplies a fresh friend list that replaces the cache and
 * rebuilds the list. When nobody is listed, a message is shown and the button reads Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendHeartRelatedWindow : WindowBase
{
	[SerializeField] protected Text m_TextTitle;
	[SerializeField] private Text txtButton;
	[SerializeField] private Toggle toggleAllCheck;
	[SerializeField] private Text txtNoFriend;
	[SerializeField] private EndlessList endlessList;
	
	private const string TITLE_ASK = "ハートをお願いする";//"Ask for Heart"
	private const string TITLE_SEND = "ハートを送る";//"Send Heart"
	
	private const string TEXT_BUTTON_ASK			= "お願いする";//"Ask"
	private const string TEXT_BUTTON_SEND			= "送る";//"Send"
	private const string TEXT_BUTTON_CLOSE			= "閉じる";//"Close"
	
	private const string TEXT_NO_FRIEND_ON_ASK		= "今日はこれ以上お願いすることができません。明日またお願いしてみましょう";//"You can't ask any more today. Try again tomorrow"
	private const string TEXT_NO_FRIEND_ON_SEND		= "今日のプレゼントはこれでおしまい！明日もみんなとがんばろう";//"That's all the presents for today! Let's keep going together tomorrow"
	private const string TEXT_NO_FRIEND				= "フレンドがいません！\nSNSのお友達を招待すれば\n協力しながらあそべるよ";//"No friends!\nInvite your SNS friends\nto play together"
	
	private const string TITLE_DONE_ASK				= "ハートをお願いする";//"Ask for Heart"
	private const string TEXT_DONE_ASK				= "フレンド{0}人にハートをお願いしました";//"Asked {0}Friends for Heart"
	private const string TITLE_DONE_SEND			= "ハートを送る";//"Send Heart"
	private const string TEXT_DONE_SEND				= "フレンド{0}人にハートを送りました";//"Sent {0}Friends"
	
	protected TypeActionForHeart m_State;

	protected List<FriendListItem> m_ItemList;

	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		isWaitingData = true;
		// The click handler is registered before the base call and before any rows are added.
		endlessList.Init( ClickItem );
		
		base.OnOpenBeforeAni( p );
		
		ToHeartRelatedWindowPara para = p as ToHeartRelatedWindowPara;
		m_State = para.Type;
		SetupUI();
	}
	
	
	private void SetupUI()
	{
		// Shown and cleared on every setup; SetupList hides it again if no row is eligible.
		toggleAllCheck.gameObject.SetActive( true );
		toggleAllCheck.isOn = false;
		//lanuage & check text setup
		switch( m_State )
		{
			case TypeActionForHeart.ASK:
			m_TextTitle.text = TITLE_ASK;
			// The default empty message for this mode, meaning nobody is left today; SetupList
			// replaces it only when there are no friends at all.
			txtNoFriend.text = TEXT_NO_FRIEND_ON_ASK;
			txtButton.text = TEXT_BUTTON_ASK;
			break;
			case TypeActionForHeart.SEND:
			m_TextTitle.text = TITLE_SEND;
			txtNoFriend.text = TEXT_NO_FRIEND_ON_SEND;
			txtButton.text = TEXT_BUTTON_SEND;
			break;
		}
		
		SetupList();
	}
		
	private void SetupList()
	{
		List<FriendListData> friendList = DataManager.Instance.GetDataList<FriendListData>();
		
		// Cleared on every rebuild so a refresh after an action does not add rows twice.
		endlessList.ClearAllItem();
		txtNoFriend.gameObject.SetActive( false );
		//none friend
		if( friendList == null || friendList.Count <= 0 )
		{
			// No friends at all gets the invite text, unlike friends who are all ineligible, where
			// the mode's own message stays.
			txtNoFriend.text = TEXT_NO_FRIEND;
			txtNoFriend.gameObject.SetActive( true );
			txtButton.text = TEXT_BUTTON_CLOSE;
			toggleAllCheck.gameObject.SetActive( false );
		}
		else
		{
			for( int i = 0; i < friendList.Count; i++)
			{
				switch( m_State )
				{
					case TypeActionForHeart.ASK:
						if( friendList[i].can_request )
							AddListItem( friendList[i] );
						break;
					case TypeActionForHeart.SEND:
						if( friendList[i].can_present )
							AddListItem( friendList[i] );
						break;
					default:
						break;
				}
			}
			//show text when don't have items
			if( endlessList.Datas.Count <= 0 )
			{
				// Friends exist but none can be asked or sent to in this mode.
				txtNoFriend.gameObject.SetActive( true );
				txtButton.text = TEXT_BUTTON_CLOSE;
				toggleAllCheck.gameObject.SetActive( false );
			}
				
		}
		
		// Reached both on opening and after each refresh from the server.
		OnReceiveDataFromServer();
	}
	
	private void AddListItem(FriendListData data )
	{
		FriendListItemData item = new FriendListItemData( data );
		endlessList.AddData( item );
	}
	
	private void ClickItem( EndlessListItem item )
	{
		(item as FriendListItem).ChengeCheckBox();
	}
	
	//general click event
	public void OnClick_Close()
	{
		CloseWindow();
	}	
	
	//button ask or send
	public void OnClick_Action()
	{
		//close window if list is empty
		if( endlessList.Datas.Count <= 0 )
		{
			// An empty list means the button reads Close, so the action just closes.
			CloseWindow();
			return;
		}
		
		List<int> ids = new List<int>();
		// Check state is read from the item data, which OnClick_ToggleAllCheck keeps in step, not
		// from the row objects.
		List<EndlessListItemData> allItems = endlessList.Datas;
		if( allItems == null || allItems.Count <= 0  )
			return;
		
		for(int i = 0; i < allItems.Count; i++ )
		{
			FriendListItemData friendItemData = allItems[i] as FriendListItemData;
			
			if( friendItemData.isCheck )
				ids.Add( friendItemData.ID );
		}
		
		switch( m_State )
		{
			case TypeActionForHeart.ASK:
				OnActionAsk( ids );
				break;
			case TypeActionForHeart.SEND:
				OnActionSend( ids );
				break;
			default:
			break;
		}
	}
	
	private void OnActionAsk( List<int> ids )
	{
		Debug.Log("Ask Heart!");
		//call api network
		if( !DataManager.Instance.IsUseLocalData && ids != null && ids.Count > 0 ) 
		{
			Connections c = new Connections();
			// The first callback reports the request, the second brings the updated friend list.
			c.RequestRequestHeart(ids,
				( List<int> resultH, bool isErrorH ) =>
				{
					if(!isErrorH)
					{
						//dialog
						ToTextWindowPara txtPara = new ToTextWindowPara( TITLE_DONE_ASK, string.Format(TEXT_DONE_ASK, resultH.Count ), TextWindowType.ButtonOK );
						MapUIManager.Instance.Open<TextWindow>( txtPara );
					}
				},
				( List<FriendListData> resultF, bool isErrorF ) =>
				{
					if(!isErrorF)
					{
						// Replacing the cache and rebuilding drops friends who can no longer be
						// asked today.
						DataManager.Instance.UpdateDataList<FriendListData>( ApiDefine.friend_list, resultF );
						toggleAllCheck.isOn = false;
						SetupList();
					}
				});
		}
	}
	
	private void OnActionSend( List<int> ids )
	{
			Debug.Log("Send Heart!");
			//call api network
			if( !DataManager.Instance.IsUseLocalData && ids != null && ids.Count > 0 ) 
			{
				Connections c = new Connections();
				// Same two callbacks as the ask request: a result dialog, then a friend list
				// refresh.
				c.RequestPresentHeart(ids,
					( List<int> resultH, bool isErrorH ) =>
					{
						if(!isErrorH)
						{
							//dialog
							ToTextWindowPara txtPara = new ToTextWindowPara( TITLE_DONE_SEND, string.Format(TEXT_DONE_SEND, resultH.Count ), TextWindowType.ButtonOK );
							MapUIManager.Instance.Open<TextWindow>( txtPara );

						}
					},
					( List<FriendListData> resultF, bool isErrorF ) =>
					{
						if(!isErrorF)
						{
							// Rebuilding drops friends who can no longer receive a present today.
							DataManager.Instance.UpdateDataList<FriendListData>( ApiDefine.friend_list, resultF );
							toggleAllCheck.isOn = false;
							SetupList();
						}
					});
			}
	}
	
	/// <summary>
	/// Applies the toggle state to every row and every data entry.
	/// </summary>
	public void OnClick_ToggleAllCheck()
	{
		List<EndlessListItem> items = endlessList.Items;
		if( items == null || items.Count <= 0 )
			return;
		
		for( int i = 0; i < items.Count; i ++ )
		{
			FriendListItem fItem = items[i] as FriendListItem;
			//skip if same value
			if( fItem.IsCheck == toggleAllCheck.isOn )
				continue;
			
			fItem.ChengeCheckBox();
		}
		
		//sync to DataSource
		List<EndlessListItemData> allDatas = endlessList.Datas;
		for( int i = 0; i < allDatas.Count; i ++ )
		{
			
			FriendListItemData fItemData = allDatas[i] as FriendListItemData;
			// Setting each data entry directly makes the ids gathered in OnClick_Action match the
			// toggle.
			fItemData.isCheck =toggleAllCheck.isOn;
		}
	}
}

/// <summary>
/// Selects whether the window asks for hearts or sends them.
/// </summary>
public class ToHeartRelatedWindowPara : WindowParameter
{
	public TypeActionForHeart Type;
	
	public ToHeartRelatedWindowPara( TypeActionForHeart type )
	{
		Type = type;
	}
}

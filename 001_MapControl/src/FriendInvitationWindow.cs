/*
 * Offers friend invitations through Facebook and Twitter. On opening, SNSConnect checks the live
 * connection state. Each button is enabled only when the status the caller passed in matches the
 * live status. Twitter opens a web view with an invitation page built from the user's crypted id.
 * Facebook runs the SNS invite and shows a confirmation dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendInvitationWindow : WindowBase
{
	[SerializeField] private List<Button> btnSNS;//0 facebook 1 twitter
	protected ToInvitationWindowPara m_Para;
	
	private const string TITLE_INVITATION = "友達を招待する";//"invite a friend"
	
	private const string TEXT_INVITATION = "招待を送りました";//"invitation send"
	//SNS connect
	private SNSConnect connect;
	
	//init
	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		base.OnOpenBeforeAni( p );
		isWaitingData = true;
		m_Para = p as ToInvitationWindowPara;
		
		//cheack sns connect
		connect = new SNSConnect();
		// SetupUI runs once SNSConnect has its state; until then the window waits for data.
		connect.Init( SetupUI );
	}
	
	private void SetupUI()
	{
		//set button by connect or not connect
		for( int i = 0; i < btnSNS.Count; i++ )
		{
			switch( i )
			{
				case 0:
					// On a mismatch the error is logged and the button keeps its previous
					// interactable state.
					if( m_Para.IsConnectSNS[i] != connect.IsFacebookConnect )
						Debug.LogError( "No Equal SNS Connect Status!" );
					else
						btnSNS[i].interactable = m_Para.IsConnectSNS[i];
				break;
				case 1:
					if( m_Para.IsConnectSNS[i] != connect.IsTwitterConnect )
						Debug.LogError( "No Equal SNS Connect Status!" );
					else
						btnSNS[i].interactable = m_Para.IsConnectSNS[i];
				break;
				default:
					Debug.LogError( "No SNS Type!" );
					break;
			}
		}
		
		OnReceiveDataFromServer();
	}
	
	public void OnClick_Close()
	{
		CloseWindow();
	}
	
	public void OnClick_Twitter()
	{
		//cancel if don't connect this SNS
		if( !connect.IsTwitterConnect )
		{
			Debug.Log( "No Connect Twitter!" );
			return;
		}

		//else open twitter invite
		UserInfo userInfo = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>();
		ToWebViewWindowPara para = new ToWebViewWindowPara( TITLE_INVITATION , GlobalSettings.GetWebPageURL( WebViewKind.InvaitationTwitter, userInfo.crypted_user_id ) );
		MapUIManager.Instance.Open<WebViewWindow>( para );
	}
	
	//open feisbook invite
	public void OnClick_Facebook()
	{
		//cancel if don't connect this SNS
		if( !connect.IsFacebookConnect )
		{
			Debug.Log( "No Connect Facebook!" );
			return;
		}
		
		// The confirmation dialog opens only from the invite callback.
		connect.FacebookInviteFriend( () => {
			ToTextWindowPara para = new ToTextWindowPara( TITLE_INVITATION, TEXT_INVITATION, TextWindowType.ButtonOK );
			MapUIManager.Instance.Open<TextWindow>( para );
		});
	}
}

public class ToInvitationWindowPara : WindowParameter
{
	/// <summary>
	/// The default two-false list is replaced by whatever list the constructor receives.
	/// </summary>
	public List<bool> IsConnectSNS = new List<bool>{ false, false };

	public ToInvitationWindowPara( List<bool> isConnectSNS  )
	{
		IsConnectSNS = isConnectSNS;
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail window of a big event (MapUIManager.OpenEventWindow opens it for EventType.BigEvent with
/// the cached EventInfoData): name, rule, time left, the next reward and progress toward it, and
/// Play for the event's next stage. A locked past event first offers to join it for its cost.
/// </summary>
public class BigEventWindow : WindowBase
{
	[SerializeField] private Text txtTitle;
	[SerializeField] protected Image m_EventBannar;
	[SerializeField] protected Text m_TextRule;
	[SerializeField] protected Text m_TextLimit;
	[SerializeField] protected Image m_IconReward;
	[SerializeField] protected Text m_ValueReward;
	[SerializeField] protected Text m_TextClearState;
	[SerializeField] protected Slider m_SliderClearState;
	[SerializeField] private Text txtButtonPlay;

	protected EventInfoData m_Data;
	protected ToBigEventWindowPara m_Para;
	protected NoParameterDel CallbackEndAni;

	private const string TEXT_LIMIT = "あと{0:D2}日{1:D2}時間";
	private const string TEXT_PAST = "終了したイベント";
	private const string TEXT_CLEAR_STATE = "{0:#,0}/{1:#,0}";
	private const string TEXT_BTN_PLAY = "挑戦する";
	private const string TEXT_BTN_UNLOCK = "{0}コインで参加する";

	private const string TITLE_ALL_CLEAR = "おめでとう";
	private const string TEXT_ALL_CLEAR = "公開中の全ステージを\nクリアしました";
	private const string TITLE_COIN_SHORT = "コインが足りない！";
	private const string TEXT_COIN_SHORT = "コインが不足しています\nコインを購入しますか";
	private const string TITLE_UNLOCK = "イベント参加";
	private const string TEXT_UNLOCK = "イベントに参加できるようになりました";

	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		m_Para = p as ToBigEventWindowPara;
		m_Data = DataManager.Instance.GetData<EventInfoData>();

		m_EventBannar.sprite = m_Para.Banner;
		txtTitle.text = m_Data.name;
		m_TextRule.text = m_Data.rule;
		if( m_Para.State == EventState.NowEvent )
		{
			TimeSpan span = DateTime.ParseExact( m_Data.to_date, MapTimeManager.TIME_FORMAT, null ) - DataManager.Instance.GetData<ServerTime>().CulculatedNow;
			m_TextLimit.text = string.Format( TEXT_LIMIT, span.Days, span.Hours );
		}
		else
		{
			m_TextLimit.text = TEXT_PAST;
		}
		SetupReward();
		SetupButton();

		base.OnOpenBeforeAni( p );
	}

	/// <summary>
	/// Shows the sheet flagged as the next reward, or the last sheet when all are reached.
	/// </summary>
	private void SetupReward()
	{
		if( m_Data.reward == null || m_Data.reward.Count == 0 )
			return;

		Reward reward = m_Data.reward.Find( r => r.is_next_reward );
		if( reward == null )
			reward = m_Data.reward[m_Data.reward.Count - 1];

		NextRewardObj item = reward.next_reward_obj[0];
		ResourcesLoader.Instance.LoadIconSprite( m_IconReward, (ObjKind)item.obj_kind, item.obj_id );
		m_ValueReward.text = item.obj_value.ToString();

		int point = Mathf.Min( m_Data.current_reward_point, reward.next_reward_point );
		m_TextClearState.text = string.Format( TEXT_CLEAR_STATE, point, reward.next_reward_point );
		m_SliderClearState.maxValue = reward.next_reward_point;
		m_SliderClearState.value = point;
	}

	private void SetupButton()
	{
		txtButtonPlay.text = m_Para.NeedUnlock ? string.Format( TEXT_BTN_UNLOCK, m_Data.cost ) : TEXT_BTN_PLAY;
	}

	public void OnClick_Close()
	{
		CloseWindow();
	}

	public void OnClick_Play()
	{
		if( m_Para.NeedUnlock )
		{
			Unlock();
			return;
		}

		if( m_Data.next_stage == null )
		{
			MapUIManager.Instance.Open<TextWindow>( new ToTextWindowPara( TITLE_ALL_CLEAR, TEXT_ALL_CLEAR, TextWindowType.ButtonOK ) );
			return;
		}

		CallbackEndAni = () =>
		{
			MapUIManager.Instance.Open<MapStageWindiow>( new ToStageWindowPara( m_Data.next_stage, ToStageWindowPara.From.Map ) );
		};
		CloseWindow();
	}

	/// <summary>
	/// Joins the past event for its cost (event_payment_past); short of coins, offers the coin shop.
	/// </summary>
	private void Unlock()
	{
		if( m_Data.cost > DataManager.Instance.GetData<UserInfo>().coin )
		{
			MapUIManager.Instance.Open<TextWindow>( new ToTextWindowPara( TITLE_COIN_SHORT, TEXT_COIN_SHORT, TextWindowType.ButtonYesAndNo, () =>
			{
				MapUIManager.Instance.OpenPurchaseWindow( ObjKind.KIND_CREDIT );
			} ) );
			return;
		}

		if( DataManager.Instance.IsUseLocalData )
		{
			OnUnlocked();
			return;
		}

		Connections c = new Connections();
		c.RequestEventPaymentPast( m_Data.id, ( bool result, bool isError ) =>
		{
			if( isError || !result )
				return;

			new Connections().GetUserInfo( ( UserInfo info, bool isErrorInfo ) =>
			{
				if( !isErrorInfo )
					DataManager.Instance.UpdateData( ApiDefine.user_info, info );
			} );
			OnUnlocked();
		} );
	}

	private void OnUnlocked()
	{
		m_Para.NeedUnlock = false;
		SetupButton();
		MapUIManager.Instance.Open<TextWindow>( new ToTextWindowPara( TITLE_UNLOCK, TEXT_UNLOCK, TextWindowType.ButtonOK ) );
	}

	public override void OnCloseAniEnd()
	{
		if( CallbackEndAni != null )
			CallbackEndAni();
		base.OnCloseAniEnd();
	}
}

/// <summary>
/// Whether the event window shows the running event or a past one.
/// </summary>
public enum EventState
{
	NowEvent,
	PastEvent,
}

/// <summary>
/// Parameter of the event windows. It is a ToSmallEventWindowPara, so OpenEventWindow can put the
/// banner in it and a past small event opened with it still reaches SmallEventWindow. NeedUnlock is
/// true for a past event not yet joined (play_status 0).
/// </summary>
public class ToBigEventWindowPara : ToSmallEventWindowPara
{
	public EventState State;
	public bool NeedUnlock;

	public ToBigEventWindowPara( EventState state, bool needUnlock )
	{
		State = state;
		NeedUnlock = needUnlock;
	}
}

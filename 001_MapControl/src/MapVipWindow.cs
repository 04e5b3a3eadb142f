/*
 * Lets the player page through purchasable VIP tickets, buy one through the purchase manager, and
 * then walk through the reward dialogs. Each payment entry becomes a VipTicketData whose banner
 * sprite is loaded from its product ID. The window shows the current ticket's banner and price, or
 * the remaining VIP days once the user has an end date. After a store purchase the ticket is
 * redeemed on the server (when not using local data) and the window closes; OnCloseAniEnd then
 * runs OnUsedTicket, which chains a character dialog, an item dialog and a bonus dialog, and the
 * last of these opens the login bonus window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class VipTicketData
{
	private const string TEXT_IOS = "ios_";
	private const string TEXT_ANDROID = "android_";

	private const string PATH_BANAER = "Images/Icons/";

	public PaymentListCreditData Data;

	public string BannerName;

	public Sprite Banner;


	 /// <summary>
	 /// Removes every "android_" occurrence from the product ID to form the banner name, so
	 /// "android_vip30" and "vip30" both load Images/Icons/vip30.
	 /// </summary>
	 public VipTicketData (PaymentListCreditData data)
	{
		this.Data = data;

		// ProductIDからTEXT_ANDROIDを消した文字列をBannerNameとする
		string name = data.product_id;
		name = name.Replace(TEXT_ANDROID,string.Empty);
		BannerName = name;

		Banner = ResourcesLoader.Instance.LoadSprite(PATH_BANAER + BannerName,AssetLoader.Type.Unspecified);
	}
}

public class MapVipWindow : WindowBase
{

	[SerializeField]
	protected Text m_Text;

	[SerializeField]
	protected GameObject m_btnAddVip;

    [SerializeField]
	protected Text txtDone;

	[SerializeField]
	Image imageBanner;

	/// <summary>
	/// Rebuilt from the payment list on each open; nowItemNum indexes into it.
	/// </summary>
	protected List<VipTicketData> m_ListVipTiket = new List<VipTicketData> ();

	/// <summary>
	/// Shows the price with group separators, for example 1200 becomes ￥1,200.
	/// </summary>
	private const string TEXT_COST = "￥{0:#,0}";
	private const string TEXT_DONE_ADD = "VIP期間：{0}日";

	private const string TITLE_IN_GET_CHARA = "初回特典!";
	private const string TEXT_IN_GET_CHARA = "新しい猫が島にやってきたよ！";
	private const string TITLE_IN_GET_ITEM = "VIP特典!";
	private const string TEXT_IN_GET_ITEM = "プレゼント！";
	private const string TEXT_ITEM = "{0}×{1}\n";
	private const string TEXT_IN_GET_BONUS = "VIP期間、ログインボーナスが\n毎日2回選べるよ！\nさっそくひいてみよう！\n\nVIP期間：残り{0}日";


	/// <summary>
	/// Action run after the close animation; it is set only after a ticket is redeemed and cleared
	/// on a plain close.
	/// </summary>
	private NoParameterDel newOnCloseAniEnd;
	/// <summary>
	/// Index of the ticket on show, kept in range by OnClick_Change.
	/// </summary>
	private int nowItemNum;
	/// <summary>
	/// Blocks repeated buy taps until the purchase or redemption callback clears it.
	/// </summary>
	private bool isBuying;
	/// <summary>
	/// True while the user has no VIP end date, so SetupItem writes the price into m_Text; false
	/// keeps the remaining-days text there.
	/// </summary>
	private bool isBuy = true;


	protected override void OnOpenBeforeAni (WindowParameter p)
	{
		base.OnOpenBeforeAni (p);

		// The ticket list must be built before Setup and SetupItem, which both index into it;
		// SetupItem then shows the first ticket once nowItemNum is reset to 0.
		m_ListVipTiket = GetDataList(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<PaymentListCreditData>());
		Setup ();

		nowItemNum = 0;
		SetupItem ();

		isBuying = false;

	}

	private void Setup(){
		UserInfo ui = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>();

		// No end date means the user is not VIP: show the buy button and the price, and refresh
		// the price text when isBuy flips from false to true.
		if (ui.vip_limit_date == null) {
			m_btnAddVip.SetActive (true);
			txtDone.gameObject.SetActive(false);
			if (!isBuy) {
				isBuy = true;
				SetupItem ();
			} else {
				isBuy = true;
			}
		} else {
			
			m_btnAddVip.SetActive (false);
			txtDone.gameObject.SetActive (true);

			// The remaining days include the partial day: an end date 2.5 days after server now
			// gives Days 2, shown as 3, and one 10 hours away is shown as 1. The date must match
			// MapTimeManager.TIME_FORMAT.
			System.TimeSpan diff = DateTime.ParseExact (ui.vip_limit_date, MapTimeManager.TIME_FORMAT, null) - SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<ServerTime> ().CulculatedNow;
			int day = diff.Days + 1;

			string text = string.Format (TEXT_DONE_ADD,day);
			m_Text.text = text;
			isBuy = false;
			SetupItem ();
		}
	}

	private void SetupItem(){
		// An empty list makes every index invalid, so an error is logged and nothing changes.
		if (nowItemNum < 0 || nowItemNum >= m_ListVipTiket.Count) {
			Debug.LogError ("Number is over!");
			return;
		}

		imageBanner.sprite = m_ListVipTiket [nowItemNum].Banner;
		if (isBuy) {
			m_Text.text = string.Format (TEXT_COST,m_ListVipTiket [nowItemNum].Data.price);
		}
	}

	private List<VipTicketData> GetDataList(List<PaymentListCreditData> datas){
		List<VipTicketData> result = new List<VipTicketData> ();

		for (int i = 0; i < datas.Count; i++) {
			result.Add (new VipTicketData(datas[i]));
		}

		return result;
	}

	/// <summary>
	/// Wraps around at both ends: with 3 tickets, next from 2 goes to 0 and previous from 0 goes to
	/// 2.
	/// </summary>
	public void OnClick_Change(bool isNext){
		if (isNext) {
			nowItemNum++;
			if (nowItemNum >= m_ListVipTiket.Count) {
				nowItemNum = 0;
			}
		} else {
			nowItemNum--;
			if (nowItemNum < 0) {
				nowItemNum = m_ListVipTiket.Count - 1;
			}
		}
		SetupItem ();
	}

	public void OnClock_Close(){
		newOnCloseAniEnd = null;
		CloseWindow ();
	}

	public void OnClick_BuyVip(){
		if (isBuying) {
			return;
		}

		isBuying = true;
		// ゲーム⇔iOSストアの紐付け作成（複数言語対応OK）
		PaymentListCreditData data = m_ListVipTiket [nowItemNum].Data;

		// Dev purchase mode sends the numeric ID instead of the store product ID.
		string id = string.Empty;
		if(BaseUIManager.Instance.IsDevPurchase){
			id = data.id.ToString();
		}
		else{
			id = data.product_id;
		}

		// This callback ignores isSuccess: it always closes the window and clears isBuying.
		// OnBuySuccess receives the purchased item's data.
		PurchaseManager.instance.BuyItem (id,(isSuccess) => {
			CloseWindow();
			isBuying = false;
		} ,OnBuySuccess);
	}

	private void OnBuySuccess(PaymentData data){
		// データからチケットのデータを引き出す
		if (data.obj_kind != 210) {
			Debug.LogError ("This Item is Vip Ticket!");
			return;
		}

		// ネットにつないでいる場合、用意してあるAPIを叩く
		if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData) {
			Connections connection = new Connections ();

			// After redemption, OnUsedTicket is queued before closing, so the dialogs open once
			// this window is gone.
			connection.RequestVipTicketUse (data.obj_id, () => {
				newOnCloseAniEnd = OnUsedTicket;
				CloseWindow();
				isBuying = false;
			});
		}
	}

	private void OnUsedTicket(){
		// Reads the first stored redemption result, so the list must hold at least one entry.
		VipTicketUseData ticketData = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<VipTicketUseData> () [0];
		UserInfo userData = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>();

		ToTextAndSomePictsWindowPara paraItems = new ToTextAndSomePictsWindowPara();

		ObjData chara = null;
		List<ObjData> items = new List<ObjData> ();
		// Rewards of kind 200 go to chara, and the last one wins if there are several; every other
		// reward is listed as an item.
		for (int i = 0; i < ticketData.reward_list.Count; i++) {
			if (ticketData.reward_list [i].obj_kind == 200) {
				chara = ticketData.reward_list [i];
			} else {
				items.Add (ticketData.reward_list [i]);
			}
		}

		System.TimeSpan diff = DateTime.ParseExact (userData.vip_limit_date, MapTimeManager.TIME_FORMAT, null) - SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<ServerTime> ().CulculatedNow;
		int day = diff.Days + 1;

		// The bonus dialog always ends the chain and opens the login bonus window when it is
		// closed.
		ToTextWindowPara paraBonus = new ToTextWindowPara (TITLE_IN_GET_ITEM, string.Format(TEXT_IN_GET_BONUS,day),TextWindowType.ButtonOK);
			paraBonus.OnCloseAniEnd = () => {
				MapUIManager.Instance.OpenLoginBonusWindow(LoginBonusType.Fortune);
			};

		// Each item adds a "name×amount" line before the closing text; closing this dialog leads
		// to the bonus dialog.
		if (items.Count > 0) {
			string text = string.Empty;
			for (int i = 0; i < items.Count; i++) {
				text += string.Format (TEXT_ITEM, ObjData.ObjNameFromObjData (items [i]), items [i].obj_value);
			}
			text += TEXT_IN_GET_ITEM;
						paraItems = new ToTextAndSomePictsWindowPara (TITLE_IN_GET_ITEM, text, items, TextWindowType.ButtonOK);
						paraItems.OnCloseAniEnd = () => {
							MapUIManager.Instance.Open<TextWindow>(paraBonus);
						};
		}

		ToTextAndPictWindowPara para;


		para = new ToTextAndPictWindowPara ();
		// With a character the order is character, then items if there are any, then bonus;
		// without one it starts at the items or, if there are none, at the bonus dialog. A
		// character flag with no kind-200 reward logs an error and opens nothing.
		if (ticketData.is_character) {
			if (chara == null) {
				Debug.LogError ("No Chara!");
				return;
			}
			para = new ToTextAndPictWindowPara (TITLE_IN_GET_CHARA, TEXT_IN_GET_CHARA, chara, TextWindowType.ButtonOK);

			if (items.Count > 0) {
				para.OnCloseAniEnd = () => {
					MapUIManager.Instance.Open<TextAndSomePictsWindow>(paraItems);
				};
			}
			else{
				para.OnCloseAniEnd = () => {
					MapUIManager.Instance.Open<TextWindow>(paraBonus);
				};
			}
		}

		if (ticketData.is_character) {
			MapUIManager.Instance.Open<TextAndPictWindow> (para);
		} else if (items.Count > 0) {
			MapUIManager.Instance.Open<TextAndSomePictsWindow> (paraItems);
		} else {
			MapUIManager.Instance.Open<TextWindow> (paraBonus);
		}
	}

	public override void OnCloseAniEnd ()
	{
		base.OnCloseAniEnd ();

		// The queued action runs after the base close handling.
		if (newOnCloseAniEnd != null) {
			newOnCloseAniEnd ();
		}
	}


	/// <summary>
	/// Refreshes the VIP state only when user info is updated.
	/// </summary>
	private void OnDataUpdate(DataUpdateEventArgs e){
		if (e.Api == ApiDefine.user_info) {
			Setup ();
		} else {
			return;
		}
	}

	public void OnClick_Tokushoho(){
		// Opens a static legal page in a web view; the next handler does the same for a second
		// page.
		ToWebViewWindowPara para = new ToWebViewWindowPara ("特定商取引法の表記",GlobalSettings.GetStaticPageURL(WebViewKind.Tokushoho));
		MapUIManager.Instance.Open<WebViewWindow> (para);
	}

	public void OnClick_Sikinkessai(){
		ToWebViewWindowPara para = new ToWebViewWindowPara ("資金決済法に基づく表記", GlobalSettings.GetStaticPageURL(WebViewKind.Sikinkessai));
		MapUIManager.Instance.Open<WebViewWindow>(para);
	}
}

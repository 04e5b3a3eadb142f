using System.Collections;
using System.Collections.Generic;
using ImageDownloader;
using UnityEngine;

/// <summary>
/// UI manager of the map scene: the HUD, the story player (ADV under this object), the event and
/// login bonus windows, and the flow that runs when the map opens — tutorial step, story of the
/// cleared stage, event reward, cat adventure, news, login bonuses — after which the HUD buttons
/// answer.
/// </summary>
public class MapUIManager : BaseUIManager
{
	private const string TITLE_NEWS = "お知らせ一覧";

	public static new MapUIManager Instance { get; private set; }

	public ADVManager ADV { get; private set; }

	/// <summary>
	/// The story opened by the last puzzle plays once per visit of the map.
	/// </summary>
	private bool isStoryPlayed;

	/// <summary>
	/// The end of the entry flow (review request) runs once per visit.
	/// </summary>
	private bool isOpenMapOver;

	/// <summary>
	/// The prizes of the login bonus last shown, not yet told in the done window.
	/// </summary>
	private List<BonusResultData> bonusPrizes = new List<BonusResultData>();

	public override void Init()
	{
		Instance = this;
		base.Init();
		ADV = GetComponentInChildren<ADVManager>();
		ADV.Init();
	}

	public void OpenMainWindow()
	{
		Open<MapMainWindow>();
	}

	/// <summary>
	/// One step of the entry flow. Story → EventReward → CatAdventure → News → login bonuses, each
	/// step passing on to the next when it has nothing to show, or leaving it to the window or story
	/// it opens (whose end calls this again). Tutorial shows the pending first tutorial instead.
	/// The HUD buttons answer from the first step on.
	/// </summary>
	public void MethodOnOpenMap(MethodsOnMap method)
	{
		DataManager dm = DataManager.Instance;
		PuzzleToMapData ptm = dm.PuzzleToMapData;
		MapManager map = FindObjectOfType<MapManager>();
		switch (method)
		{
			case MethodsOnMap.Tutorial:
				KindTutorial kind = dm.IsFirstTutorial();
				if (kind == KindTutorial.None)
				{
					MethodOnOpenMap(MethodsOnMap.News);
					return;
				}
				if (kind != KindTutorial.StoryFinish)
				{
					// Points at the HUD button of the step; the step itself completes it.
					OpenTutorial(kind, null, false);
				}
				else if (!isStoryPlayed && ptm.OpenStoryID > 0)
				{
					// The cleared stage's story comes first; its end leads back here.
					MethodOnOpenMap(MethodsOnMap.Story);
					return;
				}
				else
				{
					OpenTutorial(kind, () => MethodOnOpenMap(MethodsOnMap.Tutorial));
				}
				break;
			case MethodsOnMap.Story:
				if (isStoryPlayed || ptm.OpenStoryID <= 0)
				{
					MethodOnOpenMap(MethodsOnMap.EventReward);
					return;
				}
				isStoryPlayed = true;
				map.PlayADV(ptm.OpenStoryID);
				break;
			case MethodsOnMap.EventReward:
				if (dm.IsUseLocalData || !ptm.IsHadEventReward())
				{
					MethodOnOpenMap(MethodsOnMap.CatAdventure);
					return;
				}
				map.GetPresentListFromServer();
				break;
			case MethodsOnMap.CatAdventure:
				if (!ptm.IsGoAdventure())
				{
					MethodOnOpenMap(MethodsOnMap.News);
					return;
				}
				map.ShowGoAdventure();
				break;
			case MethodsOnMap.News:
				// The news page opens only while there are unread news.
				if (dm.CountNews <= 0)
				{
					OpenLoginBonusWindow(LoginBonusType.max);
					return;
				}
				dm.CountNews = 0;
				ToWebViewWindowPara para = new ToWebViewWindowPara(TITLE_NEWS, GlobalSettings.GetWebPageURL(WebViewKind.News, dm.GetData<UserInfo>().crypted_user_id));
				para.OnCloseAniEnd = () => OpenLoginBonusWindow(LoginBonusType.max);
				Open<WebViewWindow>(para);
				break;
		}
		SetMainWindowCanOpen();
	}

	/// <summary>
	/// onClosed runs after the popup has closed.
	/// </summary>
	public void OpenGetPresentPopup(string title, string text, List<ObjData> rewards, NoParameterDel onClosed)
	{
		ToTextAndSomePictsWindowPara para = new ToTextAndSomePictsWindowPara(title, text, rewards, TextWindowType.ButtonOK);
		para.OnCloseAniEnd = onClosed;
		Open<TextAndSomePictsWindow>(para);
	}

	/// <summary>
	/// Fetches and caches the event's EventInfoData (with its ranking rewards for a small event),
	/// loads its banner into the parameter, then opens the small or big event window.
	/// </summary>
	public void OpenEventWindow(EventInfoListData data, WindowParameter para)
	{
		if (DataManager.Instance.IsUseLocalData)
		{
			DataManager.Instance.SetData(DataManager.Instance.GetDataFromList<EventInfoData>((e) => e.id == data.id));
			OpenEventWindowNow(data, para, null);
			return;
		}
		new Connections().GetEventInfo(data.id, (info, isError) =>
		{
			if (isError)
			{
				return;
			}
			DataManager.Instance.SetData(info);
			StartCoroutine(LoadBannerAndOpen(data, para));
		}, data.evntType);
	}

	/// <summary>
	/// The next pending login bonus of that type (max: of any type) in its window; each close asks
	/// for the next one, after the done window has told each prize of the bonus shown. With none
	/// left the entry flow is over.
	/// </summary>
	public void OpenLoginBonusWindow(LoginBonusType type)
	{
		if (bonusPrizes.Count > 0)
		{
			List<CharacterList> cats = DataManager.Instance.GetDataList<CharacterList>();
			Sprite cat = ResourcesLoader.Instance.LoadSprite(ObjData.GetCharaIconPath(cats.Count > 0 ? cats[0].master_id : 1));
			ToLoginBonusDoneWindowPara done = new ToLoginBonusDoneWindowPara(bonusPrizes[0].Obj, cat);
			bonusPrizes.RemoveAt(0);
			done.OnCloseAniEnd = () => OpenLoginBonusWindow(type);
			Open<MapLoginBonusDoneWindow>(done);
			return;
		}
		LoginBonusData data = TakeLoginBonus(type);
		if (data != null)
		{
			bonusPrizes = data.result_list.FindAll((r) => r.is_present);
			Open<MapLoginBonusWindow>(new ToLoginBonusWindowPara(data));
			return;
		}
		SetMainWindowCanOpen();
		if (!isOpenMapOver)
		{
			isOpenMapOver = true;
			FindObjectOfType<MapManager>().ReviewRequest();
		}
	}

	private void SetMainWindowCanOpen()
	{
		GetWindow<MapMainWindow>().StateMain = MapMainWindow.State.CanOpenWindow;
	}

	private IEnumerator LoadBannerAndOpen(EventInfoListData data, WindowParameter para)
	{
		string url = DataManager.Instance.GetData<TitleInitData>().image_path_root + data.banner_path;
		ImageHandler handler = ImageDownloader.Manager.Download(string.Format("event_banner_{0:D4}.png", data.id), "img", url);
		while (!handler.IsFinish)
		{
			yield return new WaitForSeconds(0.1f);
		}
		OpenEventWindowNow(data, para, handler.IsSucceed ? handler.SpriteData : null);
	}

	private void OpenEventWindowNow(EventInfoListData data, WindowParameter para, Sprite banner)
	{
		ToSmallEventWindowPara eventPara = para as ToSmallEventWindowPara;
		if (eventPara != null)
		{
			eventPara.Banner = banner;
		}
		if (data.evntType == EventType.SmallEvent)
		{
			Open<SmallEventWindow>(para);
		}
		else if (data.evntType == EventType.BigEvent)
		{
			Open<BigEventWindow>(para);
		}
	}

	/// <summary>
	/// Takes the bonus out of the cache, so it is shown once: the server's list, or the single one
	/// of the local data (its empty one, with nothing given, opens none).
	/// </summary>
	private LoginBonusData TakeLoginBonus(LoginBonusType type)
	{
		DataManager dm = DataManager.Instance;
		if (dm.IsListExist<LoginBonusData>())
		{
			List<LoginBonusData> list = dm.GetDataList<LoginBonusData>();
			LoginBonusData data = list.Find((d) => type == LoginBonusType.max || d.Type == type);
			list.Remove(data);
			dm.SetDataList(list);
			return data;
		}
		if (dm.IsDataExist<LoginBonusData>() && dm.GetData<LoginBonusData>().result_list != null
			&& (type == LoginBonusType.max || dm.GetData<LoginBonusData>().Type == type))
		{
			LoginBonusData data = dm.GetData<LoginBonusData>();
			dm.DeleteData<LoginBonusData>();
			return data;
		}
		return null;
	}
}

/*
 * Shows the task list on the map and turns a tapped task into follow-up work that runs only after
 * this window's close animation ends. A tap stores a callback in newPara and closes the window;
 * OnCloseAniEnd then runs that callback, which starts a story scene (after a server start request
 * unless local data is in use) or opens a stage window. Ad tasks leave the window open: they play
 * a video and, once it is viewed, ask the server for a reward and show it in a dialog. While open,
 * the window listens for data updates and rebuilds the list whenever the task list API reports new
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapTaskWindow : WindowBase
{

	[SerializeField]
	protected TaskList m_TaskList;

	/// <summary>
	/// Holds the action to run after the close animation. Each tap path replaces it, and a plain
	/// close resets it to an empty parameter so a stale action never runs.
	/// </summary>
	protected WindowParameter newPara = new WindowParameter();

	/// <summary>
	/// False from the start of the open setup until the open animation has ended.
	/// </summary>
	private bool isOpen;

	private const string TITLE_ADVERTISE = "動画をみよう";
	private const string TEXT_ADVERTISE = "動画を最後までみると\nコインをもらえるよ";
	/// <summary>
	/// Appended to the server's comment on a new line: {0} is the reward's object name and {1} its
	/// amount.
	/// </summary>
	private const string TEXT_ADVERTISE_REWARD = "\n{0}×{1}";


	public override void OnOpenAniEnd ()
	{
		base.OnOpenAniEnd ();

		isOpen = true;
	}

	protected override void OnOpenBeforeAni (WindowParameter p)
	{
		isOpen = false;
		// The parameter must be a ToTaskWindowPara; any other type makes the cast null and the
		// IsNew read throws.
		m_TaskList.Init (ClickItem, (p as ToTaskWindowPara).IsNew);
		m_TaskList.Setup ();
		// During the start-task tutorial, a player with at least one star is shown the story
		// tutorial, with no callback.
		if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial (KindTutorial.StartTask)) {
			if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo> ().star > 0) {
				MapUIManager.Instance.OpenTutorial (KindTutorial.StartStory,null,false);
			}
		}

		// Removing before adding keeps a single subscription even if the window opens again
		// without closing first.
		EventManager.Instance.RemoveListener<DataUpdateEventArgs> (OnCharaDataUpdate);
		EventManager.Instance.AddListener<DataUpdateEventArgs> (OnCharaDataUpdate);

		base.OnOpenBeforeAni (p);
	}

	public void OnClick_Close ()
	{
		newPara = new WindowParameter ();
		CloseWindow ();
	}

	private void ClickItem (TaskListData data)
	{
		// The puzzle tutorial window is closed first for every kind of tap.
		MapUIManager.Instance.Close<PuzzleTutorialWindow> ();

		if (data.Category == TaskType.Advertisement) {
			// Below 2, an explanation dialog appears first and the ad plays once that dialog has
			// closed; at 2 or more the ad plays straight away.
			if (LocalData.CountAdvertisement < 2) {
				ToTextWindowPara para = new ToTextWindowPara (TITLE_ADVERTISE, TEXT_ADVERTISE, TextWindowType.ButtonOK);
				para.OnCloseAniEnd = () => {
					LocalData.CountAdvertisement = 1;
					OnClickAdvertiseItem (data);
				};
				MapUIManager.Instance.Open<TextWindow>(para);
			} else {
				OnClickAdvertiseItem(data);
			}

			// Ad tasks return here without closing this window.
			return;
		}

		// A task that can progress queues the story start and closes at once.
		if (data.can_progress) {
			SetAniEndGoADV (data);
			CloseWindow ();
		} else {
			// Otherwise the stage-opening action is queued first, then payment_type decides when
			// to close: 1 waits for the star-shortage window's go-to-puzzle close, 2 closes now,
			// and any other value leaves the window open with the action still queued.
			SetAniEndGoPuzzle (data);
			switch (data.payment_type) {
			case 1:
				ToStarShortageWindowPara para = new ToStarShortageWindowPara ();
				para.OnCloseGoPuzzleAniEnd = () => {
					CloseWindow ();
				};
				MapUIManager.Instance.Open<MapStarShortageWindow> (para);
				break;
			case 2:
				CloseWindow ();
				break;
			default:
				break;
			}
		}
	}

	private void OnClickAdvertiseItem (TaskListData data)
	{
		Debug.Log ("<color=green>PLAY</color>");
		// The ad starts before the viewed handler is set; OnAdViewed is a static member, so the
		// latest assignment handles whichever ad is viewed.
		SingletonDontDestroyMonoBehaviour<VungleUtil>.Instance.Play (VungleUtil.PreparedID);

		VungleUtil.OnAdViewed = () => {
			Debug.Log ("<color=green>AdViewd</color>");
			Connections connection = new Connections ();
			// On error nothing is shown; otherwise only the first result and its first reward
			// supply the title, text and picture.
			connection.RequestAdvertiseReward (data.task_id, (apiData,isError) => {
				if(isError){
					return;
				}

				int num = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.Config.VIEW_AD_REWARD_COIN_NUM;;
				string text = apiData[0].comment;
				text += string.Format(TEXT_ADVERTISE_REWARD,ObjData.ObjNameFromObjData(apiData[0].reward_list[0]),apiData[0].reward_list[0].obj_value);
				ToTextAndPictWindowPara para = new ToTextAndPictWindowPara(apiData[0].title, text, apiData[0].reward_list[0] ,TextWindowType.ButtonOK,null);
				MapUIManager.Instance.Open<TextAndPictWindow>(para);
			});
		};
	}

	/// <summary>
	/// Only payment types 1 and 2 queue a stage: 1 opens the main stage, 2 opens the sudden stage
	/// for this task's event.
	/// </summary>
	private void SetAniEndGoPuzzle (TaskListData data)
	{
		switch (data.payment_type) {
		case 1:
			newPara = new WindowParameter ();
			newPara.OnCloseAniEnd = () => {
				ToStageWindowPara para = new ToStageWindowPara(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MainStageData,ToStageWindowPara.From.Map);
				MapUIManager.Instance.Open<MapStageWindiow>(para);
			};
			break;
		case 2:
			newPara = new WindowParameter ();
			// When the start-task tutorial is done but the sudden tutorial is still pending, the
			// sudden story tutorial plays first and opens the stage from its callback.
			if(!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial(KindTutorial.StartTask) && SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial(KindTutorial.SuddenShown)){
				newPara.OnCloseAniEnd = () => {
					MapUIManager.Instance.OpenTutorial(KindTutorial.SuddenStory,() => {
						ToStageWindowPara para = new ToStageWindowPara(StageType.SUDDEN,data.event_id,SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SuddenStageData.stage_id,ToStageWindowPara.From.Map);
						MapUIManager.Instance.Open<MapStageWindiow>(para);
					},true);
				};
			}else{
				newPara.OnCloseAniEnd = () => {
					ToStageWindowPara para = new ToStageWindowPara(StageType.SUDDEN,data.event_id,SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SuddenStageData.stage_id,ToStageWindowPara.From.Map);
					MapUIManager.Instance.Open<MapStageWindiow>(para);
				};
			}
			break;
		default:
			break;
		}
	}

	private void SetAniEndGoADV (TaskListData data)
	{
		Debug.LogFormat ("Do Task! Category:{0}",data.category);
		newPara = new WindowParameter ();
		// With server data the story starts only when the start request has no error and reports
		// the task as started; with local data it starts directly.
		if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData) {
			newPara.OnCloseAniEnd = () => {
				Connections connection = new Connections ();
				connection.RequestTaskStart (data.category, data.event_id, data.task_id, data.payment_type, (isStart,isError) => {
					if (!isError && isStart) {
						StartTaskAni (data);
					}
				});
			};
		} else {
			newPara.OnCloseAniEnd = () => {
				StartTaskAni (data);
			};
		}
	}

	public override void OnCloseAniEnd ()
	{
		base.OnCloseAniEnd ();

		// The listener is removed before the queued action runs, so updates caused by that action
		// no longer rebuild this list.
		EventManager.Instance.RemoveListener<DataUpdateEventArgs> (OnCharaDataUpdate);

		if (newPara.OnCloseAniEnd != null) {
			newPara.OnCloseAniEnd ();
		}
	}

	private void StartTaskAni (TaskListData data)
	{
		// Looks up the object named "Map Camera" by name on each call; it must exist and carry a
		// MapManager.
		var map = GameObject.Find ("Map Camera").GetComponent<MapManager> ();
		map.PlayADV (data.story_id);
	}

	private void OnCharaDataUpdate (DataUpdateEventArgs e)
	{
		// Only task list updates rebuild the list; other APIs are ignored.
		if (e.Api == ApiDefine.task_list) {
			m_TaskList.Setup ();
		}
	}

	/// <summary>
	/// Uses the same tutorial checks as the open path but passes a callback and true; the sudden
	/// tutorial is only considered when the start-task tutorial is not active.
	/// </summary>
	private void OpenTutorial (NoParameterDel callback = null)
	{
		// 新規開始チュートリアル
		if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial (KindTutorial.StartTask)) {
			// スターが０個以上の場合は、初めてステージを開始してるとダメなのでstarで見て始めてないと判定する
			if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo> ().star > 0) {
				MapUIManager.Instance.OpenTutorial (KindTutorial.StartStory, callback,true);
			}
		}

		// サドンミッション開始チュートリアル
		else if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial (KindTutorial.SuddenShown)) {
			MapUIManager.Instance.OpenTutorial (KindTutorial.SuddenStory, callback,true);
		}
	}


}

public class ToTaskWindowPara : WindowParameter
{
	/// <summary>
	/// Handed to the task list's Init together with the click handler.
	/// </summary>
	public bool IsNew;
	public ToTaskWindowPara(bool isNew = false){
		IsNew = isNew;
	}
}

/*
 * Keeps data from the server or from master files in memory, in two dictionaries keyed by record
 * type: one record per type, or one list per type. Init sets up logging and, in Local server mode,
 * marks login as done and loads local data. Without asset bundles it loads master data in place;
 * with them, LoadMasterDataFromAB fills the lists instead. Config and the puzzle tutorial flag are
 * built only after the master lists are filled, so reads of either depend on that step. The Update
 * methods store data and then broadcast a DataUpdateEventArgs naming the API.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;
using AssetBundles;

/// <summary>
/// Predicate used by GetDataFromList to pick the first matching record.
/// </summary>
public delegate bool ConditionDel<in T> (T data);

/// <summary>
/// Sent by UpdateData and UpdateDataList after storing; Api names the call whose result was stored.
/// </summary>
public class DataUpdateEventArgs : EventArgs
{
	public ApiDefine Api;
}

/// <summary>
/// Typed view of the MasterServerConfig name/value list.
/// </summary>
public class Config
{
	/// <summary>
	/// Each known name sets its property through int.Parse, so a non-numeric value throws. A name
	/// missing from the list leaves its property at 0, and unknown names are ignored. The
	/// MasterServerConfig list must be stored first, because GetDataList returns null otherwise and
	/// the foreach throws.
	/// </summary>
	public Config ()
	{
		List<MasterServerConfig> list = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<MasterServerConfig> ();
		foreach (MasterServerConfig data in list) {
			if (data.name == "USER_MAX_HEART") {
				USER_MAX_HEART = int.Parse (data.value);
			}
			if (data.name == "USER_MAX_EXT_HEART") {
				USER_MAX_EXT_HEART = int.Parse (data.value);
			}
			if (data.name == "USER_HEART_RECOVERY_INTERVAL") {
				USER_HEART_RECOVERY_INTERVAL = int.Parse (data.value);
			}
			if (data.name == "HEART_RECOVERY_DISPLAY_COIN") {
				HEART_RECOVERY_DISPLAY_COIN = int.Parse (data.value);
			}
			if (data.name == "GAME_START_DAY_HOUR") {
				GAME_START_DAY_HOUR = int.Parse (data.value);
			}
			if (data.name == "SCORE_MAX") {
				SCORE_MAX = int.Parse (data.value);
			}
			if (data.name == "PUZZULE_CONTINUE_CREDIT") {
                PUZZULE_CONTINUE_CREDIT = int.Parse (data.value);
			}
            if (data.name == "PUZZULE_CONTINUE_TURN")
            {
                PUZZULE_CONTINUE_TURN = int.Parse(data.value);
            }
            if (data.name == "ENABLE_BOTTLE_MESSAGE_TASK_ID")
            {
                ENABLE_BOTTLE_MESSAGE_TASK_ID = int.Parse(data.value);
            }
			if (data.name == "CREDIT_MAX_PAY") {
				CREDIT_MAX_PAY = int.Parse (data.value);
			}
			if (data.name == "CREDIT_MAX_FREE") {
				CREDIT_MAX_FREE = int.Parse (data.value);
			}
			if( data.name == "VIEW_AD_MAX_COUNT_PER_DAY" )
			{
				VIEW_AD_MAX_COUNT_PER_DAY = int.Parse( data.value );
			}
			if( data.name == "VIEW_AD_REWARD_COIN_NUM" )
			{
				VIEW_AD_REWARD_COIN_NUM = int.Parse( data.value );
			}
            if (data.name == "REVIEW_RECOMAND_STAGE_ID")
            {
                REVIEW_RECOMAND_STAGE_ID = int.Parse(data.value);
            }
            if (data.name == "ANDROID_REVIEW_GAP")
            {
                ANDROID_REVIEW_GAP = int.Parse(data.value);
            }

		}
	}
	
	public int UERT_MAX_NAME { get; private set; }
	public int USER_MAX_HEART { get; private set; }
	public int USER_MAX_EXT_HEART { get; private set; }
	public int USER_HEART_RECOVERY_INTERVAL { get; private set; }
	public int HEART_RECOVERY_DISPLAY_COIN { get; private set; }
	public int GAME_START_DAY_HOUR { get; private set; }
	public int SCORE_MAX { get; private set; }
	public int PUZZULE_CONTINUE_CREDIT { get; private set; }
    public int PUZZULE_CONTINUE_TURN { get; private set; }
    public int ENABLE_BOTTLE_MESSAGE_TASK_ID { get; private set; }
	public int CREDIT_MAX_PAY { get; private set; }
	public int CREDIT_MAX_FREE { get; private set; }
	public int VIEW_AD_MAX_COUNT_PER_DAY { get; private set; }
	public int VIEW_AD_REWARD_COIN_NUM { get; private set; }
    public int REVIEW_RECOMAND_STAGE_ID { get; private set; }
    public int ANDROID_REVIEW_GAP { get; private set; }
}

public class DataManager : SingletonDontDestroyMonoBehaviour<DataManager>
{
	public readonly bool LoadStageDataFromFile = true;		// StageDataをlocalDataから取得するかどうか

	private LocalDataLoader localDataLoader;
	public UseAssetType AssetBundleType;
	public static RESPONSE_STATE LastResponseState;
	
	/// <summary>
	/// List storage per record type. Lists are held as ServerData and cast back to the requested
	/// type on read.
	/// </summary>
	private Dictionary<Type, List<ServerData>> serverDataList = new Dictionary<Type, List<ServerData>> ();
	/// <summary>
	/// Single-record storage per type; setting a type replaces the record stored before it.
	/// </summary>
	private Dictionary<Type, ServerData> serverDatas = new Dictionary<Type, ServerData> ();
	public PuzzleToMapData PuzzleToMapData = new PuzzleToMapData ();
	public MapToPuzzleData MapToPuzzleData = new MapToPuzzleData ();

	/// <summary>
	/// Set by Init in local mode or by UpdateData on a UserInfo record; together with
	/// isLoadedMasterData it makes up IsDataReady.
	/// </summary>
	private bool isUseLogin = false;
	private bool isLoadedMasterData = false;
	private bool isInit = false;
    public StageList MainStageData;
    public StageList SuddenStageData;
	public List<EventInfoListData> CurrentEventDatas;
	public List<EventInfoListData> PastEventDatas;
	private bool isMessageSend;

	public PuzzleToMapData PtMData { get { return PuzzleToMapData; } }
	public MapToPuzzleData MtPData { get { return MapToPuzzleData; } }

	public bool IsDataReady
	{
		get
		{
			if (isUseLogin && isLoadedMasterData)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	public bool IsUseLocalData
    {
		get
		{
            return ServerType == ServerType.Local;
        }
    }
	public bool UseAssetBundle
	{
		get
		{
			return AssetBundleType == UseAssetType.Local_AssetBundle ||
				AssetBundleType == UseAssetType.Server_AssetBundle_CheckVer ||
				AssetBundleType == UseAssetType.Server_AssetBundle;
		}
	}

	/// <summary>
	/// On DebugServer and Beta, the LocalDataLoader's debug event type picks the first event whose
	/// type divided by 10 matches: 1 for BigEvent, 2 for SmallEvent. For example, type 23 gives 2
	/// and matches SmallEvent. If nothing matches it returns null. Any other debug setting, and
	/// every other server type, yields the first event. A null or empty list gives null.
	/// </summary>
	public EventInfoListData CurrentEventData
	{
		get
		{
			if (CurrentEventDatas != null && CurrentEventDatas.Count > 0)
			{
				if(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.ServerType == ServerType.DebugServer
				   || SingletonDontDestroyMonoBehaviour<DataManager>.Instance.ServerType == ServerType.Beta )
				{
					int eventType = 0;
					switch (GetComponent<LocalDataLoader>().EventTypeDebug) {
					case EventType.BigEvent:
						eventType = 1;
						break;
					case EventType.SmallEvent:
						eventType = 2;
						break;

					default:
						return CurrentEventDatas [0];
					}
					if (eventType != 0)
					{
						for (int i = 0; CurrentEventDatas.Count > i; i++) {
							if (CurrentEventDatas [i].type / 10 == eventType) {
								return CurrentEventDatas [i];
							}
						}
					}

				}
				else
				{
					return CurrentEventDatas [0];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Values repeat across these constants (three are 1, two are 2), so a number alone does not
	/// tell which constant was meant.
	/// </summary>
	public static readonly int ObjID_HEART = 1;
	public static readonly int ObjID_HEART_MAX = 2;
	public static readonly int ObjID_COIN = 1;
	public static readonly int ObjID_CREDIT_PAY = 1;
	public static readonly int ObjID_CREDIT_FREE = 2;
	public static readonly int ObjID_BOTH = 3;

	/// <summary>
	/// Reports true before master data has loaded. After that, it compares the first MainTask
	/// entry's task_id with the config threshold. A missing main task, or a missing TaskListData
	/// list (GetDataFromList then returns null), logs an error and reports false.
	/// </summary>
	public bool IsGetBottleMail
	{
		get
		{
			if (!isLoadedMasterData)
			{
				return true;
			}
			TaskListData main_task = GetDataFromList<TaskListData>( ( TaskListData _data ) =>
			{
				return _data.Category == TaskType.MainTask;
			} );
			if ( main_task == null )
			{
                Debug.LogError("No Task Data!");
				return false;
			}
			return main_task.task_id >= Config.ENABLE_BOTTLE_MESSAGE_TASK_ID;
		}
    }

	/// <summary>
	/// A pending first tutorial forces CantGet. Otherwise the stored MessageCheckStatusData
	/// decides. When that record is missing the result is CantGet either way, and an error is
	/// logged only when IsGetBottleMail is already true.
	/// </summary>
	public BottleMailStatus StatusBottleMail
	{
		get
		{
			if( IsFirstTutorial() != KindTutorial.None )
			{
				return BottleMailStatus.CantGet;
			}
            if ( !IsGetBottleMail && !IsDataExist<MessageCheckStatusData>())
			{
                return BottleMailStatus.CantGet;
			}
			else if ( !IsDataExist<MessageCheckStatusData>() )
			{
                Debug.LogError("No Data!");
                return BottleMailStatus.CantGet;
			}
			return GetData<MessageCheckStatusData>().Status;
		}
	}

	public int CountNews {
		set;
		get;
	}

    /// <summary>
    /// Needs Config, which is built only after master data has loaded.
    /// </summary>
    public int IntervalRecoverHeart
    {
        get
        {
            return this.Config.USER_HEART_RECOVERY_INTERVAL;
        }
    }
    /// <summary>
    /// Falls back to 5 while Config has not been built yet.
    /// </summary>
    public int MaxNumberHeart
    {
        get
        {
			if (this.Config == null)
				return 5;
		
			return this.Config.USER_MAX_HEART;
        }
    }
	/// <summary>
	/// Sum of the paid and free credit caps; caps of 100 and 50 give 150.
	/// </summary>
	public int MaxValueCoin{
		get
		{
			return Config.CREDIT_MAX_PAY + Config.CREDIT_MAX_FREE;
		}
	}

    public Config Config { get; private set; }

	public bool IsAllPuzzleTutorialDown { get; private set; }

	/// <summary>
	/// Runs only once; later calls return at once. CheckSubmissionVer runs first, so a submission
	/// build turns its test switches off before any loading. The stored ServerTime is built from
	/// the device clock at the end.
	/// </summary>
	public void Init ()
	{
		if (isInit) {
			return;
		}
		CheckSubmissionVer ();
		Debug.unityLogger.logEnabled = !IsCloseAllLog;
		isInit = true;
		localDataLoader = base.gameObject.GetComponent<LocalDataLoader>();

		if (IsUseLocalData)
		{
			isUseLogin = true;
			localDataLoader.Load();
		}

		Debug.Log("DataManager.Init() using " + (IsUseLocalData ? "local data \n" : "server data \n"));

		// When asset bundles are in use, master data is left to LoadMasterDataFromAB.
		if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UseAssetBundle) {
			LoadMasterData ();
		}


		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData ( new ServerTime( System.DateTime.Now ) );
	}



	public ServerType ServerType;

	/// <summary>
	/// When set, Init turns Unity's logger off entirely.
	/// </summary>
	public bool IsCloseAllLog;

	/// <summary>
	/// DataManager.ServerTypeがHonbanServerで使用されます。
	/// BootSceneからOptionSceneの画面にした時に、ここがTrueになります。（バージョン表記がDebug 〜表記になる）
	/// ServerType.HonbanServerでB審査に通す場合にTrueにします。
	/// </summary>
	public bool isDebugSubmissionVer;

	public bool IsSubmissionVer;

    // ステージ画面の時だけ進行度で解放されているステージ操作できるモード
    public bool IsInStageTestMode;

	/// <summary>
	/// Acts only when IsSubmissionVer is set. It turns off the test and logging switches on the
	/// scene's DTools, InspectorField and AssetLoader, and destroys the object named Reporter.
	/// DTools and InspectorField are used without a null check, so both must be in the scene.
	/// </summary>
	private void CheckSubmissionVer()
	{
		if (!IsSubmissionVer) {
			return;
		}

		GameObject.FindObjectOfType<DTools>().IsOpenTest = false;

		GameObject.FindObjectOfType<InspectorField>().IsInTestMode = false;
		GameObject.FindObjectOfType<InspectorField>().IsRecordingAllAPI = false;
		GameObject.FindObjectOfType<InspectorField>().IsLogHTTPRequest = false;
		GameObject.FindObjectOfType<InspectorField>().IsShowCameraRect = false;
		GameObject.FindObjectOfType<InspectorField>().IsShowVisualTest = false;

		GameObject.DestroyImmediate(GameObject.Find( "Reporter" ));
		AssetLoader loader = GameObject.FindObjectOfType<AssetLoader>();
		if (loader != null)
        {
			loader.IsLog = false;
		}
	}

	/// <summary>
	/// Checks only whether the key is present; a stored null still counts as existing.
	/// </summary>
	public bool IsDataExist<T> ()
	{
		return serverDatas.ContainsKey (typeof(T));
	}
	
	public bool IsListExist<T> ()
	{
		return serverDataList.ContainsKey (typeof(T));
	}

	public void DeleteData<T> ()
	{
		serverDatas.Remove (typeof(T));
	}

	public void DeleteList<T> ()
	{
		serverDataList.Remove (typeof(T));
	}

	/// <summary>
	/// Copies the items into a new ServerData list, so later adds or removes on the caller's list
	/// do not show here; the records themselves are shared.
	/// </summary>
	public void SetDataList<T> (List<T> list) where T : ServerData
	{
		List<ServerData> castList = new List<ServerData> ();
		for (int i = 0; i < list.Count; i++) {
			castList.Add(list[i]);
		}
		serverDataList [typeof(T)] = castList;
	}
	
	/// <summary>
	/// Builds a new typed list on every call, so adding or removing items does not change the
	/// store. A missing type logs an error and returns null.
	/// </summary>
	public List<T> GetDataList<T> () where T : ServerData
	{
		if (!serverDataList.ContainsKey (typeof(T))) {
			Debug.LogError ( "DataManager error not exist data list ," + "type is '" + typeof(T).FullName + " ...");
			return null;
		}
		
		List<ServerData> loadValue = serverDataList [typeof(T)];
		List<T> castList = new List<T>();
		for (int i = 0; i < loadValue.Count; i++) {
			castList.Add( loadValue[i] as T );
		}
		return castList;
	}

	/// <summary>
	/// Returns the first record, in list order, that satisfies the condition. Returns null when
	/// none does or when the list is absent.
	/// </summary>
	public T GetDataFromList<T>(ConditionDel<T> condition ) where T : ServerData
	{
		List<T> loadValue = GetDataList<T>();
		if ( loadValue == null )
		{
			return null;
		}
		foreach ( T data in loadValue )
		{
			if ( condition( data ) )
			{
				return data;
			}
		}
		return null;
	}


	public void SetData<T> (T data) where T : ServerData
	{
		serverDatas [typeof(T)] = data;
	}

	/// <summary>
	/// Logs an error and returns null when no record of this type is stored.
	/// </summary>
	public T GetData<T> () where T : ServerData
	{
		if (!serverDatas.ContainsKey (typeof(T))) {
			Debug.LogError ( "DataManager error not exist data ," + "type is '" + typeof(T).FullName + " ...");
			return null;
		}
		return serverDatas [typeof(T)] as T;
	}
	
	public void UpdateDataList<T> (ApiDefine api, List<T> datas) where T : ServerData
	{
		this.SetDataList<T> (datas);
		EventManager.Instance.Sent<DataUpdateEventArgs> (new DataUpdateEventArgs{Api = api});
	}
	
	/// <summary>
	/// Storing a UserInfo record marks login as done for IsDataReady. The event is sent after
	/// storing, so listeners see the new value.
	/// </summary>
	public void UpdateData<T> (ApiDefine api, T data) where T : ServerData
	{
		this.SetData<T> (data);
		if (typeof(T) == typeof(UserInfo)) {
			isUseLogin = true;
		}
		EventManager.Instance.Sent<DataUpdateEventArgs> (new DataUpdateEventArgs{Api = api});
	}
	
	/// <summary>
	/// Coroutine form of master loading: each type's raw text is parsed into a list stored under
	/// that type. An empty text for any type returns from the callback at that point. Later types
	/// are then skipped, and isLoadedMasterData, the tutorial flag and Config are left unset.
	/// </summary>
	public IEnumerator LoadMasterDataFromAB ()
	{
		LocalDataHolder loader = new LocalDataHolder ();
		List<Type> all = GetMasterDataList ();
		// マスターデータ読み込み
		yield return loader.LoadAllMasterRawDataAsync (all, (() => {
			InspectorField.Values.ApiResponseRecords.Add (loader.MasterDatas);
			foreach (Type type in all) {
				string name = Helper.GetTypeName (type);
				string data = loader.MasterDatas [name];
				if (string.IsNullOrEmpty (data)) {
					return;
				}
				
				var list = MasterDataHelper.LoadMasterRecords (data, name) as IList;
				List<ServerData> c = new List<ServerData> ();
				foreach (var master in list) {
					c.Add (master as ServerData);
				}
				serverDataList [type] = c;
			}
			isLoadedMasterData = true;
			LoadPuzzleTutorialFlag ();
			Config = new Config ();

		}));
	}
	/// <summary>
	/// Master types to load; the name Helper.GetTypeName gives for each one is looked up in the
	/// loader's raw texts.
	/// </summary>
	private List<Type> GetMasterDataList ()
	{
		return new List<Type> () {
			typeof(MasterCharacter),	// 猫
			typeof(MasterItem),			// アイテム
			typeof(MasterStage),		// ステージ
			typeof(MasterTask), 
			typeof(MasterStory), 
			typeof(MasterCharacterExp),
			typeof(MasterMapobject),
			typeof(MasterServerConfig),
			typeof(MasterCollection),
			typeof(MasterArea),
			typeof(MasterAdjustTrack),
			typeof(TutorialTextMaster),
            typeof(MasterBottleMessageSample)
		};
	}
	
	/// <summary>
	/// Same parsing as LoadMasterDataFromAB. Here the enumerator is stepped with MoveNext until it
	/// ends, instead of being run as a coroutine.
	/// </summary>
	private void LoadMasterData ()
	{
		LocalDataHolder loader = new LocalDataHolder ();
		List<Type> all = GetMasterDataList ();
		IEnumerator enumerator = loader.LoadAllMasterRawDataAsync (all, (() => {
			InspectorField.Values.ApiResponseRecords.Add (loader.MasterDatas);
			foreach (Type type in all) {
				string name = Helper.GetTypeName (type);
				string data = loader.MasterDatas [name];
				if (string.IsNullOrEmpty (data)) {
					return;
				}
				
				var list = MasterDataHelper.LoadMasterRecords (data, name) as IList;
				List<ServerData> c = new List<ServerData> ();
				foreach (var master in list) {
					c.Add (master as ServerData);
				}
				serverDataList [type] = c;
			}
			isLoadedMasterData = true;
			LoadPuzzleTutorialFlag ();
			Config = new Config ();
		}));
		while (enumerator.MoveNext()) {
		}
	}

	/// <summary>
	/// True unless some TutorialTextMaster with id 100 or higher has IsDown false. For example, ids
	/// 1 and 100 with IsDown false on id 100 give false; ids below 100 never affect the result.
	/// </summary>
	public void LoadPuzzleTutorialFlag()
	{
		IsAllPuzzleTutorialDown = true;
		List<TutorialTextMaster> list = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<TutorialTextMaster> ();
		foreach (TutorialTextMaster data in list)
		{
			if (data.id >= 100 && data.IsDown == false)
			{
				IsAllPuzzleTutorialDown = false;
				break;
			}
		}
	}

	public bool IsTimePuzzle()
	{
		return SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MtPData.PCategory == PuzzleCategory.CatPuzzle;
	}

	public bool IsTutorial (KindTutorial kind)
	{
		return IsTutorial ((int)kind);
	}

	/// <summary>
	/// Reports whether the id is in the stored tutorial status list. It is false when skipping is
	/// set, all tutorials are done, no status record exists or the list is empty. For ids above 5
	/// it is also false whenever IsFirstTutorial finds a pending tutorial.
	/// </summary>
	public bool IsTutorial (int id)
	{
		if ( SingletonDontDestroyMonoBehaviour<DataManager>.Instance.gameObject.GetComponent<LocalDataLoader>().IsSkipTutorial == true )
		{
			return false;
		}

		if (LocalData.IsDoAllTutorial || !IsDataExist<TutorialStatusData>()) 
		{
			return false;
		}

		List<int> status = GetData<TutorialStatusData>().status;

		if (status.Count == 0)
		{
			return false;
		}

        if (id > 5)
        {
            if (IsFirstTutorial() != KindTutorial.None)
            {
                return false;
            }
        }

        return status.Exists( (int n) =>
        {
            return n == id;
        } );
	}

    /// <summary>
    /// stage 1-1からチュートリアル受けないと、チュートリアル終わりできない
    /// kind で一番先頭のチュートリアルをゲットする
    /// </summary>
    /// <returns>The tutorial.</returns>
    public KindTutorial IsFirstTutorial ()
    {
		if ( SingletonDontDestroyMonoBehaviour<DataManager>.Instance.gameObject.GetComponent<LocalDataLoader>().IsSkipTutorial == true )
		{
			return KindTutorial.None;
		}

		if (LocalData.IsDoAllTutorial || !IsDataExist<TutorialStatusData>() || GetData<TutorialStatusData>().status.Count == 0) 
		{
			return KindTutorial.None;
		}
		
        // Walks KindTutorial values in enum order from Opening up to End and returns the first one
        // IsTutorial reports.
        for (KindTutorial tu = KindTutorial.Opening; tu < KindTutorial.End; tu++)
        {
            if (IsTutorial((int)tu))
            {
                return tu;
            }
        }
        return KindTutorial.None;
    }

    /// <summary>
    /// Picks the asset bundle base address by server type; any type not listed gets the final
    /// fallback address.
    /// </summary>
    public string AssetBundle_DL_URL( ServerType st )
    {
        if ( st == ServerType.Beta )
        {
            return "http://203.0.113.10/resource/asset";
        }
        else if ( st == ServerType.HonbanServer )
        {
            return "https://res.game-assets.example/asset";
        }
        else if ( st == ServerType.TestFlight )
        {
            return "http://203.0.113.11:1080/resource/asset";
        }
        else if ( st == ServerType.StagingServer )
        {
            return "https://stg-res.game-assets.example/asset";
        }
        return "http://dev.game-assets.example/resource/asset";
    }
}

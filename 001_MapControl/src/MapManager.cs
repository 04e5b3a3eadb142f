/*
 * Drives the map scene's startup and its story playback. Start runs as a coroutine: it readies UI,
 * sound, effects and camera, waits for user data, and refreshes data after a puzzle return. It
 * then builds the map object and character managers and sets isInit, from which point Update steps
 * the camera and map time. Last, it routes to the opening story or to OnMapInitOver. Stories play
 * through MapUIManager.Instance.ADV with OnADVCall and OnADVOver as callbacks; OnADVOver sends the
 * finish request and chains reward windows via GetStoryReward. onOpeningStoryEnd is shared state
 * that PlayOpeningStroy sets and OnADVOver consumes once, and OnDestroy clears the caches the
 * scene filled.
 */
using MapControl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeviceKit;

public class MapManager : MonoBehaviour {

    // ADV
    public bool IsPlayTestADV = false;
    /// <summary>
    /// Story name passed to PlayTestADV when IsPlayTestADV is set; it is used as given, without the
    /// boy_/girl_ prefix that PlayADV adds.
    /// </summary>
    public string TestADV_StoryID = "man_01_001";

    private MapCameraController cameraController;
    private MapObjManager mapObjManager;
    private CharaManager charaManager;

    /// <summary>
    /// Set only at the end of Start's setup; until then Update returns early, so cameraController
    /// and MapTimeManager are not stepped before their Init.
    /// </summary>
    private bool isInit = false;

    // for tuning UI
    [SerializeField] private Color bgColor;

    // 開幕演出が終わった際に行うアクション
    private NoParameterDel onOpeningStoryEnd = null;

    /// <summary>
    /// Created and set up by PrepareVungle at the very start of Start; OnDestroy resets its once
    /// flag and drops it.
    /// </summary>
    private VungleSetup m_VS;
    /// <summary>
    /// Unity runs this as a coroutine, so each yield lets frames pass while setup waits on asset
    /// unloading, caches, login data and fades.
    /// </summary>
    IEnumerator Start() {
        Debug.Log("app build date !! : " + UnityEngine.Application.companyName + "\n");

        //vungleの初期化し動画のロードしておく
        PrepareVungle();

        // create MapToPuzzleData
        DataManager.Instance.MapToPuzzleData = new MapToPuzzleData();

        // 背景色を設定する
        GetComponent<Camera>().backgroundColor = bgColor;

        #region Init

        // SceneSwitch on first
        SceneSwitch.Instance.Init();

        // MapUIManager has to be initialised here before its Instance is used for Black and the
        // loading icon on the next lines.
        FindObjectOfType<MapUIManager>().Init();
        MapUIManager.Instance.Black();
        MapUIManager.Instance.ShowLoadingIcon(true);
        FindObjectOfType<Live2DCharaManager>().Init();

        // Frees assets left over from the previous scene before the window and effect caches are
        // filled.
        yield return UnityEngine.Resources.UnloadUnusedAssets();

        yield return MapUIManager.Instance.PrepareWindowCache();
        yield return new WaitForSeconds(0.01f);

        SoundManager.Instance.PlayBGM(BGM.Map, true);

        // user login
        if (!DataManager.Instance.IsDataReady) {
            // Only logs; the real wait for login data is the polling loop further down, so the
            // setup work in between overlaps with login.
            Debug.Log("wait user login ...\n");
        }

        EffectManager em = FindObjectOfType<EffectManager>();
        em.Init();

        // The effect cache is filled from asset bundles only when DataManager says they are in
        // use; otherwise nothing is preloaded here.
        if (DataManager.Instance.UseAssetBundle) {
            yield return em.PrepareCache_LoadFromAB_Map();
        }

        cameraController = GetComponent<MapCameraController>();
          // The camera must be initialised before the map object and character managers, which
          // both take cameraController in their Init.
          cameraController.Init(new CameraViewSize(GetComponent<Camera>()));

        //wait userData is ready
        while (!DataManager.Instance.IsDataReady) {
            // Polls every 0.05 s with no timeout, so setup stays here until IsDataReady turns
            // true.
            yield return new WaitForSeconds(0.05f);
        }

        if (DataManager.Instance.PuzzleToMapData.IsBackFromPuzzle) {
            // Runs only once user data is ready and must finish before the managers are built,
            // because it refreshes user info and tutorial progress.
            yield return OnBackFromPuzzle();
        }

        // init managers
        mapObjManager = FindObjectOfType<MapObjManager>();
        mapObjManager.Init(cameraController);

        charaManager = FindObjectOfType<CharaManager>();
        // Needs mapObjManager already initialised; charaManager.Player, used on the next line for
        // the click subscription, is read only after this Init.
        charaManager.Init(cameraController, mapObjManager);

        // others
        mapObjManager.OnClickEvent += charaManager.Player.OnClickMapObj; // for dousa34 NPCのみすれば

        // Initialised before isInit is set, because Update calls MapTimeManager.Instance.Update
        // every frame after that.
        transform.GetComponent<MapTimeManager>().Init();

        MapUIManager.Instance.ShowLoadingIcon(false);

        MapUIManager.Instance.OpenMainWindow();

        // init ADV
        MapUIManager.Instance.ADV.charaManager = charaManager;
        // The story player gets the same camera and character managers, so actions raised during a
        // story act on this map.
        MapUIManager.Instance.ADV.cameraController = cameraController;

        // wait for 画面遷移
        while (MapUIManager.Instance.IsInFade)
            yield return new WaitForSeconds(0.01f);

        yield return new WaitForSeconds(0.01f);
        isInit = true;

        // open tutorial
        if (DataManager.Instance.IsTutorial((int)TutorialMapPart.StageClear)) {
            // play opening story to create user and chara data
            PlayOpeningStroy(() =>
            {
                // 本来の開幕演出終わりを通る
                if (!DataManager.Instance.IsUseLocalData)
                {
                    // Reached only after the opening story ends; OnMapInitOver runs when the
                    // server confirms the Opening step. With local data no request is made and
                    // this closure does not call OnMapInitOver.
                    Connections conn = new Connections();
                    conn.RequestUserTutorialProgress(KindTutorial.Opening, OnMapInitOver);
                }
            });
        } else {
            // Players past the StageClear tutorial skip the opening story and go straight to the
            // entry flow.
            OnMapInitOver();
        }

        #endregion Init
    }
    private void PrepareVungle()
    {
        m_VS = new VungleSetup();
        // Load is requested only when Setup reports the LOAD state; any other state leaves it
        // idle.
        VungleSetup.State ret = m_VS.Setup();

        if (ret == VungleSetup.State.LOAD)
        {
            m_VS.Load();
        }
    }

    #region レビューリクエスト用

    // レビューリクエスト用
    public void ReviewRequest()
    {
        // Prompts only after a won puzzle on a stage at or past REVIEW_RECOMAND_STAGE_ID, and only
        // while ReviewStatus is still UnSubmit.
        PuzzleToMapData ptm = DataManager.Instance.PtMData;

        if (ptm == null)
        {
            return;
        }

        if (!ptm.IsBackFromPuzzle || !ptm.IsWin)
        {
            return;
        }

        int reviewStageId = DataManager.Instance.Config.REVIEW_RECOMAND_STAGE_ID;
        if (ptm.LastStageID >= reviewStageId)
        {
            if (LocalData.ReviewStatus != LocalData.ReviewState.UnSubmit)
                return;

            // True only past the review stage, where the prompt then repeats every
            // ANDROID_REVIEW_GAP stages. With review stage 10 and gap 5: stage 10 prompts, 12
            // gives 2 % 5 = 2 and returns, 15 gives 0 and prompts. A gap of 0 or less limits it to
            // the exact review stage.
            if (reviewStageId - ptm.LastStageID < 0)
            {
                int gap = DataManager.Instance.Config.ANDROID_REVIEW_GAP;
                if (gap <= 0)
                {
                    return;
                }

                int a = ptm.LastStageID - reviewStageId;
                if ((a % gap) != 0)
                {
                    return;
                }
            }

            // The lambda handed to the text window opens MapCerberusWindow.
            var para = new ToTextWindowPara(
                "ご質問",
                "ねこ島日記をお楽しみ\nいただけていますか？",
                1,
                () =>
                {
                    MapUIManager.Instance.Open<MapCerberusWindow>(null);
                }
            );
            MapUIManager.Instance.Open<TextWindow>(para);
        }
    }

    #endregion


    void Update() {
        if (!isInit)
            return;

        // Camera and map time are advanced from here once per frame, only after Start has finished
        // setup.
        cameraController.MCCUpdate();
        MapTimeManager.Instance.Update();
    }
    #region ADV
    /// <summary>
    /// ADVのテストメゾット
    /// </summary>
    /// <param name="storyName">例 "man_01_001" </param>
    public void PlayTestADV(string storyName) {
        // Plays by raw file name with -1 for story ID and category, so OnADVOver sends no finish
        // request, since it returns for StoryId of 0 or less.
        MapUIManager.Instance.ADV.PlayADV(-1, storyName, -1, OnADVCall, OnADVOver);
    }

    public void PlayADV(int storyID) {
        // Looks up the master story by ID; a miss only logs an error and plays nothing.
        MasterStory ms = DataManager.Instance.GetDataFromList<MasterStory>((_m) => {
            return _m.id == storyID;
        });
        UserInfo info = DataManager.Instance.GetData<UserInfo>();
        if (ms != null) {
            string filename = ms.episode_obj;
            // The file name depends on gender: episode_obj "x" becomes "boy_x" for a male user and
            // "girl_x" otherwise, so UserInfo has to be loaded here.
            if (info.IsMale) {
                filename = "boy_" + filename;
            } else {
                filename = "girl_" + filename;
            }
            Debug.LogFormat("PlayADV >> storyID'{0}', episode_obj'{1}'\n", storyID, filename);
            MapUIManager.Instance.ADV.PlayADV(storyID, filename, ms.category, OnADVCall, OnADVOver);
        } else {
            Debug.LogError("story ID '" + storyID + "' cann't find master data............");
        }
    }

    /// <summary>
    /// マップ初期化完成、ユーザーデータ取得完成時、ADVデータを取得する
    /// </summary>
    private void CheckADV() {

        // Test mode overrides every check below.
        if (IsPlayTestADV) {
            PlayTestADV(TestADV_StoryID);
            return;
        }

        if (DataManager.Instance.IsUseLocalData)
        {
            return;
        }

        // 育成完了ADVを再生
        if (DataManager.Instance.PuzzleToMapData.OpenStoryID > 0) {
            // The story opened by the last puzzle; OnADVOver matches its finish against
            // OpenStoryID to chain the EventReward step.
            PlayADV(DataManager.Instance.PuzzleToMapData.OpenStoryID);
        }

        // カリカリカウント加算を受け取る
        if (DataManager.Instance.PuzzleToMapData.IsHadEventReward()) {
            // These checks are independent, so more than one of them can fire in the same call.
            GetPresentListFromServer();
        }

        // きゅるるー
        if (DataManager.Instance.PuzzleToMapData.IsGoAdventure()) {
            ShowGoAdventure();
        }
    }

    /// <summary>
    /// 受信ボックスの更新
    /// 後々マップ生成の際にまとめて更新しても良いかも
    /// </summary>
    public void GetPresentListFromServer()
    {
        Connections con = new Connections();
        con.GetPresentPopupInfo((result, isError) =>
        {
            // An error, or a null result without one, stops here and the CatAdventure step is not
            // opened.
            if (isError)
                return;

            if (result != null && result.Count > 0)
            {
                // カリカリ数を更新する
                con.GetUserInfoAndPresentCount();

                // The user info refresh above is started and not waited on. Only the first entry
                // is shown; its text is the comment plus one line per reward, "name × value" for
                // counted items and only the name for ExChara_Kind items.
                RewardInfoData data = result[0];
                string rewards_text = data.comment;
                for (int i = 0; i < data.reward_list.Count; i++)
                {
                    ObjData od = data.reward_list[i];
                    if (od.obj_kind != (int)GameDefine.ObjectKind.ExChara_Kind)
                    {
                        rewards_text += string.Format("\n{0} × {1}", ObjData.ObjNameFromObjData(od), od.obj_value);
                    }
                    else {
                        rewards_text += string.Format("\n{0}", ObjData.ObjNameFromObjData(od));
                    }
                }
                // CatAdventure runs after this popup closes, or at once when the list is empty.
                MapUIManager.Instance.OpenGetPresentPopup(data.title, rewards_text, data.reward_list, () =>
                {
                    MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.CatAdventure);
                });
            }
            else if (result != null && result.Count <= 0)
            {
                MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.CatAdventure);
            }
        });
    }

    public void ShowGoAdventure()
    {
        // FinishData.chara from the last puzzle has to be present; a cat that is not released only
        // logs an error.
        PuzzleFinish.Chara ch = DataManager.Instance.PuzzleToMapData.FinishData.chara;
        if (!ch.is_released)
        {
            Debug.LogError("Cat don't go Adventure!");
            return;
        }
        ToStartAdventureWindowPara para = new ToStartAdventureWindowPara(ch.chara_id, ch.release_end_date);
        MapUIManager.Instance.Open<MapStartAdventureWindow>(para);
    }


    /// <summary>
    /// Callback : ADV演出で発生したアクションを実行する
    /// </summary>
    /// <param name="para"></param>
    private void OnADVCall(ADVParam para) {
        // The executor is built fresh on each call from the current managers, so it keeps no state
        // between story actions.
        MapActionExecutor exe = new MapActionExecutor(cameraController, mapObjManager, charaManager);
        exe.OnADVCall(para);
    }

    /// <summary>
    /// Call Back : ADV終わる時点いろんな事をしよう
    /// </summary>
    /// <param name="para"></param>
    private void OnADVOver(ADVOverParam para) {
        // 終了するには、そのBGMを再生する
        SoundManager.Instance.PlayBGM(BGM.Map, true);

        // 開幕演出が終わったら別の処理
        if (onOpeningStoryEnd != null)
        {
            // Opening story path: the stored action runs once and is cleared, so no finish request
            // is sent for it and later stories take the normal path.
            onOpeningStoryEnd();
            onOpeningStoryEnd = null;
            return;
        }

        // ADV終わる時点、storyIDでFinishリクエストを送る
        if (DataManager.Instance.IsUseLocalData || para.StoryId <= 0)
            return;
        MasterStory ms = DataManager.Instance.GetDataFromList<MasterStory>((_m) => {
            return _m.id == para.StoryId;
        });
        Connections conn = new Connections();
        // Rewards are shown only after the server accepts the finish; on error none are shown.
        conn.RequestStoryFinish(para.StoryId, (List<StoryFinishData> result, bool isError) => {
            if (isError)
                return;

            // カテゴリー：１：メイン　２：サブストーリー　３：イベントストーリ
            if (para.Category < 2 && para.Category > 0)
            {
                // Category 1 only, since both bounds are exclusive on an int. The first-tutorial
                // StageClear story goes to the Tutorial step after its rewards; other main stories
                // open the task window. Category 2 shows nothing more.
                if (para.StoryId == (int)TutorialMapPart.StageClear &&
                    (DataManager.Instance.IsFirstTutorial() == KindTutorial.StoryFinish))
                {
                    // 最初のチュートリアルの場合は報酬が受け取った直後に「いちにち」
                    GetStoryReward(result, () =>
                    {
                        MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.Tutorial);
                    });
                }
                else
                {
                    // 報酬が受け取った後タスクを見せる
                    // 報酬ウインドウを表示する
                    GetStoryReward(result, () =>
                    {
                        var para2 = new ToTaskWindowPara(true);
                        // After the story a won stage opened, the rest of the entry flow follows the task window.
                        if (para.StoryId == DataManager.Instance.PuzzleToMapData.OpenStoryID)
                        {
                            // Clearing OpenStoryID keeps a later replay of this story from
                            // chaining EventReward again; the task window hands on to EventReward
                            // when its close animation ends.
                            DataManager.Instance.PuzzleToMapData.OpenStoryID = 0;
                            para2.OnCloseAniEnd = () => MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.EventReward);
                        }
                        MapUIManager.Instance.Open<MapTaskWindow>(para2);
                    });
                }
            }
            else if (para.Category == 3)
            {
                // 報酬が受け取った後親密度報酬を見せる
                // 報酬ウインドウを表示する
                GetStoryReward(result, () =>
                {
                    // Event stories go to the EventReward step after their rewards.
                    MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.EventReward);
                });
            }
        });

    }

    /// <summary>
    /// ADV終わる時点、開放キャラの報酬があるかどうか分かるので表示
    /// </summary>
    /// <param name="rewards"></param>
    /// <param name="callback"></param>
    public void GetStoryReward(List<StoryFinishData> rewards, NoParameterDel callback = null) {
        // A null or empty list runs callback at once. Otherwise the last non-character entry
        // becomes StoryReward with its text built line by line, and the last character entry fills
        // paraTP.
        ToTextAndPictWindowPara paraTP = null;
        StoryFinishData StoryReward = null;
        StoryFinishData CharaReward = null;
        string commentStr = string.Empty;
        if (rewards == null || rewards.Count <= 0) {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        for (int i = 0; i < rewards.Count; i++)
        {
            //付加報酬と魚キャラ
            if (rewards[i].is_character == false)
            {
                //付加報酬
                StoryReward = rewards[i];
                // Text is the entry's comment plus one line per reward: a counted item adds "name
                // × value", an ExChara_Kind item adds only its name.
                commentStr = StoryReward.comment;
                for (int j = 0; j < StoryReward.reward_list.Count; j++)
                {
                    ObjData od = StoryReward.reward_list[j];
                    if (od.obj_kind != (int)GameDefine.ObjectKind.ExChara_Kind)
                    {
                        commentStr += string.Format("\n{0} × {1}", ObjData.ObjNameFromObjData(od), od.obj_value);
                    }
                    else {
                        commentStr += string.Format("\n{0}", ObjData.ObjNameFromObjData(od));
                    }
                }
            }
            else {
                //魚キャラ
                CharaReward = rewards[i];
                // Character entries need at least one reward; the first one is the picture shown.
                ObjData od = CharaReward.reward_list[0];
                paraTP = new ToTextAndPictWindowPara(CharaReward.title, CharaReward.comment, od, TextWindowType.ButtonOK, null);
                paraTP.OnCloseAniEnd = SetPlayCharaStory(od.obj_id);
            }

        }
        // With both kinds, the present popup opens first, then the character window, and callback
        // runs after that window's close animation. With only one kind, callback runs when its
        // window closes.
        if (StoryReward != null)
        {
            if (paraTP != null)
            {
                paraTP.OnCloseAniEnd = () =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                };
                // 報酬ウインドウを表示する
                MapUIManager.Instance.OpenGetPresentPopup(StoryReward.title, commentStr, StoryReward.reward_list, () =>
                {
                    MapUIManager.Instance.Open<TextAndPictWindow>(paraTP);
                });
            }
            else {
                MapUIManager.Instance.OpenGetPresentPopup(StoryReward.title, commentStr, StoryReward.reward_list, () =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        }
        else {
            if (paraTP != null)
            {
                paraTP.OnCloseAniEnd = () =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                };

                MapUIManager.Instance.Open<TextAndPictWindow>(paraTP);
            }
        }
    }
    /// <summary>
    /// Returns an action that plays the character's story, or null when story_id is 0; a
    /// MasterCharacter with catID has to exist.
    /// </summary>
    public NoParameterDel SetPlayCharaStory(int catID)
    {
        NoParameterDel cb = null;
        MasterCharacter mcha = DataManager.Instance.GetDataFromList<MasterCharacter>((chara) =>
        {
            return chara.id == catID;
        });
        if (mcha.story_id != 0) //魚キャラのストーリーがある場合、新猫ストーリーを再生する
        {
            cb = () =>
            {
                PlayADV(mcha.story_id);
            };
        }
        return cb;//魚キャラのストーリーがない場合は何もしない
    }
    #endregion //ADV

    #region BackFromPuzzle
    /// <summary>
    /// Waits for fresh user info so tutorial progress is checked on current data; on error the
    /// stored user info is kept and setup continues.
    /// </summary>
    private IEnumerator OnBackFromPuzzle() {
        // Shared with the callbacks; the loops below poll it every 0.06 s until the request
        // returns, with no timeout.
        bool isWaitingData = true;

        // チュートリアル進捗を確かめるから、データを取得するのが必要
        Connections conn = new Connections();

        conn.GetDataInMapFirst((UserInfo userInfo, bool isError) =>
        {
            if (isError)
            {
                isWaitingData = false;
                return;
            }

            DataManager.Instance.UpdateData<UserInfo>(ApiDefine.user_info, userInfo);

            isWaitingData = false;
        });

        while (isWaitingData)
            yield return new WaitForSeconds(0.06f);

        // パズル終わってチュートリアル'MainPuzzle'を進捗完了リクエスト
        if (DataManager.Instance.IsTutorial((int)TutorialMapPart.MainPuzzle) &&
            DataManager.Instance.PuzzleToMapData.IsWin
            ) {
            // The second request is made only after a won puzzle while the MainPuzzle tutorial is
            // pending; otherwise the flag is already false and the next loop exits at once.
            isWaitingData = true;

            conn.RequestUserTutorialProgress(KindTutorial.MainPuzzle, () =>
            {

                isWaitingData = false;
            });
        }

        while (isWaitingData)
            yield return new WaitForSeconds(0.06f);

    }
    #endregion //BackFromPuzzle

    #region END
    private void OnDestroy() {
        m_VS.ResetOnceFlag();
        m_VS = null;
        if (DataManager.Instance != null && DataManager.Instance.PuzzleToMapData != null) {
            // Reset so that the next map load is not treated as a return from a puzzle.
            DataManager.Instance.PuzzleToMapData.IsBackFromPuzzle = false;
        }

        // エフェクトマネージャークリア
        if (EffectManager.Instance != null) {
            EffectManager.Instance.ClearAll();
        }

        // リソースローダー
        if (ResourcesLoader.Instance != null)
            ResourcesLoader.Instance.ClearAll();

        // EventManagerクリア
        if (EventManager.Instance != null)
            EventManager.Instance.ClearAll();

        if(AssetLoader.Instance != null) {
            // Both story and map resources are dropped when the scene ends.
            AssetLoader.Instance.ClearResources(AssetLoader.Type.ADVResources);
            AssetLoader.Instance.ClearResources(AssetLoader.Type.MapResources);
        }
    }

    #endregion END

    #region Opening
    /// <summary>
    /// チュートリアル専用
    /// </summary>
    void PlayOpeningStroy(NoParameterDel onOpeningStoryEnd) {
        // ADVが終わった時のアクション
        this.onOpeningStoryEnd = onOpeningStoryEnd;

        // ADVを再生
        PlayADV(0);
    }
    #endregion Opening

    #region MapInitOver

    private void OnMapInitOver() {
        // After starting FadeOut, exactly one entry step is chosen: the test story, the first
        // tutorial, News on a fresh entry, or after a puzzle the level-up tutorial, the
        // OpenSuddenStage tutorial, and then Story.
        MapUIManager.Instance.FadeOut(null);
        // ADVのテスト
        if (IsPlayTestADV) {
            // マップ表示時のムービー再生のテスト
            PlayTestADV(TestADV_StoryID);
        } else if (DataManager.Instance.IsFirstTutorial() != KindTutorial.None) {
            // 初回チュートリアルの時だけ起動
            MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.Tutorial);
        } else if (!DataManager.Instance.PuzzleToMapData.IsBackFromPuzzle)
        {
            // マップを初めて表示した時
            MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.News);
        } else if (DataManager.Instance.PuzzleToMapData.IsBackFromPuzzle) {
            //パズルからマップを表示した時

            // レベルが上がった場合チュートリアル
            if (DataManager.Instance.PuzzleToMapData.FinishData != null
                && DataManager.Instance.PuzzleToMapData.FinishData.chara != null
                ) {
                // The level-up tutorial runs when lv differs from lv_after and it is still
                // pending; its close chains to the OpenSuddenStage check and then to Story, and
                // the method returns so that Story is not opened twice.
                var ch = DataManager.Instance.PuzzleToMapData.FinishData.chara;
                if (ch.lv != ch.lv_after
                    && DataManager.Instance.IsTutorial((int)TutorialMapPart.LevelUpTutorial)) {

                    // レベルアップチュートリアルが複数ある場合はここに追加していく
                    MapUIManager.Instance.OpenTutorial(KindTutorial.LevelUp, () =>
                    {
                        // 初めてクリアしたステージがライナステージで、1度もライナステージクリアチュートリアルが見られてい場合再生する
                        if (DataManager.Instance.PuzzleToMapData.LastStageID == 9 &&
                            DataManager.Instance.PuzzleToMapData.IsWin &&
                            DataManager.Instance.IsTutorial((int)TutorialMapPart.OpenSuddenStage))
                        {
                            MapUIManager.Instance.OpenTutorial(KindTutorial.OpenSuddenStage, () =>
                            {
                                MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.Story);
                            }, true);
                        }
                        else {
                             MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.Story);
                        }
                    }, true);
                    return;
                }
            }

            // 初めてクリアしたステージがライナステージで、1度もライナステージクリアチュートリアルが見られてい場合再生する
            if (DataManager.Instance.PuzzleToMapData.LastStageID == 9 &&
                DataManager.Instance.PuzzleToMapData.IsWin && 
                DataManager.Instance.IsTutorial((int)TutorialMapPart.OpenSuddenStage))
            {
                // Without a level-up, a win on LastStageID 9 with this tutorial pending shows
                // OpenSuddenStage before Story.
                MapUIManager.Instance.OpenTutorial(KindTutorial.OpenSuddenStage, () =>
                {
                    MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.Story);
                }, true);
                return;
            }

            MapUIManager.Instance.MethodOnOpenMap(MethodsOnMap.Story);
        }
    }

    #endregion MapInitOver
}

/*
 * Runs a story scene over the map, from the first fade to the return of map control. PlayADV
 * stores the callbacks and the story id and category, and Play loads the story engine if none is
 * loaded. Play then hides the characters, closes every open window but the main map window, and
 * starts the scenario. Once the engine is ready, character and player names are written into
 * engine parameters and the fade lifts after a delay. Custom scenario messages go to the call
 * handler. When the scenario ends, the map view is restored, the over handler gets the story info,
 * and the engine is destroyed. Init must run before PlayADV, because overPara is only created
 * there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MapControl;
using Utage;

public class ADVManager : MonoBehaviour 
{
    #region --ファイルロード--

    /// <summary>
    /// Root object loaded by LoadAdvEngine and destroyed by ClearAll; while it is null, the next
    /// Play loads a fresh engine.
    /// </summary>
    GameObject utageObj;
    AdvEngineStarter advEngine;
    OnADVOver onADVOver;
    OnADVCall onADVCall;
    /// <summary>
    /// Created once in Init and reused; each PlayADV call overwrites its fields before the story
    /// starts.
    /// </summary>
    ADVOverParam overPara;
    [HideInInspector]
    public CharaManager charaManager;
    [HideInInspector]
    public MapCameraController cameraController;
    /// <summary>
    /// Set to true when the engine is loaded and back to false only when ClearAll destroys it.
    /// </summary>
    public bool isPlay
    {
        get;
        private set;
    }

    public void Init()
    {
        overPara = new ADVOverParam();
    }

    void Update()
    {
    }

    public void PlayADV(int storyID, string storyName, int category, OnADVCall onADVCall, OnADVOver onADVOver)
    {
        this.onADVOver = onADVOver;
        this.onADVCall = onADVCall;
        overPara.StoryId = storyID;
        overPara.Category = category;

        // When IsBack reports false, the fade-in runs first and Play waits for its completion
        // callback; otherwise the story starts at once.
        if (!MapUIManager.Instance.IsBack())
        {
            MapUIManager.Instance.FadeIn(() =>
                                           {
                                               Play(storyName);
                                           });
        }
        else
        {
            Play(storyName);
        }
    }

    void Play(string storyName)
    {
        // A missing root or a missing starter triggers a reload, so a half-cleared state never
        // reaches SetStartScenario.
        if (utageObj == null || advEngine == null)
        {
            LoadAdvEngine();
        }

        charaManager.HideChara(0);


        List<WindowBase> windows = MapUIManager.Instance.NowOpenWindows;

        for(int i=0;i<windows.Count;i++)
        {
            var window = windows[i];
            // Windows are matched by type-name string; the main map window is kept and hidden
            // below, so that OnADVOver can show it again.
            if(window.WindowName != typeof(MapMainWindow).ToString())
            {
                UnityEngine.Object.Destroy(window.gameObject);            
            }
        }
        
        var wd = MapUIManager.Instance.GetWindow<MapMainWindow>();
        if(wd != null)
        {
            wd.Hide(true);
        }

        advEngine.SetStartScenario(storyName);
        advEngine.StartEngine(
            () =>
            {
                OnADVSystemReady();

                // The fade-out waits 0.7 seconds, or 2 seconds only for story id 0 on Android.
                float delay = 0.7f;
                if(overPara.StoryId == 0 && Application.platform == RuntimePlatform.Android)
                {
                    delay = 2f;
                }
                StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(delay, () =>
                {
                    MapUIManager.Instance.FadeOut(null);
                });
            }
        );
    }

    void OnADVSystemReady()
    {
        //キャラ名を設定
        List<MasterCharacter> chList = DataManager.Instance.GetDataList<MasterCharacter>();
        List<CharacterList> myCharList = DataManager.Instance.GetDataList<CharacterList>();
        foreach(MasterCharacter ch in chList)
        {
            // Character id 7 becomes "007", giving the parameter name "cat007_name".
            string charaid = ch.id.ToString().PadLeft(3, '0');
            string name = "cat"+charaid+"_name";
            advEngine.Engine.Param.SetParameter(name, GetUserCatName(ch.name, ch.id, myCharList));
        }

        // The player name is set under boy_name or girl_name depending on IsMale, and is not set
        // at all when local data is used.
        if (!DataManager.Instance.IsUseLocalData)
        {
            var userData = DataManager.Instance.GetData<UserInfo>();
            if (userData.IsMale)
            {
                advEngine.Engine.Param.SetParameter("boy_name", userData.user_name);
            }
            else
            {
                advEngine.Engine.Param.SetParameter("girl_name", userData.user_name);
            }
        }
    }

    /// <summary>
    /// Returns the name of the first owned entry whose master_id matches, and falls back to the
    /// master name when none matches.
    /// </summary>
    private string GetUserCatName(string _name, int charaID, List<CharacterList> list)
    {
        foreach(var data in list)
        {
            if(data.master_id == charaID)
            {
                return data.name;
            }
        }

        return _name;
    }

    void OnADVOver(AdvScenarioPlayer ae)
    {
        MapUIManager.Instance.FadeIn(() =>
                                           {
                                                   WindowBase wd = MapUIManager.Instance.GetWindow<MapMainWindow>();
                                                   if(wd != null)
                                                   {
                                                       wd.Hide(false);
                                                   }
                                                   charaManager.ShowChara();

                                                   // A pending camera target is applied while the
                                                   // screen is faded and then reset, so it is used for
                                                   // one story end only.
                                                   if (MapActionExecutor.TeleportCameraWhenADVOver != null)
                                                   {
                                                       cameraController.SetCameraPos((Vector3)MapActionExecutor.TeleportCameraWhenADVOver);
                                                       MapActionExecutor.TeleportCameraWhenADVOver = null;
                                                   }

                                                   MapUIManager.Instance.FadeOut(()=>
                                                                      {
                                                                      if(onADVOver != null)
                                                                      {
                                                                        var callback = onADVOver;
                                                                        // Cleared before the call, so a repeated end event
                                                                        // does not report the story twice.
                                                                        onADVOver = null;
                                                                        callback(overPara);
                                                                      }
                                                                      
                                                                      // Runs inside the fade-out callback, after the over
                                                                      // handler, so the handler still sees a live engine.
                                                                      ClearAll();
                                                                      });
                                           });
    }

    void ReceiveCustomMessage(AdvCommandSendMessageByName command)
    {
        // The command is marked waiting before the handler sees it; with no handler it is released
        // right away so the scenario goes on.
        command.IsWait = true;
        ADVParam paramSend = ADVParam.ToADVParam(command, advEngine.Engine);
        if (onADVCall != null)
        {
            onADVCall(paramSend);
        }
        else
        {
            command.IsWait = false;
        }
    }

    void LoadAdvEngine()
    {
        isPlay = true;
        utageObj = ResourcesLoader.Instance.LoadGameObject("UI/ADVRoot",transform,AssetLoader.Type.MapResources);

        // With asset bundles on, each asset lookup by the custom load manager is answered with a
        // UtageCustomFile.
        if (DataManager.Instance.UseAssetBundle)
        {
            var manager = AssetFileManager.GetCustomLoadManager(); ;
            manager.OnFindAsset += (AssetFileManager mangager, AssetFileInfo fileInfo, IAssetFileSettingData settingData, ref AssetFileBase asset) =>
            {
                asset = new UtageCustomFile(mangager, fileInfo, settingData);
            };
        }

        utageObj.transform.SetParent(transform);
        advEngine = Helper.FindChild<AdvEngineStarter>(utageObj, "AdvEngine Starter");
        // The end listener belongs to this engine instance and goes away when ClearAll destroys
        // the root.
        advEngine.Engine.ScenarioPlayer.OnEndScenario.AddListener(OnADVOver);
    }

    void ClearAll()
    {
        if (utageObj != null)
        {
            advEngine = null;
            Destroy(utageObj);
            utageObj = null;
            isPlay = false;
            // Only the story resource group is cleared; map resources stay loaded.
            SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.ClearResources(AssetLoader.Type.ADVResources);
        }
    }

    #endregion //ファイルロード--
}

public class ADVOverParam
{
    public int StoryId;
    public int Category;
}

/*
 * Manages UI windows on three layered canvases. Init finds the canvases and the overlay images,
 * removes any windows already placed under this object and registers the serialized prefabs by
 * name. Open gets a prefab through LoadWindow, from that cache or from Resources, puts the
 * instance under the canvas the window asks for and calls OpenWindow. NowOpenWindows changes here
 * only through AddWindow, RemoveWindow and ClearAll, and the Escape key acts on its last entry.
 * Init must run before any Open, because it sets Instance, the canvases and the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseUIManager : MonoBehaviour
{
	public enum UICanvas
	{
		Back,
		Middle,
		Front
	}

	/// <summary>
	/// Prefab cache keyed by window name. It is filled from windowPrefabs in Init and from
	/// Resources loads in LoadWindow.
	/// </summary>
	protected Dictionary<string, GameObject> windowPrefabDic = new Dictionary<string, GameObject>();
	private List<UnityEngine.UI.GraphicRaycaster> allCanvasRaycaster = new List<UnityEngine.UI.GraphicRaycaster>();

	[SerializeField]
	private Image fadeImage;

	public float fadeTime = 2f;

	private NoParameterDel onFadeOver;

	protected bool isInited;

	[SerializeField]
	protected GameObject[] windowPrefabs;

	/// <summary>
	/// Kept in the order windows were added, so the last entry is treated as the topmost window by
	/// Update and OnClickBackInTutorial.
	/// </summary>
	public List<WindowBase> NowOpenWindows { get; private set; }

	public Canvas BackCanvas { get; private set; }

	public Canvas MiddleCanvas { get; private set; }

	public Canvas FrontCanvas { get; private set; }

	private Image forbidAllUIInput;

	/// <summary>
	/// Id of the running fade tween. Each fade cancels this id before it starts its own, so a new
	/// fade replaces one already in progress.
	/// </summary>
	private int autoTimerID = -1;

	public static BaseUIManager Instance { private set; get; }

	private GameObject loading;

	public bool IsInFade { private set; get; }

	public PurchaseSettings Setting;

	public bool IsDevPurchase { get { return Setting.TypeOfPurchase == PurchaseSettings.PurchaseType.DEVELOPMENT; } }

	/// <summary>
	/// Child lookups go by exact object name. ForbidAllUIInput and Loading are searched only under
	/// FrontCanvas, so that canvas has to be found first.
	/// </summary>
	public virtual void Init()
	{
		Instance = this;
		NowOpenWindows = new List<WindowBase>();

		BackCanvas = Helper.FindChild<Canvas>(this, "BackCanvas");
		MiddleCanvas = Helper.FindChild<Canvas>(this, "MiddleCanvas");
		FrontCanvas = Helper.FindChild<Canvas>(this, "FrontCanvas");

		forbidAllUIInput = Helper.FindChild<Image>(FrontCanvas, "ForbidAllUIInput");

		loading = Helper.FindChild(FrontCanvas, "Loading");

		//删除扩展UI内已有的UI预制
		List<WindowBase> wbs = Helper.GetAllComponents<WindowBase>(gameObject);
		// Windows left in the scene under this object are destroyed, so every window on screen
		// comes from Open.
		for (int i = 0; i < wbs.Count; i++)
		{
			Destroy(wbs[i].gameObject);
		}
		wbs = null;

		//扩展UI内的UI预制进行保存
		if (windowPrefabs != null)
		{
			foreach (GameObject _gobj in windowPrefabs)
			{
				// Null entries are skipped. With duplicate names the first prefab in the array is
				// kept.
				if (_gobj != null && !windowPrefabDic.ContainsKey(_gobj.name))
				{
					windowPrefabDic[_gobj.name] = _gobj;
				}
			}
		}
	}

	public T Open<T>(WindowParameter p = null) where T : WindowBase
	{
		// The key is the type's full name, which must match a prefab name in the cache or under
		// Resources/UI.
		string name = typeof(T).ToString();
		for (int i = 0; i < NowOpenWindows.Count; i++)
		{
			// If an open window of this name does not allow multiples, nothing is opened and the
			// caller gets null.
			if (NowOpenWindows[i].WindowName == name && !NowOpenWindows[i].IsCanOpenMultiple)
				return null;
		}

		WindowBase window = LoadWindow(name);
		if (p == null)
			p = new WindowParameter();
		window.OpenWindow(p);

		return window as T;
	}

	public WindowBase Open(string windowName, WindowParameter p = null)
	{
		for (int i = 0; i < NowOpenWindows.Count; i++)
		{
			if (NowOpenWindows[i].WindowName == windowName && !NowOpenWindows[i].IsCanOpenMultiple)
				return null;
		}

		WindowBase window = LoadWindow(windowName);
		if (p == null)
			p = new WindowParameter();
		window.OpenWindow(p);

		return window;
	}

	/// <summary>
	/// Closes only the first match in opening order; CloseAll closes every match.
	/// </summary>
	public void Close<T>() where T : WindowBase
	{
		string name = typeof(T).ToString();
		for (int i = 0; i < NowOpenWindows.Count; i++)
		{
			if (NowOpenWindows[i].WindowName == name)
			{
				NowOpenWindows[i].CloseWindow();
				return;
			}
		}
	}
	/// <summary>
	/// Removes the entry that is wb itself, so with several copies open only that copy is
	/// removed.
	/// </summary>
	public void RemoveWindow(WindowBase wb)
	{	for (int i = 0; i < NowOpenWindows.Count; i++)
		{
			if (NowOpenWindows[i] == wb)
			{
				NowOpenWindows.RemoveAt(i);
				return;
			}
		}
	}
	public void AddWindow(WindowBase wb)
	{
			NowOpenWindows.Add(wb);
	}
	public T GetWindow<T>() where T : WindowBase
	{
		string name = typeof(T).ToString();
		for (int i = 0; i < NowOpenWindows.Count; i++)
		{
			if (NowOpenWindows[i].WindowName.Equals(name))
				return NowOpenWindows[i] as T;
		}
		return null;
	}
	public void CloseAll<T>() where T : WindowBase
	{
		string name = typeof(T).ToString();
		for (int i = 0; i < NowOpenWindows.Count; i++)
		{
			if (NowOpenWindows[i].WindowName == name)
			{
				NowOpenWindows[i].CloseWindow();
			}
		}
	}

	/// <summary>
	/// Shows the fade image fully opaque at once, with no tween. IsBack then reports true until a
	/// FadeOut ends.
	/// </summary>
	public void Black()
    {
		this.fadeImage.gameObject.SetActive(true);
		this.fadeImage.color = Color.black;
	}
	public bool IsBack()
	{
		return this.fadeImage.gameObject.activeSelf;
	}
    /// <summary>
    /// Tweens the fade image from transparent to black over fadeTime. If there is no fade image,
    /// onOver runs at once. On completion the image is left black and visible, and onOver runs
    /// before IsInFade turns false.
    /// </summary>
    public void FadeIn(NoParameterDel onOver = null)
	{
		if (this.fadeImage == null || this.fadeImage.gameObject == null)
		{
			if (onOver != null)
				onOver();
			return;
		}
		onFadeOver = onOver;
		this.fadeImage.gameObject.SetActive(true);
		this.fadeImage.color = new Color(0, 0, 0, 0);
		IsInFade = true;
		StaticMonoBehaviour<AutoTimer>.Instance.DeleteMethod(autoTimerID);
		autoTimerID = StaticMonoBehaviour<AutoTimer>.Instance.AddUpdate(fadeTime, delegate (float f) {
			this.fadeImage.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, f);
		}, delegate {
			this.fadeImage.color = Color.black;
			if (onOver != null)
				onOver();
			IsInFade = false;
		});
	}
	/// <summary>
	/// Mirror of FadeIn, from black to transparent. On completion onOver runs first, then the image
	/// is deactivated and IsInFade turns false.
	/// </summary>
	public void FadeOut(NoParameterDel onOver = null)
	{
		if (this.fadeImage == null || this.fadeImage.gameObject == null)
		{
			if (onOver != null)
				onOver();
			return;
		}
		onFadeOver = onOver;
		this.fadeImage.gameObject.SetActive(true);
		this.fadeImage.color = Color.black;
		IsInFade = true;
		StaticMonoBehaviour<AutoTimer>.Instance.DeleteMethod(autoTimerID);
		autoTimerID = StaticMonoBehaviour<AutoTimer>.Instance.AddUpdate(fadeTime, delegate (float f) {
			this.fadeImage.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), f);
		}, delegate {
			if (onOver != null)
				onOver();
			this.fadeImage.gameObject.SetActive(false);
			IsInFade = false;
		});
	}

	/// <summary>
	/// Toggles raycastTarget on the front-canvas blocker image, which LoadWindow keeps as the last
	/// child. When it is true, pointer raycasts that hit the image stop there.
	/// </summary>
	public void ForbidAllPlayerUIInput(bool isForbid)
	{
		forbidAllUIInput.raycastTarget = isForbid;
	}

	public void ShowLoadingIcon(bool isShow)
	{
		if (loading != null)
			loading.SetActive(isShow);
	}

	protected GameObject LoadPrefab_FromRes(string _name)
	{
		//老版本，直接把UI预制放置在资源中
		//玩家弄自己的UI的话，会变成这样的Resources/UI/name这样的风格
		return Resources.Load<GameObject>("UI/" + _name);
	}

	/// <summary>
	/// A cache miss loads Resources/UI/&lt;name&gt; when asset bundles are off or the name is in
	/// the local window list. The result is stored under the name, so later opens skip the load.
	/// For example, MapVipWindow loads from UI/MapVipWindow.
	/// </summary>
	private WindowBase LoadWindow(string _name)
	{
		GameObject prefab = null;
		if (windowPrefabDic.ContainsKey(_name))
		{
			prefab = windowPrefabDic[_name];
		}

		if (prefab == null)
		{
			if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UseAssetBundle == false || this.IsLocalUIWindow(_name))
			{
				prefab = this.LoadPrefab_FromRes(_name);
			}
			else
				Debug.LogError("can't find window'" + _name + "'... asset bundle not exist ?!");
			windowPrefabDic.Add(_name, prefab);

		}

		GameObject newUI = Instantiate(prefab);
		if (newUI == null)
		{
			Debug.LogError("UIManager -> Open(...) error : not exist window prefab name is '" + _name + "' ...");
			return null;
		}
		WindowBase wb = newUI.GetComponent<WindowBase>();
		if (wb.ParentCanvas == UICanvas.Back)
		{
			newUI.transform.SetParent(BackCanvas.transform);
		}
		else if (wb.ParentCanvas == UICanvas.Middle)
		{
			newUI.transform.SetParent(MiddleCanvas.transform);
		}
		else
		{
			newUI.transform.SetParent(FrontCanvas.transform);
			// An index of childCount moves a child to the end. Done in this order, the front
			// canvas ends with the new window, then the fade image, the loading icon and the
			// blocker on top.
			this.fadeImage.transform.SetSiblingIndex(FrontCanvas.transform.childCount);
			this.loading.transform.SetSiblingIndex(FrontCanvas.transform.childCount);
			this.forbidAllUIInput.transform.SetSiblingIndex(FrontCanvas.transform.childCount);
		}
		// With a zero sizeDelta the window takes exactly the size of its anchor rectangle. Scale,
		// position and rotation are reset after reparenting.
		newUI.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
		newUI.transform.localScale = Vector3.one;
		newUI.transform.localPosition = Vector3.zero;
		newUI.transform.localRotation = Quaternion.Euler(Vector3.zero);
		return wb;
	}

	/// <summary>
	/// Escape acts only on the last window in NowOpenWindows. Close closes it, and Quit opens a
	/// confirmation before Application.Quit.
	/// </summary>
	protected virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && NowOpenWindows.Count > 0)
		{
			WindowBase wb = NowOpenWindows[NowOpenWindows.Count - 1];
			if (wb.IsCanCloseByBackButton)
			{
				switch (wb.actionByBackButton)
				{
					case ActionByBackButton.Close:
						wb.CloseWindow();
						break;
					case ActionByBackButton.Quit:
						QuitApp();
						break;
				}
				// Runs after the configured action, whether that action was Close, Quit or
				// neither.
				wb.OnClickBackButton();
			}
			else
			{
				wb.OnClickBackButtonCantUse();			
			}
		}
	}

	/// <summary>
	/// Also clears windowPrefabs, so a later Init would register no serialized prefabs. Entries
	/// already destroyed are skipped.
	/// </summary>
	public virtual void ClearAll()
	{
		windowPrefabs = null;
		windowPrefabDic.Clear();

		//UI窗口
		if (NowOpenWindows != null)
		{
			for (int i = 0; i < NowOpenWindows.Count; i++)
			{
				if (NowOpenWindows[i] != null)
					Destroy(NowOpenWindows[i].gameObject);
			}
			NowOpenWindows.Clear();
		}
	}

	void OnDestroy()
	{
		ClearAll();
	}

	private bool IsLocalUIWindow(string _name)
	{
		return UIWindowList.LocalUIWindowNames.Contains(_name);
	}

	/// <summary>
	/// Empty coroutine that subclasses can override to preload windows.
	/// </summary>
	public virtual IEnumerator PrepareWindowCache()
	{
		yield break;
	}

	/// <summary>
	/// The purchase screen opens only after LocalData.IsAgeConfirm is set, either by a yes in the
	/// first TextWindow or by a yes in the AgeConfirmWindow. Once the flag is set, later calls go
	/// straight to OpenPurchaseWindowNow.
	/// </summary>
	public void OpenPurchaseWindow(ObjKind kind)
	{
		if (!LocalData.IsAgeConfirm)
		{
			this.Open<TextWindow>(new ToTextWindowPara("コイン購入初回確認", "あなたのねんれいは\n20さいいじょうですか?", TextWindowType.ButtonYesAndNo, delegate (bool isYes)
				{
					if (isYes)
					{
						LocalData.IsAgeConfirm = true;
						OpenPurchaseWindowNow(kind);
					}
					else
					{
						//20歳以下

						this.Open<AgeConfirmWindow>(new ToAgeConfirmWindowPara(delegate (bool _isYes)
						{
							if (_isYes)
							{
								LocalData.IsAgeConfirm = true;
								OpenPurchaseWindowNow(kind);
							}
						}
						));
					}
				}));
		}
		else
		{ 
			OpenPurchaseWindowNow(kind);
		}
	}

	private void OpenPurchaseWindowNow(ObjKind kind)
	{
		PurchaseManager p = PurchaseManager.instance;
		// If OpenSetting reports failure, nothing opens. On success, credits open
		// MapBuyCoinsWindow, items open MapVipWindow, and any other kind only logs an error.
		p.OpenSetting(kind,  delegate (bool isSuccess){
			if (isSuccess)
			{				
				switch (kind)
				{
					case ObjKind.KIND_CREDIT:
						this.Open<MapBuyCoinsWindow>();						
						break;
					case ObjKind.KIND_ITEM:
						this.Open<MapVipWindow>();						
						break;

					default:
						Debug.LogError("Cant Buy this!");						
						break;
				}				
			}
		});
	}

	/// <summary>
	/// 打开指定kind的教程
	/// </summary>
	public void OpenTutorial(KindTutorial kind, NoParameterDel callback = null ,bool isUpData = true)
	{		
		// IsTutorial returning false means this tutorial is finished, so nothing opens.
		if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial((int)kind))
		{
			Debug.Log("Already Finished Tutorial"+kind.ToString());
			return;
		}		
		Debug.Log("Open Tutorial "+kind.ToString());

		var TutorialWindow = new ToTutorialWindowArg((int)kind, null, null);

		// callback is passed only to the progress request, so it is not run when isUpData is false
		// or local data is in use.
		if (isUpData)
		{
			TutorialWindow.OnCloseAniEnd = delegate ()
			{
				if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData)
				{
					Connections c = new Connections();
					c.RequestUserTutorialProgress(kind, callback);
				}
			};
		}		
		this.Open<PuzzleTutorialWindow>(TutorialWindow);
	}

	//BACKボタンを押したとき、チュートリアル中はゲーム中断ではない
	public void OnClickBackInTutorial()
	{
		var para = new ToTextWindowPara(TITLE_FOR_TUTORIAL, TEXT_FOR_TUTORIAL, TextWindowType.ButtonOK);
		this.Open<TextWindow>(para);

		// Assumes Open just added the TextWindow to the end of the list. If Open returned null
		// because a TextWindow was already open, the last entry can be another window, and that
		// case stops here.
		WindowBase wb = NowOpenWindows[NowOpenWindows.Count - 1];

		if (wb.WindowName != typeof(TextWindow).ToString()){
			Debug.LogError("Miss Getting Window!");
			return;
		}

		// After 2 seconds the window is closed only if it is still the topmost, so a window opened
		// on top in the meantime is left alone.
		StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(2f,delegate(){
			if (wb == NowOpenWindows[NowOpenWindows.Count - 1]) {
				wb.CloseWindow();
			}
		});
	}

	//タイトルの文言修正
	private const string TITLE_FOR_TUTORIAL = "休憩中";
	//何やってるか並びに中断してるかを明確に
	private const string TEXT_FOR_TUTORIAL = "あと少しで\nチュートリアル完了です\nゲームを進めてみましょう";

	private void QuitApp()
	{
		var toText = new ToTextWindowPara("ゲームを終了する", "ゲームを終了しますか？", TextWindowType.ButtonYesAndNo ,delegate () {
			Application.Quit();
		});
		this.Open<TextWindow>(toText);
	}
	
	/// <summary>
	/// Forwards suspend and resume to LocalPushManager.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{	
		if (pauseStatus) {
			SingletonBase<LocalPushManager>.Instance().OnSuspend();
		} else {
			SingletonBase<LocalPushManager>.Instance().OnResume();
		}
	}
}

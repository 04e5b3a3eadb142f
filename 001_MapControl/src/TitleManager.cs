/*
 * Starts the title scene. Awake readies shared managers and, if a sign-in was saved, signs in to
 * Google Play Games. Start builds the title UI, creates a user when none exists, and turns
 * DataManager's last server response state into a dialog whose OK button may open the store page.
 * It then loads the local manifest and plays the title music, and Update lets the main window
 * accept input after a 1.5 s wait.
 */
using UnityEngine;
using UnityEngine.Video;
using System;

public class TitleManager : MonoBehaviour
{
	private TitleMainWindow mainWindow;

	private float titleAniTime = 1.5f;

	void Awake()
	{
		// The title is the first scene: the game's data is made ready here, before anything uses it.
		SingletonDontDestroyMonoBehaviour<InspectorField>.Instance.Init();
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.Init();
		// ログイン状態を取得
		string loginState = PlayerPrefs.GetString(Achivement.LOGIN);
		Debug.Log("GPG TitleManager Login State = " + loginState);
		// ログイン済みならオートログイン
		if (loginState.CompareTo(Achivement.LOGIN) == 0) {
			Debug.Log("GPG Title AutoLogin initializeInstance start!!");
			// ビルダー生成
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build ();
			// 構成初期化
			GooglePlayGames.PlayGamesPlatform.InitializeInstance (config);
			Debug.Log("GPG Activate start!!");
			// PGSを有効化
			GooglePlayGames.PlayGamesPlatform.Activate ();
			// 認証
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					Debug.Log("GPG Authenticate success!!");
				}
			});
		}
		Debug.Log ("app build date !! : " + Application.companyName + "\n");
	}

	void Start()
	{
		// 繰り返し使うオブジェクトの読み込み
		SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.Init();

		// TitleUIManager must be initialized here, before OpenMainWindow, because its static
		// Instance is set only in Init.
		FindObjectOfType<TitleUIManager>().Init();

		//Create new player
		if (!LocalData.IsUserCreated)
		{
			SNSConnect sc = new SNSConnect();
			sc.Init();
			sc.OnNoAccount();
		}
		mainWindow = TitleUIManager.Instance.OpenMainWindow();

		TitleUIManager.Instance.FadeOut();

		string title = string.Empty;
		string message = string.Empty;

		//================================
		if(DataManager.LastResponseState == RESPONSE_STATE.MAINTENENCE)
		{
			title = "メンテナンス";
			//メンテナンス時間送られてきたのを格納したものを表示。
			//strをスプリットしてtitleと分ける。
			string str = SingletonDontDestroyMonoBehaviour<HTTP>.GetInstance().MaintainenceTime.Replace(@"\n", "\n");
			// The text may hold a title and a body split by '@': "Maint@Back soon" gives title
			// "Maint" and message "Back soon". Any other number of parts shows the whole text
			// under the default title.
			string[] strArr = str.Split('@');
			if(strArr.Length == 2)
			{
				title = strArr[0];
				message = strArr[1];
			}
			else
			{
				message = str;
			}

		}
		else if(DataManager.LastResponseState == RESPONSE_STATE.VERSION_UPDATE)
		{
			title = "アップデート報告";
			message = "最新のバージョンに\nアップデートを\nお願いいたします";
		
		}
		else if(DataManager.LastResponseState == RESPONSE_STATE.FORCE_TO_TITLE)
		{
			title = "エラー";
			message = "予期せぬエラーが\n発生しました\nタイトル画面に戻ります";
		}
		//================================
		//引き継ぎしたときにuuidが誰かと被る
		//被った時点でPlayerPrefsを削除して、もう一度始めてもらう
		else if(DataManager.LastResponseState == RESPONSE_STATE.INVALID_UUID)
		{
			title = "引き継ぎ完了";
			message = "この端末のプレイヤー\nデータは、他の端末に\n引き継がれました\n新規にゲームを始めます";
			// Wipes every PlayerPrefs value, including the saved sign-in state, so the player
			// starts over as new.
			PlayerPrefs.DeleteAll();
			Debug.Log("--------Delete Player Info----------");
		}
		//カタログ再ロード
		else if(DataManager.LastResponseState == RESPONSE_STATE.ASSET_BUNDLE_UPDATE)
		{
			title = "データ更新報告";
			message = "最新データがあります\nダウンロードします";
		}
		else if(DataManager.LastResponseState == RESPONSE_STATE.NO_RESPONSE)
		{
			title = "通信エラー";
			message = "タイムアウトしました\n通信環境をご確認の上\n再度お試しください";
		}

		// A dialog opens only when one of the states above has set a title; other states show
		// nothing.
		if(title != string.Empty)
		{
			TitleUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(title, message, TextWindowType.ButtonOK, OnClick_Ok));
		}

		SingletonBase<LocalPushManager>.Instance().OnAppStart();

		SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.LoadLocalManifest(()=>{
			PlayTitleBGM();
		});
	}

	//TextWindowで押すやつ
	private void OnClick_Ok()
	{
		//バージョンが違うからストアにとばして更新してもらう
        if( DataManager.LastResponseState == RESPONSE_STATE.VERSION_UPDATE )
		{
            string url = string.Empty;
            // Android opens the store listing for this app's identifier and iPhone a fixed store
            // page; OK does nothing more for the other states.
            if( Application.platform == RuntimePlatform.Android )
            {
                url = "market://details?id=" + Application.identifier;
            }
            else if( Application.platform == RuntimePlatform.IPhonePlayer )
            {
                url = "https://itunes.apple.com/jp/app/catisland/idYOUR_APP_STORE_ID?mt=8";
            }
            Application.OpenURL(url);

		}
	}



	private static Action<bool>   RegistryDele;
	private static NoParameterDel RegistryIdDele;
	
	void Update()
	{
		//最初一瞬、NoLogin画面を映さないようにしている
		if(titleAniTime > 0f)
		{
			titleAniTime -= Time.deltaTime;
			return;
		}

		if(mainWindow != null && !mainWindow.IsCanIn)
		{
			mainWindow.IsCanIn = true;
		}
	}

	void PlayTitleBGM()
	{
		SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM.Title, false);
		// If SoundManager's AudioSource still has no clip after half a second, the title music is
		// loaded from Resources and played directly.
		StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.5f ,()=>{
			AudioSource source =  SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.GetComponent<AudioSource>();
			if(source.clip == null)
			{
				source.clip = Resources.Load<AudioClip>(@"Sound\" + "bgm_local_Title");
				source.Play ();
				Debug.Log("player loacl bgm");
			}
		});


	}


}

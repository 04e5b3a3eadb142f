/*
 * Wraps the game's server requests into batches. Each public method builds a new ApiPackage,
 * registers one or more ApiDefine endpoints with key/value parameters and a handler that takes a
 * result and an isError flag, then sends the batch through CallAPI. Most handlers cache what they
 * receive in the DataManager singleton, so other code reads fresh data from there. The
 * story-finish, VIP-ticket and title-to-map flows chain batches: a handler in one batch starts the
 * next request. CallAPI is the single route to ApiDataManager. It decides, by response state,
 * whether the package gets the response, an error, or whether the game returns to the title scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class keeps no fields of its own. Calls affect each other only through singletons such as
/// DataManager, LocalData, InspectorField.Values, MapTimeManager and BaseUIManager.
/// </summary>
public class Connections
{
	//!-----------------------------------------------------------------------------------------------
	// マップ関連
	//!-----------------------------------------------------------------------------------------------

	/// <summary>
	/// キャラのストーリー引継ぎ終了.
	/// </summary>
	public int RequestStoryFinish(int story_id, CallbackReceiveList<StoryFinishData> callback)
	{
		// story_finish is not in this first batch. The character and task lists are refreshed
		// first, and the finish request is sent only from the task_list success handler.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<CharacterList>(ApiDefine.character_list, (List<CharacterList> result, bool isError) => {
			if(isError == false)
			{
				// Update_AllTimeData runs only after the new character list has been stored, and
				// only when character_list succeeded.
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.character_list, result);
				MapTimeManager.Instance.Update_AllTimeData();
			}
		});
		//!プレゼント状態更新
		pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
			if(isError == false)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);
				// The caller's callback is passed into the second batch, so it can fire only if
				// task_list succeeded here. On a task_list error, neither story_finish nor the
				// callback is requested. The int returned by the second batch is dropped.
				this.RequestStoryFinishPhase2(story_id, callback);

			}
		});
		// The returned int comes from the first batch only; the chained batch's value is not
		// passed back to the caller.
		return CallAPI(pac);
	}
	//!RequestStoryFinish()の続き.
	private int RequestStoryFinishPhase2(int story_id, CallbackReceiveList<StoryFinishData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// story_finish's result goes straight to the caller's callback, with story_id as its only
		// parameter.
		pac.AddAPI<StoryFinishData>(ApiDefine.story_finish, callback, "story_id", story_id);
		//プレゼント取得総数取得
		pac.AddAPI<int>(ApiDefine.present_count, (int result, bool isError) => {
			if(!isError)
			{
				var presentCount = new PresentCount{ count = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
			}
		});

		//!メッセージ状態が「取得していない」人のみ
		if(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsDataExist<MessageCheckStatusData>() == false 
		   || SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<MessageCheckStatusData>().Status == BottleMailStatus.CantGet)
		{
			// message_check_status is added only when two things hold: no MessageCheckStatusData
			// is cached or its Status is CantGet, and IsGetBottleMail is true. Otherwise the
			// cached status is kept as is.
			if(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsGetBottleMail == true)
			{
				pac.AddAPI<int>(ApiDefine.message_check_status, (int result, bool isError) => {
					if(isError) { return; }
					// The bare int reply is wrapped in MessageCheckStatusData before caching, the
					// same way every message_check_status handler in this class does it.
					var checkStatus = new MessageCheckStatusData{ message_check_status = result };
					SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.message_check_status, checkStatus);
				});
			}
		}

		return CallAPI(pac);
	}
	

	//!マップメニューで必要なデータ取得（引継ぎストーリーベースのニュース、メッセージチェック、ログインボーナス
	public int GetLeftDataInMap(NoParameterDel callback)
	{
		// Refreshes the map menu's side data in one batch. Unlike the launch chain, it ends in the
		// caller's callback and does not go on to the character and item lists.
		ApiPackage pac = new ApiPackage();
		// The message status is fetched only when IsGetBottleMail is true; no cached status is
		// consulted here.
		if(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsGetBottleMail == true)
		{
			pac.AddAPI<int>(ApiDefine.message_check_status, (int result, bool isError) => {
				if(isError) { return; }
				var checkStatus = new MessageCheckStatusData{ message_check_status = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.message_check_status, checkStatus);
			});
		}
		pac.AddAPI<int>(ApiDefine.user_news_count, (int result, bool isError) => {
			if (isError) { return; }
			// CountNews is overwritten only on success; an error leaves the previous count in
			// place.
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.CountNews = result;
		});
		pac.AddAPI<StoryFinishData>(ApiDefine.present_ranking_reward, (List<StoryFinishData> result, bool isError) => {
			// Errors, null replies and empty lists all return early. A previously cached
			// PresentRankingRewardData therefore stays in place when the server sends no rewards
			// this time.
			if (isError || result == null || result.Count == 0) { return; }
			PresentRankingRewardData presentRankingRewardData = new PresentRankingRewardData() { reward = result };
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<PresentRankingRewardData>(presentRankingRewardData);
		});
		
		pac.AddAPI<LoginBonusData>(ApiDefine.login_bonus, (List<LoginBonusData> result, bool isError) => {
			if (!isError) {
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.login_bonus, result);
			}
			// callback runs on success and on error alike, so the caller continues once this reply
			// is handled. The login bonus list is stored only on success.
			callback();
		});
		// With this flag set, a failed batch first hands the error to the package, then CallAPI
		// shows a popup and returns to the title.
		pac.BackToTitlieWhenFailure = true;
		return CallAPI(pac);
	}


	//!-----------------------------------------------------------------------------------------------
	// 機能関連
	//!-----------------------------------------------------------------------------------------------

	/// <summary>
	/// メッセージ送信.
	/// </summary>
	public int RequestMessageSend(string message, int to_user_id, CallbackReceiveOneData<bool> callback)
	{
		// Sends the message addressed to to_user_id. The bool result goes unchanged to the caller,
		// and nothing is cached.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<bool>(ApiDefine.message_send, callback,
		                 "message", message, "to_user_id", to_user_id);
		return CallAPI(pac);
	}

	public int RequestMessageSend(string message, CallbackReceiveOneData<bool> callback)
	{
		// Same endpoint without a recipient; only "message" is sent.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<bool>(ApiDefine.message_send, callback,
			"message", message);
		return CallAPI(pac);
	}

	/// <summary>
	/// キャラクター退会.
	/// </summary>
	public int RequestCharacterReleaseEnd(int chara_id, CallbackReceiveList<RewardInfoData> callback)
	{
		// After character_release_end, refreshes everything the release can change: the character
		// list with time data, the task list, the present count and user info. Only the release
		// result reaches the caller; the rest is cached.
		ApiPackage pac = new ApiPackage();
		//退会キャラ取得
		pac.AddAPI<RewardInfoData>(ApiDefine.character_release_end, callback, "chara_id", chara_id);
		
		//データ更新
		pac.AddAPI<CharacterList>(ApiDefine.character_list, (List<CharacterList> result, bool isError) => {
			// Time data is recomputed only after a successful character list reply has been
			// stored.
			if(isError == false)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.character_list, result);
				MapTimeManager.Instance.Update_AllTimeData();
			}
		});
		//プレゼント状態更新
		pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);			
		});
		//プレゼント総数取得
		pac.AddAPI<int>(ApiDefine.present_count, (int result, bool isError) => {
			if(!isError)
			{
				// present_count arrives as a bare int and is wrapped in PresentCount so
				// DataManager can store it under the present_count key.
				var presentCount = new PresentCount{ count = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
			}
		});
		//コイン更新
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
		});

		return CallAPI(pac);
	}

	/// <summary>
	/// キャラクター誕生演出終了.
	/// </summary>
	public int RequestCharacterAppear(int chara_id, CallbackReceiveOneData<bool> callback)
	{
		// Same refresh set as RequestCharacterReleaseEnd except for the present count. The bool
		// from character_appear goes to the caller.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<bool>(ApiDefine.character_appear, callback, "chara_id", chara_id);
		//データ更新
		pac.AddAPI<CharacterList>(ApiDefine.character_list, (List<CharacterList> result, bool isError) => {
			if(isError == false)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.character_list, result);
				MapTimeManager.Instance.Update_AllTimeData();
			}
		});
		//プレゼント状態更新
		pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);			
		});

		//コイン更新
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
		});

		return CallAPI(pac);
	}

	/// <summary>
	/// プレゼントの中のキャラ.
	/// </summary>
	public int GetPresentCharaReward(CallbackReceiveList<RewardInfoData> callbackCharaReward, CallbackReceiveList<CharacterList> callbackCharaList)
	{
		// Both the reward list and the character list go only to the caller's callbacks. Unlike
		// most methods here, this one does not store the character list in DataManager; only the
		// task list is cached.
		ApiPackage pac = new ApiPackage();
		//退会キャラ取得
		pac.AddAPI<RewardInfoData>(ApiDefine.present_chara_reward, callbackCharaReward);
		//データ更新
		pac.AddAPI<CharacterList>(ApiDefine.character_list, callbackCharaList);
		//プレゼント状態更新
		pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);			
		});
		
		return CallAPI(pac);
	}

    /// <summary>
    /// キャラクター名前変更.
    /// </summary>
    public int RequestCharacterRename(int chara_id, string name, CallbackReceiveOneData<bool> callback)
    {
        // Sends chara_id and name together. A successful follow-up character list is stored and
        // triggers the time data recompute, as after the other character changes.
        ApiPackage pac = new ApiPackage();
        //名前変更
        pac.AddAPI<bool>(ApiDefine.character_rename, callback,
                         "chara_id", chara_id, "name", name);
        //データ更新
        pac.AddAPI<CharacterList>(ApiDefine.character_list, (List<CharacterList> result, bool isError) => {
            if(isError == false)
            {
                SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.character_list, result);
                MapTimeManager.Instance.Update_AllTimeData();
            }
        });
        //プレゼント状態更新
        pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
            if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);			
        });
        return CallAPI(pac);
    }

	/// <summary>
	/// コレクション獲得済み一覧.
	/// </summary>
	public int GetCollectionList(CallbackReceiveList<CollectionListData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// Plain fetch: the collection list goes to the caller without being cached.
		pac.AddAPI<CollectionListData>(ApiDefine.collection_list, callback);
		return CallAPI(pac);
	}


    /// <summary>
    /// 汎用：API接続
    /// </summary>
    public int CallAPI(ApiPackage pac)
    {
		// While IsRecordingAllAPI is on, every package and every raw response packet is appended
		// to lists in InspectorField.Values. A server error also logs a pointer to the last
		// response record.
		if(InspectorField.Values.IsRecordingAllAPI == true)
		{
			InspectorField.Values.ApiPackageRecords.Add(pac);
		}

		if(pac.IsShowLoadingIcon == true)
		{
			// The loading icon is shown only if the package asks for it and BaseUIManager exists
			// when the request is sent.
			if(BaseUIManager.Instance != null) BaseUIManager.Instance.ShowLoadingIcon(true);
		}


		// pac.Param() supplies the request parameters and pac.APIs() the endpoint list. The lambda
		// runs when the request ends, with the request event and the packet.
		return SingletonMonoBehaviour<ApiDataManager>.GetInstance().FetchApi_UseDicParam(pac.Param(), (req, packet) => { 
			
			//取得したパケットの記録を残す
			if(InspectorField.Values.IsRecordingAllAPI == true)
			{
				// The handler works in a fixed order: record the packet, store the last response
				// state, hide the icon, then branch on the outcome. UpdateLastResponseState runs
				// for every reply, whatever its state.
				InspectorField.Values.ApiResponseRecords.Add(packet);
			}
			
			//大本となる最新のレスポンズ状態を登録
			UpdateLastResponseState(packet); 
			
			//API処理終了した場合、Loadingを消す
			if(pac.IsShowLoadingIcon == true)
			{
				// Hidden before any branch, so the error and title-return paths clear the icon
				// too.
				BaseUIManager.Instance.ShowLoadingIcon(false);
			}
			
			//Requestが正常終了した場合
			if (req == HTTP_REQUEST_EVENT.COMPLETE) 
			{
				// ServerTime is refreshed before the response is handed to the package. Handlers
				// that read ServerTime.CulculatedNow, such as the event sorting in
				// GetDataInMapFirst, therefore see this reply's time.
				UpdateServerTime(packet);
				// The package gets the raw response text with isError false.
				pac.OnReceiveFromServer((string)packet.response, false);
				
			}
			//エラーが発生した場合
			else
			{		
				// An ASSET_BUNDLE_UPDATE state reached while the Title scene is active is handled
				// like a normal reply. The same state in any other scene falls through to
				// IsForceToTitle.
				if(IsNeedDLAssetBundle(packet) == true)
				{
					UpdateServerTime(packet);
					// Server time is updated here as well, because this path hands the response to
					// the package just as the success path does.
					pac.OnReceiveFromServer((string)packet.response, false);				
				}
				else if(IsForceToTitle(packet) == true)
				{
					// The forced return passes false, so no popup is shown. The package is not
					// called on this path, so none of its handlers, and no chained phase, run for
					// this reply.
					BackToTitlieWhenFailure(false);
				}
				else
				{
					if(InspectorField.Values.IsRecordingAllAPI == true)
					{
						// Only logs when recording is on, pointing at ApiResponseRecords, where
						// this packet was just appended.
						Debug.LogError("server error : see the last record in 'ApiResponseRecords' !! ");
					}
					
					// Every other failure hands the package an empty string with isError true, so
					// the handlers take their error paths.
					pac.OnReceiveFromServer(String.Empty, true);		

					// The title return with a popup follows only for packages that set
					// BackToTitlieWhenFailure; other packages leave recovery to their handlers.
					if(pac.BackToTitlieWhenFailure == true) BackToTitlieWhenFailure();
					
				}
			}
		}, pac.APIs());
    }

	private bool IsNeedDLAssetBundle(HTTPPacket packet)
	{
		// Both conditions must hold: the state is ASSET_BUNDLE_UPDATE, and SceneSwitch reports the
		// Title scene.
		if(packet.ResponseState == RESPONSE_STATE.ASSET_BUNDLE_UPDATE && SceneSwitch.Instance.NowScene == SceneSwitch.SceneID.Title)
		{
			return true;

		}

		return false;
	}

	private bool IsForceToTitle(HTTPPacket packet)
	{
		// Six response states count as forced returns. ASSET_BUNDLE_UPDATE is on the list, but it
		// is checked after IsNeedDLAssetBundle, so it forces a return only outside the Title
		// scene. A NO_RESPONSE packet lands here too and goes to the title without a popup instead
		// of reaching the package's error handlers.
		if(    packet.ResponseState == RESPONSE_STATE.MAINTENENCE
			|| packet.ResponseState == RESPONSE_STATE.VERSION_UPDATE
			|| packet.ResponseState == RESPONSE_STATE.FORCE_TO_TITLE
			|| packet.ResponseState == RESPONSE_STATE.INVALID_UUID
			|| packet.ResponseState == RESPONSE_STATE.NO_RESPONSE
			|| packet.ResponseState == RESPONSE_STATE.ASSET_BUNDLE_UPDATE)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 新規ユーザー作成.
	/// </summary>
	public int CreateNewUser(int sex, CallbackReceiveOneData<UserInit> callback)
	{		
		// Creates the user with sex as its only parameter. The same batch caches a fresh
		// TitleInitData from title_init.
		ApiPackage pac = new ApiPackage();
		//新規ユーザー作成
		pac.AddAPI<UserInit>(ApiDefine.user_init, callback, "sex", sex);

		//タイトルDataの更新(初期チュートリアル中用)
		pac.AddAPI<TitleInitData>(ApiDefine.title_init, (TitleInitData result, bool isError) => {
			if (isError) { return; }
			// TitleInitData is stored only on success; an error leaves any earlier copy in place.
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData(result);
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// ユーザー情報取得.
	/// </summary>
	public int GetUserInfo(CallbackReceiveOneData<UserInfo> callback, bool isShowLoadingIcon = true)
	{
		// The caller can turn off the loading icon for this request; it is on by default.
		ApiPackage pac = new ApiPackage();
		pac.IsShowLoadingIcon = isShowLoadingIcon;
		pac.AddAPI<UserInfo>(ApiDefine.user_info, callback);

		return CallAPI(pac);
	}

	/// <summary>
	/// ユーザー情報取得 + ステージデータ.
	/// </summary>
	public	int GetUserInfoAndStageList(CallbackReceiveOneData<UserInfo> callback)
	{
		// UserInfo goes only to the caller, while the stage list is cached and split by category.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<UserInfo>(ApiDefine.user_info, callback);
		pac.AddAPI<StageList>(ApiDefine.stage_list, (List<StageList> datas, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.stage_list, datas);
				// Both slots are reset to new, empty StageList objects before the scan. A category
				// missing from the reply therefore leaves an empty StageList, not null and not the
				// previous entry. GetDataInMapFirst resets to null instead.
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MainStageData = new StageList();
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SuddenStageData = new StageList();
				if(datas != null && datas.Count > 0)
				{
					for(int i = 0; i < datas.Count; i++)
					{
						// Later entries win. For categories [1, 2, 1], MainStageData ends as the
						// third entry and SuddenStageData as the second. Any other category value
						// is ignored.
						if(datas[i].category == 1)
						{
							SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MainStageData = datas[i];
						}
						else if(datas[i].category == 2)
						{
							SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SuddenStageData = datas[i];
						}
					}
				}
			}
		});
		return CallAPI(pac);	
	}

	/// <summary>
	/// ユーザー情報取得 + プレゼントポップアップ表示.
	/// </summary>
	public	int GetUserInfoAndPresentCount()
	{
		// Takes no callback; its results only update the cached UserInfo and PresentCount.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
			}
		});
		//プレゼントポップアップ
		pac.AddAPI<int>(ApiDefine.present_count, (int result, bool isError) => {
			if(!isError)
			{
				var presentCount = new PresentCount{ count = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
			}
		});
		
		return CallAPI(pac);	
	}


	//!-----------------------------------------------------------------------------------------------
	// 初期化関連
	//!-----------------------------------------------------------------------------------------------

	/// <summary>
	/// タイトルで必要なデータ取得.
	/// </summary>
	public int GetDataInTitle(CallbackReceiveOneData<UserInfo> callback)
	{
		// Starts the launch chain: title_init, then GetDataInMapFirst, then
		// GetDataFirstInMapPhase2 and/or GetDataFirstInMapPhase3, whose user_info reply finally
		// reaches callback. The returned int belongs to this first request only.
		ApiPackage pac = new ApiPackage();
		//ペアリング用Data
		pac.AddAPI<TitleInitData>(ApiDefine.title_init, (TitleInitData result, bool isError) => {
			// The map data chain starts only after title_init succeeds; a failure goes to the caller.
			if (isError) { callback(null, true); return; }
			// TitleInitData is stored before the next batch is started.
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData(result);
			GetDataInMapFirst(callback);
		});
		// The icon stays off here, and each later phase of the chain also sets IsShowLoadingIcon
		// to false.
		pac.IsShowLoadingIcon = false;
		return CallAPI(pac);
	}
		
	/// <summary>
	/// マップトップで最初に必要なデータ取得.
	/// </summary>
	public int GetDataInMapFirst(CallbackReceiveOneData<UserInfo> callback)
	{
		// Which phase runs next depends on tutorial state. If LocalData.IsDoAllTutorial is already
		// true, the event_info_list handler starts Phase2. Otherwise the user_tutorial_status
		// handler chooses between Phase2 and Phase3.
		ApiPackage pac = new ApiPackage();
		//タイトル遷移済み(キャラ確認、名前変更）に更新
		pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> list, bool isError) => {
			// On error the task list is simply not refreshed; the rest of the batch carries on.
			if(isError){return;}
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, list);
		});
		//ステージ情報
		pac.AddAPI<StageList>(ApiDefine.stage_list, (List<StageList> datas, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.stage_list, datas);
				// The slots are reset to null here, not to empty StageList objects as in
				// GetUserInfoAndStageList, so readers get null when a category is missing from
				// this reply.
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MainStageData = null;
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SuddenStageData = null;
				// Same last-wins scan. With categories [2, 3], SuddenStageData becomes the first
				// entry and MainStageData stays null.
				if(datas != null && datas.Count > 0)
				{
					for(int i = 0; i < datas.Count; i++)
					{
						if(datas[i].category == 1)
						{
							SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MainStageData = datas[i];
						}
						else if(datas[i].category == 2)
						{
							SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SuddenStageData = datas[i];
						}
					}
				}
			}
		});
		//健康管理用のチェック
		pac.AddAPI<SchedulerData>(ApiDefine.scheduler, (SchedulerData result, bool isError) => {
			if (isError) {return;}
			// SchedulerData is cached only on success.
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<SchedulerData>(result);
		});
			
		//現在イベント取得(
		pac.AddAPI<EventInfoListData>(ApiDefine.event_info_list, (List<EventInfoListData> result, bool isError) => {
			// Requested with event_status 0. The reply is cached whole and also split into
			// CurrentEventDatas and PastEventDatas, which are rebuilt from empty lists on each
			// reply.
			if(!isError)
			{
				// Only a successful reply moves the chain on. After sorting, this handler starts
				// Phase2 when LocalData.IsDoAllTutorial is true, so an event_info_list error stops
				// the chain for users who have finished all tutorials.
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.event_info_list, result);
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.CurrentEventDatas = new List<EventInfoListData>();
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PastEventDatas = new List<EventInfoListData>();
				// now comes from the cached ServerTime, which CallAPI refreshed from this same
				// response before handing it on. This line expects a ServerTime to be cached.
				DateTime now = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<ServerTime>().CulculatedNow;
				if(result != null && result.Count > 0)
				{
					for(int i = 0; i < result.Count; i++)
					{
						// Events are sorted by play_status. Values 1 and 3 go to current, 2 and 4
						// go to past, 0 is decided by the info window, and any other value is left
						// out of both lists.
						EventInfoListData data = result[i];
						//現在開催中又は、予告中のイベントを格納
						if(data.play_status == 1 || data.play_status == 3)
						{
							SingletonDontDestroyMonoBehaviour<DataManager>.Instance.CurrentEventDatas.Add(data);
						}
						//過去のイベントを格納
						else if(data.play_status == 2 || data.play_status == 4)
						{
							SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PastEventDatas.Add(data);
						}
						else if(data.play_status == 0)
						{							
							// Both bounds are inclusive: an event whose info_end equals now is
							// still current. info_start and info_end must match
							// MapTimeManager.TIME_FORMAT, or ParseExact throws.
							if(DateTime.ParseExact(data.info_start, MapTimeManager.TIME_FORMAT, null) <= now
							   && DateTime.ParseExact(data.info_end, MapTimeManager.TIME_FORMAT, null) >= now)
							{
								SingletonDontDestroyMonoBehaviour<DataManager>.Instance.CurrentEventDatas.Add(data);
							}
							else
							{
								// A status-0 event outside its window, whether before or after it,
								// is filed as past.
								SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PastEventDatas.Add(data);
							}
						}
					}
				}
				//キャラ確認、名前変更のチェック　＋　取得したいデータまとめて締める
				if(LocalData.IsDoAllTutorial == true) GetDataFirstInMapPhase2(callback);
			}
		}, "event_status", 0);	

		//!未実行のチュートリアル取得
		if(LocalData.IsDoAllTutorial == false)
		{
			// Added only while LocalData says tutorials remain. The reply is an int list, cached
			// as TutorialStatusData before the next phase is chosen.
			pac.AddAPI<int>(ApiDefine.user_tutorial_status, (List<int> result, bool isError) => {
				if (isError) { return; }
				var tutorialStatus = new TutorialStatusData { status = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<TutorialStatusData>(tutorialStatus);

				// An empty list sets LocalData.IsDoAllTutorial to true and runs Phase2, the same
				// path a user who had already finished would take.
				if(result.Count == 0)
				{
					LocalData.IsDoAllTutorial = true;
					GetDataFirstInMapPhase2(callback);
				}
				else if(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsFirstTutorial() != 0)
				{
					// When IsFirstTutorial() is non-zero, Phase2 is skipped and Phase3 runs
					// directly. Message status, news count, ranking rewards and the login bonus
					// are then not fetched in this chain.
					GetDataFirstInMapPhase3(callback);
				}
				else
				{
					// Otherwise the chain takes the full path through Phase2.
					GetDataFirstInMapPhase2(callback);
				}
			});
		}
			
		// Any failure in this batch hands the error to the package and then returns to the title
		// with a popup.
		pac.BackToTitlieWhenFailure = true;	
		pac.IsShowLoadingIcon = false;
		return CallAPI(pac);					
	}
		
	//!GetDataInMapFirst()の続き.
	int GetDataFirstInMapPhase2(CallbackReceiveOneData<UserInfo> callback)
	{
		// Fetches message status (only when IsGetBottleMail is true), the news count, ranking
		// rewards and the login bonus, then starts Phase3 from the login_bonus handler.
		ApiPackage pac = new ApiPackage();
		//!メッセージ状態が「取得していない」人のみ
		if(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsGetBottleMail == true)
		{
			// Only IsGetBottleMail is checked here; no cached MessageCheckStatusData is consulted,
			// unlike in RequestStoryFinishPhase2.
			pac.AddAPI<int>(ApiDefine.message_check_status, (int result, bool isError) => {
				if(isError) { return; }
				var checkStatus = new MessageCheckStatusData{ message_check_status = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.message_check_status, checkStatus);
			});
		}

		//新着ニュース件数
		pac.AddAPI<int>(ApiDefine.user_news_count, (int result, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.CountNews = result;
		});
		pac.AddAPI<StoryFinishData>(ApiDefine.present_ranking_reward, (List<StoryFinishData> result, bool isError) => {
			// Same early return as in GetLeftDataInMap: empty or missing rewards leave the cache
			// unchanged.
			if (isError || result == null || result.Count == 0) { return; }
			PresentRankingRewardData presentRankingRewardData = new PresentRankingRewardData() { reward = result };
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<PresentRankingRewardData>(presentRankingRewardData);
		});
		
		pac.AddAPI<LoginBonusData>(ApiDefine.login_bonus, (List<LoginBonusData> result, bool isError) => {
			if (!isError) {
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.login_bonus, result);
			}
			// Phase3 is started whether login_bonus succeeded or failed. A failed batch still goes
			// on to the title return set by the flag below.
			GetDataFirstInMapPhase3(callback);
		});
		pac.BackToTitlieWhenFailure = true;	
		pac.IsShowLoadingIcon = false;		
		return CallAPI(pac);
	}

	//!Phase2の続き
	int GetDataFirstInMapPhase3(CallbackReceiveOneData<UserInfo> callback)
	{
		// Final stage. Character, item, payment-item and collection lists are cached, and the
		// caller's callback receives user_info directly.
		ApiPackage pac = new ApiPackage();

		//複数取得可能なデータList
		pac.AddAPI<CharacterList>(ApiDefine.character_list, (List<CharacterList> lst, bool isError) => {
			// The character list is stored, but unlike the other character refreshes,
			// MapTimeManager's time data is not recomputed here.
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList<CharacterList>(ApiDefine.character_list, lst);
		});
		pac.AddAPI<PlayerItem>(ApiDefine.item_list, (List<PlayerItem> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.item_list, result); 
		});
		pac.AddAPI<PaymentListItemData>(ApiDefine.payment_list_item_stage, (List<PaymentListItemData> list, bool isError) => {
			if (isError) { return; }
			// Payment items and collections are stored with SetDataList, by type, without an
			// ApiDefine key.
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<PaymentListItemData>(list);
		});
		pac.AddAPI<CollectionListData>(ApiDefine.collection_list, (List<CollectionListData> result, bool isError) => {
			if(isError == false)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<CollectionListData>(result); 

			}
		});
		//ユーザー情報の取得
		pac.AddAPI<UserInfo>(ApiDefine.user_info, callback);
		// A failure in this last batch also returns to the title; the caller's user_info callback
		// gets the error through the package before that happens.
		pac.BackToTitlieWhenFailure = true;	
		pac.IsShowLoadingIcon = false;			
		return CallAPI(pac);					
	}
		
	//! ユーザー所属キャラクター取得　再ペアリング用
	public int GetUserCharacter(CallbackReceiveList<CharacterList> callback)
	{
		// The character list goes only to the caller, while the task list is cached.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<CharacterList>(ApiDefine.character_list, callback);
		//プレゼント状態更新
		pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);			
		});

		return CallAPI(pac);
	}

	//!-----------------------------------------------------------------------------------------------

	/// <summary>
	/// 通信エラーでタイトルへ戻る.
	/// </summary>
	private void BackToTitlieWhenFailure(bool isShowPopup = true)
	{
		// When IsBack() is true, the scene switches to Title at once, with no popup or fade.
		if(BaseUIManager.Instance.IsBack() == true)
		{
			SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Title);
		}
		else if(isShowPopup == true)
		{
			//表示できてなけれりゃ、エラーポップアップ表示
			BaseUIManager.Instance.Open<TextWindow>(new ToTextWindowPara("通信失敗", "タイトルに戻ります。", TextWindowType.ButtonOK, ()=> { 
				// After the player presses OK, the screen fades, and the scene change runs in
				// FadeIn's callback.
				BaseUIManager.Instance.FadeIn(()=> { SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Title);} ); 
			}));
		}
		else
		{
			// Without a popup, as for forced returns from CallAPI, the screen fades and then
			// switches.
			BaseUIManager.Instance.FadeIn(()=> { SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Title);} );
		}
	}

	/// <summary>
	/// サーバーの時間取得.
	/// </summary>
	void UpdateServerTime(HTTPPacket packet)
	{
		//API "server_date_time" を更新する
		IDictionary packetDic = (IDictionary)MiniJSON.Json.Deserialize(packet.response.ToString());
		// Each call re-parses the whole response with MiniJSON, and the two timestamps are read as
		// strings by key.
		string serverDateTimeStr = Data.Utility.CastChildWith<string>(packetDic, "server_date_time");
		string scheduleChangeTimeStr = Data.Utility.CastChildWith<string>(packetDic, "schedule_change_time");
		// Both strings must match MapTimeManager.TIME_FORMAT. ParseExact with a null provider uses
		// the current culture and throws on a mismatch, and the exception leaves the CallAPI
		// handler before the package sees the response.
		var serverTimeData = new ServerTime(DateTime.ParseExact(serverDateTimeStr, MapTimeManager.TIME_FORMAT, null), DateTime.ParseExact(scheduleChangeTimeStr, MapTimeManager.TIME_FORMAT, null) );
		// Stored under update_server_time; this is the ServerTime that GetDataInMapFirst's event
		// sorting reads.
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.update_server_time, serverTimeData);
	}

	/// <summary>
	/// ユーザプロフィール更新
	/// </summary>
	/// <param name="name_type">Name type.</param>
	/// <param name="name_value">Name value.</param>
	/// <param name="canbatch_id">Canbatch identifier.</param>
	/// <param name="callback">Callback.</param>
	public int RequestUserProfileUpDate(int name_type, string name_value, int canbatch_id, CallbackReceiveOneData<bool> callback)
	{
		// The three overloads differ only in which profile fields they send. Each passes the
		// update's bool to the caller and recaches UserInfo in the same batch.
		ApiPackage pac = new ApiPackage();
		//ユーザプロフィール更新
		pac.AddAPI<bool>(ApiDefine.user_profile_update, callback,
		                 "name_type", name_type, "name_value", name_value, "canbatch_id", canbatch_id);
		//ユーザー情報取得
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
			}
		});
		return CallAPI(pac);
	}
	public int RequestUserProfileUpDate(int name_type, string name_value, CallbackReceiveOneData<bool> callback)
	{
		// Sends name_type and name_value without canbatch_id.
		ApiPackage pac = new ApiPackage();
		//ユーザプロフィール更新
		pac.AddAPI<bool>(ApiDefine.user_profile_update, callback,
			"name_type", name_type, "name_value", name_value);
		//ユーザー情報取得
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
			}
		});
		return CallAPI(pac);
	}
	public int RequestUserProfileUpDate(int canbatch_id, CallbackReceiveOneData<bool> callback)
	{
		// Sends only canbatch_id.
		ApiPackage pac = new ApiPackage();
		//ユーザプロフィール更新
		pac.AddAPI<bool>(ApiDefine.user_profile_update, callback,
			"canbatch_id", canbatch_id);
		//ユーザー情報取得
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
			}
		});
		return CallAPI(pac);
	}
	/// <summary>
	/// 広告リワードゲット
	/// </summary>
	/// <returns>The advertise reward.</returns>
	/// <param name="callback">Callback.</param>
	public int RequestAdvertiseReward(int taskid, CallbackReceiveList<RewardInfoData> callback)
	{
		// category and event_id are fixed to ADCategory.KIND_CREDIT and ADEventId.INIT; only
		// task_id varies. The rewards go to the caller, and UserInfo is recached.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<RewardInfoData>(ApiDefine.receive_ad_reward, callback,
		                           "category", (int)ADCategory.KIND_CREDIT, "event_id",(int) ADEventId.INIT, "task_id", taskid);
		//ユーザー情報取得
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
			}
		});
		return CallAPI(pac);
	}


	/// <summary>
	/// 最後に通知があったレスポンスを個別扱いでもデータに記録する
	/// </summary>
	/// <param name="packet"> </param>
	void UpdateLastResponseState(HTTPPacket packet)
	{
		// ASSET_BUNDLE_UPDATE is stored as NORMAL when DataManager.UseAssetBundle is false, so
		// code reading LastResponseState does not see bundle updates while asset bundles are off.
		// Every other state, errors included, is stored as received.
		if(packet.ResponseState == RESPONSE_STATE.ASSET_BUNDLE_UPDATE)
		{
			if(SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UseAssetBundle == false)
			{
				DataManager.LastResponseState = RESPONSE_STATE.NORMAL;
			}
			else
			{
				DataManager.LastResponseState = packet.ResponseState;
			}
		}
		else
		{
			DataManager.LastResponseState = packet.ResponseState;
		}
	}


	//!-----------------------------------------------------------------------------------------------
	// チュートリアル関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// チュートリアル消化状態、終了.
	/// </summary>
	public int RequestUserTutorialProgress(KindTutorial tutorial_id, NoParameterDel callback = null)
	{
		// Reports tutorial_id as done and, if the server answers true, removes it from the cached
		// status list.
		ApiPackage pac = new ApiPackage();

		pac.AddAPI<bool>(ApiDefine.user_tutorial_progress, (bool result, bool isError) => {
			if (isError) { return; }
			if (result) {
				//終わったチュートリアルを削除
				List<int> list = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<TutorialStatusData>().status;
				// Remove drops only the first match and does nothing if the id is absent. It acts
				// on the list object that GetData returned.
				list.Remove((int)tutorial_id);
				TutorialStatusData tutorial = new TutorialStatusData { status = list };
				// The edited list is wrapped in a new TutorialStatusData and stored under
				// user_tutorial_status.
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData<TutorialStatusData>(ApiDefine.user_tutorial_status, tutorial);
			}
			// callback is optional. It runs after any successful reply, whether result is true or
			// false, and is not called on error.
			if (callback != null) callback();
		}, "tutorial_id", (int)tutorial_id);
		return CallAPI(pac);
	}

	//!-----------------------------------------------------------------------------------------------
	// ほしぼし交換関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// メッセージ受信.
	/// </summary>
	public int GetMessageReceive(CallbackReceiveOneData<MessageReceiveData> callback)
	{
		// Receives messages for the caller, then refreshes the message status and present count in
		// the same batch.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<MessageReceiveData>(ApiDefine.message_receive, callback);
		pac.AddAPI<int>(ApiDefine.message_check_status, (int result, bool isError) => {
			if(isError) { return; }
			var checkStatus = new MessageCheckStatusData{ message_check_status = result };
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.message_check_status, checkStatus);
		});
		// Uses the shared CallbackPresentCount method instead of a lambda; it caches the count the
		// same way as the inline present_count handlers.
		pac.AddAPI<int>(ApiDefine.present_count, CallbackPresentCount);
		return CallAPI(pac);
	}

	/// <summary>
	/// Wraps the count in PresentCount; an error leaves the cached count untouched.
	/// </summary>
	void CallbackPresentCount(int result, bool isError)
	{
		if (!isError) {
			var presentCount = new PresentCount{ count = result };
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
		}
	}

	//!-----------------------------------------------------------------------------------------------
	// ガチャ関連LogiBonusのみでプレゼントBOX開封通知はGetLeftDataInMapを呼ぶこと
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// //title_init接続のみ.
	/// </summary>
	public int ConnectionInTitle(NoParameterDel callback = null)
	{
		// Sends only title_init and does not store its data. callback runs on success and on
		// error.
		ApiPackage pac = new ApiPackage();
		//パスワードエラー時のために、title_initのみ叩く
		pac.AddAPI<TitleInitData>(ApiDefine.title_init, (TitleInitData data, bool isError) => {
			if (callback != null) callback();
		});
		// The loading icon is forced on here, unlike in GetDataInTitle.
		pac.IsShowLoadingIcon = true;
		return CallAPI(pac);
	}

	//!-----------------------------------------------------------------------------------------------
	// イベント関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// イベント一覧.
	/// </summary>
	public int GetEventInfoList(int event_status, CallbackReceiveList<EventInfoListData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// event_status is passed through unchanged, and the list goes to the caller uncached.
		pac.AddAPI<EventInfoListData>(ApiDefine.event_info_list, callback, "event_status", event_status);
		return CallAPI(pac);
	}

	/// <summary>
	/// イベント情報.
	/// </summary>
	public int GetEventInfo(int event_id, CallbackReceiveOneData<EventInfoData> callback, EventType type = EventType.BigEvent)
	{
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<EventInfoData>(ApiDefine.event_info, callback, "event_id", event_id);
		// Ranking rewards are fetched and cached only for EventType.SmallEvent; the default,
		// BigEvent, sends event_info alone.
		if (type == EventType.SmallEvent) {
			pac.AddAPI<EventRankingRewardData>(ApiDefine.event_ranking_reward, (List<EventRankingRewardData> result, bool isError) => {
				if (!isError) {
					SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.event_ranking_reward, result);
				}
			}, "event_id", event_id);
		}
		return CallAPI(pac);
	}

	/// <summary>
	/// イベント途中参加.
	/// </summary>
	public int RequestEventPaymentPast(int event_id, CallbackReceiveOneData<bool> callback)
	{
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<bool>(ApiDefine.event_payment_past, callback, "event_id", event_id);
		// After joining, the list for event_status 2 replaces PastEventDatas as a whole, without
		// the sorting done in GetDataInMapFirst.
		pac.AddAPI<EventInfoListData>(ApiDefine.event_info_list, (List<EventInfoListData> result, bool isError) => {
			if(!isError) {
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.PastEventDatas = result;
			}
		}, "event_status", 2);
		return CallAPI(pac);
	}

	/// <summary>
	/// イベントスコアランキング.
	/// </summary>
	public int GetRankingSetEvent(int event_id, CallbackReceiveOneData<RankingSetEventData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// The ranking data goes straight to the caller; nothing is cached.
		pac.AddAPI<RankingSetEventData>(ApiDefine.ranking_set_event, callback, "event_id", event_id);
		return CallAPI(pac);
	}

	//!-----------------------------------------------------------------------------------------------
	// N+関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// ガチャ予告画面用.
	/// </summary>
	public int GetFriendList(NoParameterDel callback)
	{
		ApiPackage pac = new ApiPackage();
		// callback is called only when friend_list succeeds; on error the caller is not notified.
		pac.AddAPI<FriendListData>(ApiDefine.friend_list, (List<FriendListData> result, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.friend_list, result);
			callback();
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// N+フレンド画面 ハートプレゼント.
	/// </summary>
	public int RequestPresentHeart(List<int> target_user_id_list, CallbackReceiveList<int> callbackH, CallbackReceiveList<FriendListData> callbackF)
	{
		ApiPackage pac = new ApiPackage();
		// target_user_id_list is sent as a list value. callbackH gets the int list and callbackF
		// the refreshed friend list; neither is cached here.
		pac.AddAPI<int>(ApiDefine.present_heart, callbackH, "target_user_id_list", target_user_id_list);
		pac.AddAPI<FriendListData>(ApiDefine.friend_list, callbackF);
		return CallAPI(pac);
	}

	/// <summary>
	/// N+フレンド画面 ハートリクエスト.
	/// </summary>
	public int RequestRequestHeart(List<int> target_user_id_list, CallbackReceiveList<int> callbackH, CallbackReceiveList<FriendListData> callbackF)
	{
		ApiPackage pac = new ApiPackage();
		// Same shape as RequestPresentHeart, with request_heart as the first endpoint.
		pac.AddAPI<int>(ApiDefine.request_heart, callbackH, "target_user_id_list", target_user_id_list);
		pac.AddAPI<FriendListData>(ApiDefine.friend_list, callbackF);
		return CallAPI(pac);
	}

	//!-----------------------------------------------------------------------------------------------
	// マスターデータ関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// マスターデータ.
	/// </summary>
	public int GetAllMasterData(NoParameterDel onGet)
	{
		// Caches four master tables. onGet is called only from the master_stage handler and only
		// when it succeeds, so it is tied to that table alone.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<MasterTask>(ApiDefine.master_task, (List<MasterTask> datas, bool isError) => {
			if (isError) { return; }
			if (datas != null && datas.Count > 0) Debug.LogError(datas[0]);
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.master_task, datas);
		});
		pac.AddAPI<MasterCharacter>(ApiDefine.master_character, (List<MasterCharacter> datas, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.master_character, datas);
		});
		pac.AddAPI<MasterItem>(ApiDefine.master_item, (List<MasterItem> datas, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.master_item, datas);
		});
		pac.AddAPI<MasterStage>(ApiDefine.master_stage, (List<MasterStage> datas, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.master_stage, datas);
			if (onGet != null) {
				onGet();
			}
		});
		return CallAPI(pac);
	}

	//!-----------------------------------------------------------------------------------------------
	// プレゼント関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// プレゼント受け取り一覧.
	/// </summary>
	public int GetPresentList(CallbackReceiveList<PresentListData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// The present list goes to the caller uncached.
		pac.AddAPI<PresentListData>(ApiDefine.present_list, callback);
		return CallAPI(pac);
	}

	/// <summary>
	/// プレゼント受け取り.
	/// </summary>
	public int RequestPresentReceive(PresentListData data, CallbackReceiveList<PresentReceiveData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// kind and id come from the chosen PresentListData. The batch also refreshes the present
		// count, item list and collection list.
		pac.AddAPI<PresentReceiveData>(ApiDefine.present_receive, callback,
		                               "kind", data.kind, "id", data.id);
		pac.AddAPI<int>(ApiDefine.present_count, (int result, bool isError) => {
			if (!isError) {
				var presentCount = new PresentCount{ count = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
			}
		});
		// The item list is stored by key with UpdateDataList here, but by type with SetDataList in
		// RequestPresentReciveAll.
		pac.AddAPI<PlayerItem>(ApiDefine.item_list, (List<PlayerItem> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.item_list, result); 
		});
		//キャラクターコレクション一覧取得
		pac.AddAPI<CollectionListData>(ApiDefine.collection_list, (List<CollectionListData> result, bool isError) => {
			if(isError == false)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<CollectionListData>(result); 
				
			}
		});	
		return CallAPI(pac);
	}
	/// <summary>
	/// プレゼント受け取り全て受け取り.
	/// </summary>
	public int RequestPresentReciveAll(CallbackReceiveList<PresentReceiveData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// Receives every present in one request, with the same follow-up refreshes as
		// RequestPresentReceive.
		pac.AddAPI<PresentReceiveData>(ApiDefine.present_receive_all, callback);
		pac.AddAPI<int>(ApiDefine.present_count, (int result, bool isError) => {
			if (!isError) {
				var presentCount = new PresentCount{ count = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
			}
		});
		pac.AddAPI<PlayerItem>(ApiDefine.item_list, (List<PlayerItem> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList(result); 
		});
		//キャラクターコレクション一覧取得
		pac.AddAPI<CollectionListData>(ApiDefine.collection_list, (List<CollectionListData> result, bool isError) => {
			if(isError == false)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<CollectionListData>(result); 
				
			}
		});	
		return CallAPI(pac);
	}

	/// <summary>
	/// プレゼント取得総数.
	/// </summary>
	public int GetPresentCount(NoParameterDel callback)
	{
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<int>(ApiDefine.present_count, (int result, bool isError) => {
			if (!isError) {
				var presentCount = new PresentCount{ count = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
				// callback runs only after the count is cached, and never on error.
				callback();
			}
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// プレゼント取得総数ポップアップ.
	/// </summary>
	public int GetPresentPopupInfo(CallbackReceiveList<RewardInfoData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// The popup rewards go to the caller, and the count is cached.
		pac.AddAPI<RewardInfoData>(ApiDefine.present_popup_info, callback);
		pac.AddAPI<int>(ApiDefine.present_count, (int result, bool isError) => {
			if (!isError) {
				var presentCount = new PresentCount{ count = result };
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.present_count, presentCount);
			}
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// プレゼント受取済み一覧.
	/// </summary>
	public int GetPresentReceivedList(CallbackReceiveList<PresentListData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// The received list goes to the caller uncached.
		pac.AddAPI<PresentListData>(ApiDefine.present_received_list, callback);
		return CallAPI(pac);
	}

	//!-----------------------------------------------------------------------------------------------
	// ステージパズル関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// パズルステージ挑戦開始.
	/// </summary>
	public int PuzzleStart(StageList stage, List<Item> useItem, CallbackReceiveOneData<PuzzleStart> callback)
	{
        // When the device reports network reachability, one heart is taken off the cached UserInfo
        // before the request is sent; with no network the cache is left alone. A later user_info
        // refresh, such as the one in PuzzleFinish, replaces this local value.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
			UserInfo user = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>();
			user.heart -= 1;
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, user);
		}
		ApiPackage pac = new ApiPackage();
		// The "hash" parameter is a fixed prefix plus Time.timeSinceLevelLoad as text, so it
		// differs between calls made at different times in the level.
		pac.AddAPI<PuzzleStart>(ApiDefine.puzzle_start, callback,
		                        "category", stage.category,
		                        "event_id", stage.event_id, 
		                        "stage_id", stage.stage_id,
		                        "hash", "zxczxcz" + Time.timeSinceLevelLoad.ToString());
		Dictionary<string, object> itemlist = new Dictionary<string, object>();
		Dictionary<string, object> item = new Dictionary<string, object>();
		itemlist["item_list"] = item;
		// Each of the four item slots is sent as 1 if the item is in useItem and 0 otherwise. For
		// example, useItem = [Shovel, SkillGaugeMax] gives {"1":1,"2":0,"3":0,"4":1} under
		// "item_list".
		item["1"] = useItem.Contains(Item.SkillGaugeMax) ? 1 : 0;
		item["2"] = useItem.Contains(Item.ColorBombDeploy) ? 1 : 0;
		item["3"] = useItem.Contains(Item.LineBombDeploy) ? 1 : 0;
		item["4"] = useItem.Contains(Item.Shovel) ? 1 : 0;
		// item_use_multi's bool result is ignored; the item_list refresh that follows it is what
		// updates the cache.
		pac.AddAPI<bool>(ApiDefine.item_use_multi, (bool b, bool isError) => { }, itemlist);
		pac.AddAPI<PlayerItem>(ApiDefine.item_list, (List<PlayerItem> list, bool isError) => {
			if (!isError) {
				// The item list is replaced by type through SetDataList, only on success.
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<PlayerItem>(list);
			}
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// パズルステージ挑戦終了.
	/// </summary>
	public int PuzzleFinish(int category, int event_id, int stage_id, int play_result, int score, int rest_value, int combo,
							List<int> item, List<int> piece_color, List<int> piece_type,
	                        NoParameterDel callback)
	{
		ApiPackage pac = new ApiPackage();
		// Parameters are built as a dictionary, so item, color and type lists go out as arrays,
		// with color and type nested under "piece".
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["category"] = category;
		param["event_id" ] = event_id;
		param[ "stage_id"] =  stage_id;
		param[ "play_result"] = play_result;
		param[ "score" ] = score;
		param["rest_value"] = rest_value;
		param[ "combo" ] = combo;
		param[ "item" ] = item.ToArray();
		Dictionary<string, object> piece = new Dictionary<string, object>();
		piece["color"] = piece_color.ToArray();
		piece["type"] = piece_type.ToArray();
		param["piece"] = piece;
		// The PuzzleFinish result is cached, not passed to the caller.
		pac.AddAPI<PuzzleFinish>( ApiDefine.puzzle_finish, (PuzzleFinish p, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<PuzzleFinish>(p);
		}, param);
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo u, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData<UserInfo>(ApiDefine.user_info, u);
			// callback takes no arguments and fires only after user_info succeeds. It is not
			// called on error, and the failure flag below then returns to the title.
			callback();
		});
		pac.AddAPI<StageList>(ApiDefine.stage_list, (List<StageList> list, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.stage_list, list);
		});
		// Any failed part of this batch leads to the title-return popup after the package has had
		// the error.
		pac.BackToTitlieWhenFailure = true;
		return CallAPI(pac);
	}

	/// <summary>
	/// コインステージコンティニュー
	/// </summary>
	/// <param name="callback">Callback.</param>
	public int PuzzleContinue(StageList stage, int continue_count , CallbackReceiveOneData<PuzzleContinue> callback)
	{
		ApiPackage pac = new ApiPackage();
		// continue_count is sent as given. continue_hash is a fixed prefix plus the time since the
		// level loaded.
		pac.AddAPI<PuzzleContinue>(ApiDefine.puzzle_continue, callback,
		                        	"category", stage.category,
		                        	"event_id", stage.event_id, 
		                        	"stage_id", stage.stage_id,
		                           "continue_count", continue_count,
		                           "continue_hash", "hash#4" + Time.timeSinceLevelLoad.ToString());

		//ユーザー情報取得
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo u, bool isError) => {
			// UserInfo is recached only on success; the caller hears only through the
			// puzzle_continue callback.
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData<UserInfo>(ApiDefine.user_info, u);
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// アイテム購入.
	/// </summary>
	public int BuyItem(Item item, CallbackReceiveOneData<bool> callback)
	{
		ApiPackage pac = new ApiPackage();
		// shop_item_id is the Item value cast to int.
		pac.AddAPI<bool>(ApiDefine.payment_item, callback, "shop_item_id", (int)item);
		pac.AddAPI<PlayerItem>(ApiDefine.item_list, (List<PlayerItem> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList(result); 
		});
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo info, bool isError) => {
			if(!isError)
			{
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, info);
			}
		});

		return CallAPI(pac);

	}

	/// <summary>
	/// パズル中使用アイテム.
	/// </summary>
	public int UseItemInPuzzle(NoParameterDel callback)
	{
		ApiPackage pac = new ApiPackage();
		pac.IsShowLoadingIcon = false;
		// Always uses one Shovel and ignores the bool result, with the loading icon turned off for
		// this batch.
		pac.AddAPI<bool>(ApiDefine.item_use, (bool n, bool isError) => { } , "item_id", (int)Item.Shovel, "num", 1);
		pac.AddAPI<PlayerItem>(ApiDefine.item_list, (List<PlayerItem> result, bool isError) => {
			if(isError == false) {
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList(result); 
				// callback fires only after the item list has been cached successfully.
				callback();
			}
		});

		return CallAPI(pac);

	}

	//!-----------------------------------------------------------------------------------------------
	// ガチャ関連
	//!-----------------------------------------------------------------------------------------------
	/// <summary>
	/// キャラクター解放(ガチャ).
	/// </summary>
	public int RequestPaymentCharacter(int chara_id, CallbackReceiveOneData<bool> callback)
	{
		ApiPackage pac = new ApiPackage();
		// Only the payment_character bool reaches the caller. The character list, task list and
		// UserInfo are cached, without a time data recompute.
		pac.AddAPI<bool>(ApiDefine.payment_character, callback, "chara_id", chara_id);
		pac.AddAPI<CharacterList>(ApiDefine.character_list, (List<CharacterList> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.character_list, result);
		});
		pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
			if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);			
		});
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo result, bool isError) => {
			if (isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, result);
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// ハート全回復(ガチャ).
	/// </summary>
	public int RequestPaymentHeartAll(CallbackReceiveOneData<bool> callback)
	{
		ApiPackage pac = new ApiPackage();
		// Only the bool reaches the caller; UserInfo is recached.
		pac.AddAPI<bool>(ApiDefine.payment_heart_all, callback);
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo result, bool isError) => {
			if (isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, result);
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// ポイント一覧.
	/// </summary>
	public int GetPaymentListCredit(CallbackReceiveList<PaymentListCreditData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// The credit list goes to the caller uncached.
		pac.AddAPI<PaymentListCreditData>(ApiDefine.payment_list_credit, callback);
		return CallAPI(pac);
	}

	/// <summary>
	/// ポイント購入.
	/// </summary>
	public int RequestPayment(string receipt, CallbackReceiveOneData<PaymentData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// The one-argument overload sends a receipt to payment_apple. The two-argument one adds a
		// signature and goes to payment_google.
		pac.AddAPI<PaymentData>(ApiDefine.payment_apple, callback, "receipt", receipt);
		return CallAPI(pac);
	}
	public int RequestPayment(string receipt, string signature, CallbackReceiveOneData<PaymentData> callback)
	{
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<PaymentData>(ApiDefine.payment_google, callback, "receipt", receipt, "signature", signature);
		return CallAPI(pac);
	}

	/// <summary>
	/// 通貨一覧.
	/// </summary>
	public int GetPaymentListFiat(CallbackReceiveList<PaymentListCreditData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// Calls payment_list_item_fiat but reads its rows as PaymentListCreditData.
		pac.AddAPI<PaymentListCreditData>(ApiDefine.payment_list_item_fiat, callback);
		return CallAPI(pac);
	}

	/// <summary>
	/// アイテム+通貨 購入.
	/// </summary>
	public int RequestPaymentItem(string receipt, CallbackReceiveOneData<PaymentData> callback)
	{
		ApiPackage pac = new ApiPackage();
		// Receipt only, sent to payment_apple_item; the signature overload below uses
		// payment_google_item.
		pac.AddAPI<PaymentData>(ApiDefine.payment_apple_item, callback, "receipt", receipt);
		return CallAPI(pac);
	}
	/// <summary>
	/// アイテム+通貨 購入.
	/// </summary>
	public int RequestPaymentItem(string receipt, string signature, CallbackReceiveOneData<PaymentData> callback)
	{
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<PaymentData>(ApiDefine.payment_google_item, callback, "receipt", receipt, "signature", signature);
		return CallAPI(pac);
	}

	/// <summary>
	/// VIP チケット使用.
	/// </summary>
	public int RequestVipTicketUse(int vip_ticket_id, NoParameterDel callback)
	{
		ApiPackage pac = new ApiPackage();
		// The ticket result is cached on success, then the second batch is started with the
		// is_character flag of its first entry.
		pac.AddAPI<VipTicketUseData>(ApiDefine.vip_ticket_use, (List<VipTicketUseData> result, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<VipTicketUseData>(result);

			// result[0] is read, so a successful reply is expected to hold at least one entry. The
			// second batch's return value is dropped.
			RequestVipTicketUsePhase2(callback, result[0].is_character);

		}, "vip_ticket_id", vip_ticket_id);

		//The LogiBonus having been updated is obtained, when it is only in the title.
		pac.AddAPI<LoginBonusData>(ApiDefine.login_bonus, (List<LoginBonusData> result, bool isError) => {
			// The login bonus is cached only on success, and this handler calls no callback.
			if (!isError) {
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.login_bonus, result);
			}
		});
		return CallAPI(pac);
	}
	int RequestVipTicketUsePhase2(NoParameterDel callback, bool isUpdateChara)
	{
		ApiPackage pac = new ApiPackage();
		// The character list, with the time data recompute, and the task list are refreshed only
		// when the ticket reported is_character.
		if(isUpdateChara) {
			pac.AddAPI<CharacterList>(ApiDefine.character_list, (List<CharacterList> result, bool isError) => {
				if(isError == false)
				{
					SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.character_list, result);
					MapTimeManager.Instance.Update_AllTimeData();
				}
			});
			pac.AddAPI<TaskListData>(ApiDefine.task_list, (List<TaskListData> result, bool isError) => {
				if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateDataList(ApiDefine.task_list, result);			
			});
		}
		
		pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo result, bool isError) => {
			if (isError) { return; }
			SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, result);
			// callback fires only when user_info succeeds, which ends the VIP flow.
			callback();
		});
		return CallAPI(pac);
	}

	/// <summary>
	/// コイン・スターのみ更新.
	/// </summary>
	public int RequestPaymentUpdate(ObjKind kind, CallbackReceiveOneData<UserInfo> callback)
	{
		// The credit price list is refreshed only for ObjKind.KIND_CREDIT. UserInfo goes straight
		// to the caller without being cached.
		ApiPackage pac = new ApiPackage();
		//credit
		if(kind == ObjKind.KIND_CREDIT) {
			pac.AddAPI<PaymentListCreditData>(ApiDefine.payment_list_credit, (List<PaymentListCreditData> result, bool isError) => {
				if (isError) { return; }
				SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<PaymentListCreditData>(result);
			});
		}
		//ユーザー情報
		pac.AddAPI<UserInfo>(ApiDefine.user_info, callback);
		return CallAPI(pac);
	}



    //!-----------------------------------------------------------------------------------------------
    // 引継ぎ関連
    //!-----------------------------------------------------------------------------------------------

    /// <summary>
    /// SNS登録(Facebookログイン)
    /// </summary>
    public int RequestSNSRegister(string access_token, string access_token_secret, long person_id, string name, CallbackReceiveOneData<bool> callback)
	{
		// Sends type 2 with the token pair, a long person_id and name.
		ApiPackage pac = new ApiPackage();
		//引継ぎ登録
		pac.AddAPI<bool>(ApiDefine.sns_register, callback,
            "type", 2, "access_token", access_token, "access_token_secret", access_token_secret, "person_id", person_id, "name", name);
        return CallAPI(pac);
	}

	public int RequestSNSRegister(string access_token, string expire, string person_id, CallbackReceiveOneData<bool> callback)
	{
		// Sends TypeTransferWay.TWITTER as type, with expire and a string person_id, and no name.
		ApiPackage pac = new ApiPackage();
		//引継ぎ登録
		pac.AddAPI<bool>(ApiDefine.sns_register, callback,
			"type", (int)TypeTransferWay.TWITTER, "access_token", access_token, "expire", expire, "person_id", person_id);
		return CallAPI(pac);
	}

    /// <summary>
    /// SNS解除(Twitterログイン, Facebookログイン)
    /// </summary>
    public int RequestSNSRemove(TypeTransferWay type, CallbackReceiveOneData<bool> callback)
    {
        // The enum value is sent as an int, and the bool goes to the caller.
        ApiPackage pac = new ApiPackage();
        //引き継ぎ解除
        pac.AddAPI<bool>(ApiDefine.sns_remove, callback,
            "type", (int)type);
        return CallAPI(pac);
    }

    //!-----------------------------------------------------------------------------------------------
    // タスク関連
    //!-----------------------------------------------------------------------------------------------

    public int GetTaskList(CallbackReceiveList<TaskListData> callback)
    {
        // The task list goes to the caller uncached.
        ApiPackage pac = new ApiPackage();
        pac.AddAPI<TaskListData>(ApiDefine.task_list, callback);
        return CallAPI(pac);
    }

	public int RequestTaskStart(int category, int event_id, int task_id, int payment_type, CallbackReceiveOneData<bool> callback)
	{
		ApiPackage pac = new ApiPackage();

		// When category is KIND_TUTORIAL and IsTutorial(4) is true, progress for tutorial 4 is
		// added to the same batch ahead of task_start, and 4 is removed from the cached list if
		// the server answers true.
		if (category == (int)TaskCategory.KIND_TUTORIAL && SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsTutorial(4) == true)
		{
			pac.AddAPI<bool>(ApiDefine.user_tutorial_progress, (bool result, bool isError) => {
				if (isError) { return; }
				if (result) {
					//終わったチュートリアルを削除
					List<int> list = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<TutorialStatusData>().status;
					list.Remove(4);
					TutorialStatusData tutorial = new TutorialStatusData { status = list };
					// Stored with SetData, not under the user_tutorial_status key that
					// RequestUserTutorialProgress uses.
					SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<TutorialStatusData>(tutorial);
				}
			}, "tutorial_id", 4);
		}
		pac.AddAPI<bool>(ApiDefine.task_start, callback,
		                "category", category, "event_id", event_id, "task_id",  task_id);
		// UserInfo is refreshed only when payment_type is 1.
		if (payment_type == 1) {
			pac.AddAPI<UserInfo>(ApiDefine.user_info, (UserInfo result, bool isError) => {
				if(isError == false) SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UpdateData(ApiDefine.user_info, result);
			});
		}
		return CallAPI(pac);
	}

	public int RequestTransferAccountCreate(string account, string passwd, string passwd_confirm, CallbackReceiveOneData<bool> callback)
	{
		// The three strings are passed through unchecked, and the bool goes to the caller.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<bool>(ApiDefine.transfer_account_create, callback,
		                                 "account", account, "passwd", passwd, "passwd_confirm", passwd_confirm);
		return CallAPI(pac);
	}

	public int RequestTransferAccountEdit(string account, string account_before, string passwd, CallbackReceiveOneData<bool> callback)
	{
		// Sends the new and previous account with the password; nothing is cached.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<bool>(ApiDefine.transfer_account_edit, callback,
		                                 "account", account, "account_before", account_before, "passwd", passwd);
		return CallAPI(pac);
	}

	public int RequestTransferPasswdEdit(string passwd, string passwd_confirm, string passwd_before, CallbackReceiveOneData<bool> callback)
	{
		// Sends the new password twice along with the previous one; nothing is cached.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<bool>(ApiDefine.transfer_passwd_edit, callback,
		                                 "passwd", passwd, "passwd_confirm", passwd_confirm, "passwd_before", passwd_before);
		return CallAPI(pac);
	}

	public int RequestTransferDo(TypeTransferWay type, string account, string passwd, CallbackReceiveOneData<TransferData> callback)
	{
		// The account-and-password overload returns TransferData to the caller; nothing is cached.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<TransferData>(ApiDefine.transfer_do, callback, "type", (int)type, "account", account, "passwd", passwd);
		return CallAPI(pac);
	}

	public int RequestTransferDo(TypeTransferWay type, string person_id, CallbackReceiveOneData<TransferData> callback)
	{
		// This overload sends person_id instead of an account and password.
		ApiPackage pac = new ApiPackage();
		pac.AddAPI<TransferData>(ApiDefine.transfer_do, callback, "type", (int)type, "person_id", person_id);
		return CallAPI(pac);
	}


}

/*
 * Builds a fixed set of game data and stores it in the DataManager singleton. Load calls one
 * private builder per data type and passes each result to DataManager. Some builders read back
 * data set earlier in the same Load, so the call order matters. Several values are random or
 * stamped relative to the current time, so results differ from run to run. GetTestPuzzleFinish is
 * a separate static builder that Load does not call.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalDataLoader : MonoBehaviour {

	/// <summary>
	/// Seven flags, all false by default. As a serialized public field the list can be resized in
	/// the Inspector. LoadBottleMailData reads index 3, so the list needs at least four entries.
	/// </summary>
	[Header( "[0]->猫占い, [1]->ボトルメール" )]
	public List<bool> isLoginBonus = new List<bool> { false, false, false, false, false, false, false };
	public bool IsSkipTutorial = false;
	public EventType EventTypeDebug = EventType.BigEvent;

	public void Load()
	{
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<CatData>( LoadCatData() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<UserInfo>( LoadUserInfo() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<GoodsData>( LoadGoodsData() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<TaskListData>( LoadTaskListData() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<CharacterList>( LoadCharacterList() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<EventInfoData>( LoadEventInfoData() );
		// Must stay after the EventInfoData call above, because its builder indexes the first two
		// entries of that list.
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<EventInfoListData>( LoadEventInfoListData() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<PresentListData>( LoadPresentListData() );
		// Needs the UserInfo set above for the player's own ranking row.
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<RankingSetEventData>( LoadRankingSetEventData() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<LoginBonusData>( LoadLoginBonusData() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<BottleMailData>( LoadBottleMailData() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<PresentReceiveData>( LoadPresentReceiveData() );
		// Counts the PresentListData list set above, which gives 20 with the current builder.
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetData<PresentCount>( LoadPresentCount() );
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<PlayerItem>( LoadPlayerItem() );

		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SetDataList<MasterArea>( LoadMasterArea() );

		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MainStageData = new StageList
		{
			category = 1,
			event_id = 1,
			stage_id = 1
		};
		SingletonDontDestroyMonoBehaviour<DataManager>.Instance.SuddenStageData = new StageList
		{
			category = 2,
			event_id = 1,
			stage_id = 1
		};
	}

	/// <summary>
	/// Yields 20 areas with ids 1 to 20; name and to_task_id keep their defaults.
	/// </summary>
	private List<MasterArea> LoadMasterArea()
	{
		List<MasterArea> list = new List<MasterArea>();

		for( int i = 0; i < 20; ++i )
		{
			list.Add( new MasterArea
			{
				id = i + 1,
			} );
		}

		return list;
	}

	/// <summary>
	/// Four items with obj_id 2, 3, 4 and 1, in that order; the other fields keep their defaults.
	/// </summary>
	private List<PlayerItem> LoadPlayerItem()
	{
		return new List<PlayerItem>
		{
			new PlayerItem
			{
				obj_id = 2,
			},
			new PlayerItem
			{
				obj_id = 3,
			},
			new PlayerItem
			{
				obj_id = 4,
			},
			new PlayerItem
			{
				obj_id = 1,
			},
		};
	}

	/// <summary>
	/// Produces 12 cats with ids 0 to 11. Pass i adds ids 3i, 3i+1 and 3i+2 with the ways NONE,
	/// MISSION and STORE; for example, i = 1 gives ids 3, 4 and 5.
	/// </summary>
	private List<CatData> LoadCatData()
	{
		List<CatData> l = new List<CatData>();

		for( int i = 0; i < 4; ++i )
		{
			CatData data = new CatData();
			data.id = i * 3;
			data.method = GetWays.NONE;
			data.name = "Mike";
			data.profile = data.name;
			l.Add( data );
			CatData data2 = new CatData();
			data2.id = i * 3 + 1;
			data2.method = GetWays.MISSION;
			data2.name = "Kuro";
			data2.profile = data.name;
			l.Add( data2 );
			CatData data3 = new CatData();
			data3.id = i * 3 + 2;
			data3.method = GetWays.STORE;
			data3.name = "Siro";
			data3.profile = data.name;
			l.Add( data3 );
		}

		return l;
	}

	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound. So each run gives heart 0 to 4, star
	/// 1 to 99, coin 1 to 9999 and chara_level_bonus 0 to 99. The heart recovery time is 1000
	/// seconds before now, in the yyyy-MM-dd HH:mm:ss form used across these builders.
	/// </summary>
	private UserInfo LoadUserInfo()
	{
		return new UserInfo
		{
			user_id = 65,
			name_type = 0,
			sex = 0,
			user_name = "あなた",
			chara_level_bonus = Random.Range( 0, 100 ),
			heart = Random.Range( 0, 5 ),
			star = Random.Range( 1, 100 ),
			coin = Random.Range( 1, 10000 ),
			login_date = "2017-07-11 14:44:29",
			last_heart_recover_date = System.DateTime.Now.AddSeconds( -1000 ).ToString( "yyyy-MM-dd HH:mm:ss" ),
			crypted_user_id = "L48M8",
		};
	}

	/// <summary>
	/// Six goods with ids 2, 5, 8, 11, 14 and 17. Each price is the id times 100, so from 200 up to
	/// 1700.
	/// </summary>
	private List<GoodsData> LoadGoodsData()
	{
		List<GoodsData> goodsList = new List<GoodsData>();

		for( int i = 0; i < 6; ++i )
		{
			GoodsData data = new GoodsData();

			data.kind = 0;
			data.id = i * 3 + 2;
			data.prise = data.id * 100;

			goodsList.Add( data );
		}

		return goodsList;
	}

	/// <summary>
	/// Two passes of four entries give eight tasks, with the same category, event and task ids
	/// repeated in both passes. Main tasks differ between passes only in cost: 1, then 2.
	/// </summary>
	private List<TaskListData> LoadTaskListData()
	{
		List<TaskListData> l = new List<TaskListData>();

		for( int i = 0; i < 2; ++i )
		{
			TaskListData d = new TaskListData();
			d.category = ( int )TaskCategoryDefine.CATEGORY.MAIN;
			d.event_id = 1;
			d.task_id = 1;
			d.title = "小川沿いに花を植える";
			d.payment_type = ( int )PaymentDefine.PAYMENT_TYPE.CREDIT;
			d.cost = i + 1;
			d.end_date = string.Empty;
			d.can_progress = false;

			l.Add( d );

			d = new TaskListData();
			d.category = ( int )TaskCategoryDefine.CATEGORY.SUDDEN;
			d.event_id = 101;
			d.task_id = 1;
			d.title = "新鮮な魚を送る\n黒猫タロウ";
			d.payment_type = 2;
			d.cost = 0;
			// Sudden tasks get a deadline relative to now, 155 and 70 minutes ahead, while main
			// tasks leave end_date empty. In each pair the first entry has can_progress false and
			// the second true.
			d.end_date = System.DateTime.Now.AddMinutes( 155 ).ToString( "yyyy-MM-dd HH:mm:ss" );
			d.can_progress = false;

			l.Add( d );

			d = new TaskListData();
			d.category = ( int )TaskCategoryDefine.CATEGORY.MAIN;
			d.event_id = 1;
			d.task_id = 2;
			d.title = "小川沿いに木を植える";
			d.payment_type = ( int )PaymentDefine.PAYMENT_TYPE.CREDIT;
			d.cost = i + 1;
			d.end_date = string.Empty;
			d.can_progress = true;

			l.Add( d );

			d = new TaskListData();
			d.category = ( int )TaskCategoryDefine.CATEGORY.SUDDEN;
			d.event_id = 102;
			d.task_id = 1;
			d.title = "新鮮な魚を送る\n白猫タマ";
			d.payment_type = 2;
			d.cost = 0;
			d.end_date = System.DateTime.Now.AddMinutes( 70 ).ToString( "yyyy-MM-dd HH:mm:ss" );
			d.can_progress = true;

			l.Add( d );
		}

		return l;
	}

	/// <summary>
	/// Returns four characters: two possessed, one on trial and one limited.
	/// </summary>
	private List<CharacterList> LoadCharacterList()
	{
		List<CharacterList> list = new List<CharacterList>();

		CharacterList chara = new CharacterList();
		chara.master_id = ( int )MasterDataDefine.CAT_ID.SIRO;
		chara.name = "シロ";
		chara.status = ( int )IPossessionAndRelease.STATUS.POSSESSION;
		chara.level = 1;
		chara.exp = 20;
		chara.release_end = string.Empty;
		chara.appear_end = string.Empty;
		chara.time_schedule = ( int )LotteryDefine.CATEGORY.NON_LIMIT;

		list.Add( chara );

		chara = new CharacterList();
		chara.master_id = 5;
		chara.name = "クロ";
		chara.status = ( int )IPossessionAndRelease.STATUS.POSSESSION;
		chara.level = 2;
		chara.exp = 20;
		chara.release_end = string.Empty;
		chara.appear_end = string.Empty;
		chara.time_schedule = ( int )LotteryDefine.CATEGORY.NON_LIMIT;

		list.Add( chara );

		chara = new CharacterList();

		CharacterList chara1 = new CharacterList();
		chara1.master_id = ( int )MasterDataDefine.CAT_ID.MIKE;
		chara1.status = ( int )IPossessionAndRelease.STATUS.TRIAL;
		chara1.name = "ミケ";
		chara1.level = 1;
		chara1.exp = 20;
		// Only the trial character gets a release end, 1000 seconds from now; the others leave it
		// empty.
		chara1.release_end = System.DateTime.Now.AddSeconds( 1000 ).ToString( "yyyy-MM-dd HH:mm:ss" );
		chara1.appear_end = string.Empty;
		chara1.time_schedule = ( int )LotteryDefine.CATEGORY.NON_LIMIT;

		list.Add( chara1 );

		CharacterList chara2 = new CharacterList();
		chara2.master_id = 2;
		chara2.status = ( int )IPossessionAndRelease.STATUS.LIMIT;
		chara2.name = "クロ";
		chara2.level = 15;
		chara2.exp = 20;
		chara2.release_end = string.Empty;
		chara2.appear_end = string.Empty;
		// The limited character is the only entry scheduled as PLATINUM instead of NON_LIMIT.
		chara2.time_schedule = ( int )LotteryDefine.CATEGORY.PLATINUM;

		list.Add( chara2 );

		return list;
	}

	/// <summary>
	/// Both events share id 100. The first is random and time-bound; the second has empty dates,
	/// type 0 and a cost of 300.
	/// </summary>
	private List<EventInfoData> LoadEventInfoData()
	{
		List<EventInfoData> l = new List<EventInfoData>();
		EventInfoData e = null;
		Reward reward = null;

		e = new EventInfoData();
		e.id = 100;
		// Random.Range( 1, 3 ) returns 1 or 2, so type is 10 or 20.
		e.type = Random.Range( 1, 3 ) * 10;
		e.name = "猫イベント";
		// The play window runs from now to 70 hours ahead. The info window opens 70 hours ago and
		// closes 100 hours ahead, so it encloses the play window.
		e.from_date = System.DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" );
		e.to_date = System.DateTime.Now.AddHours( 70 ).ToString( "yyyy-MM-dd HH:mm:ss" );
		e.info_start = System.DateTime.Now.AddHours( -70 ).ToString( "yyyy-MM-dd HH:mm:ss" );
		e.info_end = System.DateTime.Now.AddHours( 100 ).ToString( "yyyy-MM-dd HH:mm:ss" );
		e.banner = "sample";
		e.cost = 0;
		e.next_stage = new StageList()
		{
			category = (int) StageType.Boss1,
			event_id = e.id,
			stage_id = 2,
		};
		e.reward = new List<Reward>();
		// Rule, clear flag and reward tiers are filled only when the type casts to BigEvent or
		// Ranking. Any other value leaves reward as an empty list and rule unset.
		switch( ( EventType ) e.type )
		{
			case EventType.BigEvent:
				e.rule = @"全20ステージをクリアして報酬をGETしよう！";
				e.is_clear = true;
				e.current_reward_point = 9;

				// Each Reward spans from before_reward_point to next_reward_point. Here the tiers
				// are 0 to 4 and 4 to 9, holding 10 and 30 of currency obj_id 2, and
				// current_reward_point 9 sits at the end of the second tier.
				reward = new Reward();
				reward.is_next_reward = false;
				reward.before_reward_point = 0;
				reward.next_reward_point = 4;
				reward.next_reward_obj = new List<NextRewardObj>
				{
					new NextRewardObj
					{
						event_id = 3,
						reward_id = 1,
						reward_number = 1,
						obj_kind = ( int )RewardKind.CURRENCY,
						obj_id = 2,
						obj_value = 10,
					},

				};
				e.reward.Add( reward );

				reward = new Reward();
				reward.is_next_reward = false;
				reward.before_reward_point = 4;
				reward.next_reward_point = 9;
				reward.next_reward_obj = new List<NextRewardObj>
				{
					new NextRewardObj
					{
						event_id = 3,
						reward_id = 1,
						reward_number = 1,
						obj_kind = ( int )RewardKind.CURRENCY,
						obj_id = 2,
						obj_value = 30,
					},

				};
				e.reward.Add( reward );
				break;
			case EventType.Ranking:
				e.rule = "花火ブロックをたくさん消して\nランキング上位を目指せ！";
				e.is_clear = false;
				e.current_reward_point = 5;

				// Ranking tiers are 0 to 10 and 10 to 20. current_reward_point 5 falls inside the
				// first tier, which is the one flagged is_next_reward.
				reward = new Reward();
				reward.is_next_reward = true;
				reward.before_reward_point = 0;
				reward.next_reward_point = 10;
				reward.next_reward_obj = new List<NextRewardObj>
				{
					new NextRewardObj
					{
						event_id = 3,
						reward_id = 1,
						reward_number = 1,
						obj_kind = ( int )RewardKind.CURRENCY,
						obj_id = 2,
						obj_value = 10,
					},

				};
				e.reward.Add( reward );

				reward = new Reward();
				reward.is_next_reward = false;
				reward.before_reward_point = 10;
				reward.next_reward_point = 20;
				reward.next_reward_obj = new List<NextRewardObj>
				{
					new NextRewardObj
					{
		                event_id = 3,
		                reward_id = 1,
		                reward_number = 1,
						obj_kind = ( int )RewardKind.CURRENCY,
						obj_id = 2,
						obj_value = 30,
					},

				};
				e.reward.Add( reward );
				break;
			default:
				break;
		}
		e.cost = 0;

		l.Add( e );

		e = new EventInfoData();
		e.id = 100;
		e.type = 0;
		e.name = "猫イベント";
		e.from_date = string.Empty;
		e.to_date = string.Empty;
		e.info_start = string.Empty;
		e.info_end = string.Empty;
		e.banner = "sample";
		e.cost = 300;
		e.next_stage = new StageList()
		{
			category = (int) StageType.Boss1,
			event_id = e.id,
			stage_id = 2,
		};
		e.reward = new List<Reward>();
		e.rule = @"全20ステージをクリアして報酬をGETしよう！";
		e.is_clear = false;
		// current_reward_point 2 falls in the first tier, 0 to 4, which is the one marked
		// is_next_reward.
		e.current_reward_point = 2;

		reward = new Reward();
		reward.is_next_reward = true;
		reward.before_reward_point = 0;
		reward.next_reward_point = 4;
		reward.next_reward_obj = new List<NextRewardObj>
		{
			new NextRewardObj
			{
				event_id = 3,
				reward_id = 1,
				reward_number = 1,
						obj_kind = ( int )RewardKind.CURRENCY,
						obj_id = 2,
						obj_value = 10,
			},

		};
		e.reward.Add( reward );

		reward = new Reward();
		reward.is_next_reward = false;
		reward.before_reward_point = 4;
		reward.next_reward_point = 9;
		reward.next_reward_obj = new List<NextRewardObj>
		{
			new NextRewardObj
			{
				event_id = 3,
				reward_id = 1,
				reward_number = 1,
						obj_kind = ( int )RewardKind.CURRENCY,
						obj_id = 2,
						obj_value = 30,
			},

		};
		e.reward.Add( reward );
		l.Add( e );

		return l;
	}

	/// <summary>
	/// Copies summary fields from the EventInfoData list in DataManager, which needs at least two
	/// entries or the indexing throws. The result has seven rows. The first comes from the first
	/// event with status Until. Then the second event appears with During, Expired and BeforeStart
	/// in each of two passes.
	/// </summary>
	private List<EventInfoListData> LoadEventInfoListData()
	{
		List<EventInfoListData> l = new List<EventInfoListData>();

		EventInfoListData m = null;
		List<EventInfoData> eventlist = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<EventInfoData>();
		m = new EventInfoListData();
		m.id = eventlist[0].id;
		m.type = eventlist[0].type;
		m.name = eventlist[0].name;
		m.from_date = eventlist[0].from_date;
		m.to_date = eventlist[0].to_date;
		m.info_start = eventlist[0].info_start;
		m.info_end = eventlist[0].info_end;
		m.cost = eventlist[0].cost;
		m.banner = eventlist[0].banner;
		m.play_status = (int) PlayStatus.Until;
		l.Add( m );

		for( int i = 0; i < 2; ++i )
		{
			//開催中
			m = new EventInfoListData();
			m.id = eventlist[1].id;
			m.type = eventlist[1].type;
			m.name = eventlist[1].name;
			m.from_date = eventlist[1].from_date;
			m.to_date = eventlist[1].to_date;
			m.info_start = eventlist[1].info_start;
			m.info_end = eventlist[1].info_end;
			m.cost = eventlist[1].cost;
			m.banner = eventlist[1].banner;
			m.play_status = (int) PlayStatus.During;
			l.Add( m );

			//開放済み
			m = new EventInfoListData();
			m.id = eventlist[1].id;
			m.type = eventlist[1].type;
			m.name = eventlist[1].name;
			m.from_date = eventlist[1].from_date;
			m.to_date = eventlist[1].to_date;
			m.info_start = eventlist[1].info_start;
			m.info_end = eventlist[1].info_end;
			m.cost = eventlist[1].cost;
			m.banner = eventlist[1].banner;
			m.play_status = (int) PlayStatus.Expired;
			l.Add( m );

			//開催前
			m = new EventInfoListData();
			m.id = eventlist[1].id;
			m.type = eventlist[1].type;
			m.name = eventlist[1].name;
			m.from_date = eventlist[1].from_date;
			m.to_date = eventlist[1].to_date;
			m.info_start = eventlist[1].info_start;
			m.info_end = eventlist[1].info_end;
			m.cost = eventlist[1].cost;
			m.banner = eventlist[1].banner;
			m.play_status = ( int ) PlayStatus.BeforeStart;
			l.Add( m );
		}

		return l;
	}

	/// <summary>
	/// Each of ten passes adds one kind 1 and one kind 4 present, 20 in all, with ids 708 to 727.
	/// Kind 1 gets even ids and kind 4 odd ids; for example, i = 3 gives 714 and 715.
	/// </summary>
	private List<PresentListData> LoadPresentListData()
	{
		List<PresentListData> l = new List<PresentListData>();

		PresentListData pD = new PresentListData();
		for( int i = 0; i < 10; ++i )
		{
			//コイン
			pD = new PresentListData()
			{
				id = 708 + i * 2,
				kind = 1,
				type = 3,
				expired_flag = 0,
				from_user_id = 1,
				user_id = 65,
				status = 0,
				obj = new ObjData
				{
					obj_kind = 110,
					obj_id = 1,
					obj_value = 5,
				},
				title = "ストーリー閲覧報酬",
				comment = "ストーリー閲覧報酬です。",
				from_date = "2017-07-20 12:17:38",
				to_date = "2017-09-18 12:17:38",
				insert_date = "2017-07-20 12:17:38",
				update_date = "2017-07-20 12:17:38",
			};
			l.Add( pD );

			//魚
			pD = new PresentListData()
			{
				id = 709 + i * 2,
				kind = 4,
				type = 3,
				expired_flag = 0,
				from_user_id = 1,
				user_id = 65,
				status = 0,
				obj = new ObjData
				{
					obj_kind = 110,
					obj_id = 1,
					obj_value = 5,
				},
				title = "ストーリー閲覧報酬",
				comment = "ストーリー閲覧報酬です。",
				from_date = "2017-07-20 12:18:31",
				to_date = "2017-09-18 12:18:31",
				insert_date = "2017-07-20 12:18:31",
				update_date = "2017-07-20 12:18:31",
			};
			l.Add( pD );
		}

		return l;
	}

	/// <summary>
	/// Builds a 100-row ranking: the player's own row at rank 1 from UserInfo, then 33 passes of
	/// three rows. count is set to the same 100.
	/// </summary>
	private RankingSetEventData LoadRankingSetEventData()
	{
		RankingSetEventData ret = new RankingSetEventData();

		ret.count = 100;

		// 自分のランク情報
		ret.my = new RankingData
		{
			rank = 1,
			user_id = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>().user_id,
			crypted_user_id = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>().crypted_user_id,
			name = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>().user_name,
			score = 1000,
			canbatch_id = 0,
			sns_url = string.Empty,
		};

		// 全員分のランク情報
		ret.all = new List<RankingData>();

		// data is the same object as ret, so rows added through it end up in the returned value.
		RankingSetEventData data = ret;
		data.all.Add( data.my );

		for( int i = 0; i < 33; ++i )
		{
			// Each row's rank is 3i+2, 3i+3 or 3i+4, with score 1000 minus rank and user_id 66
			// plus rank. So i = 0 gives ranks 2 to 4 and i = 32 gives 98 to 100, with scores
			// falling from 998 down to 900.
			RankingData member = new RankingData
			{
				rank = i * 3 + 2,
				user_id = 66 + i * 3 + 2,
				crypted_user_id = "L5GN" + ( i * 3 + 2 ),
				name = "XD" + i,
				score = 1000 - ( i * 3 + 2 ),
				canbatch_id = 0,
				sns_url = string.Empty,
			};
			data.all.Add( member );

			member = new RankingData
			{
				rank = i * 3 + 3,
				user_id = 66 + ( i * 3 + 3 ),
				crypted_user_id = "L5GN" + ( i * 3 + 3 ),
				name = "ZD" + i,
				score = 1000 - ( i * 3 + 3 ),
				canbatch_id = 0,
				sns_url = string.Empty,
			};

			data.all.Add( member );

			member = new RankingData
			{
				rank = i * 3 + 4,
				user_id = 66 + ( i * 3 + 4 ),
				crypted_user_id = "L5GN" + ( i * 3 + 4 ),
				name = "WD" + i,
				score = 1000 - ( i * 3 + 4 ),
				canbatch_id = 0,
				sns_url = string.Empty,
			};

			data.all.Add( member );
		}

		return ret;
	}

	/// <summary>
	/// All properties keep their defaults, so bonus_list and result_list are null.
	/// </summary>
	private LoginBonusData LoadLoginBonusData()
	{
		LoginBonusData l = new LoginBonusData();
		return l;
	}

	/// <summary>
	/// Returns null unless isLoginBonus[3] is true, so SetData then receives null for
	/// BottleMailData.
	/// </summary>
	private BottleMailData LoadBottleMailData()
	{
		BottleMailData l = new BottleMailData();
		if( isLoginBonus[3] )
		{
			l.obj_kind = 1;
			l.obj_id = 1;
			l.obj_value = 1;
		}
		else
		{
			l = null;
		}

		return l;
	}

	/// <summary>
	/// Static and not part of Load. Returns a result with default-constructed chara and next_stage
	/// and three rewards: 1 coin, 200 credit-pay currency and 1 heart.
	/// </summary>
	public static PuzzleFinish GetTestPuzzleFinish()
	{
		PuzzleFinish l = new PuzzleFinish();
		l.chara = new PuzzleFinish.Chara();
		l.next_stage = new PuzzleFinish.NextStage();
		l.reward = new List<PuzzleFinish.Reward>();
		l.reward.Add( new PuzzleFinish.Reward()
		{
			obj_kind = ( int )RewardKind.COIN,
			obj_id = DataManager.ObjID_COIN,
			obj_value = 1,
		} );
		l.reward.Add( new PuzzleFinish.Reward()
		{
			obj_kind = ( int )RewardKind.CURRENCY,
			obj_id = DataManager.ObjID_CREDIT_PAY,
			obj_value = 200,
		} );
		l.reward.Add( new PuzzleFinish.Reward()
		{
			obj_kind = ( int )RewardKind.HEART,
			obj_id = DataManager.ObjID_HEART,
			obj_value = 1,
		} );

		return l;
	}

	/// <summary>
	/// Mirrors LoadPresentListData with the same 20 ids and kinds: 708 + 2i with kind 1 and 709 +
	/// 2i with kind 4, each marked result true.
	/// </summary>
	private List<PresentReceiveData> LoadPresentReceiveData()
	{
		List<PresentReceiveData> l = new List<PresentReceiveData>();

		PresentReceiveData pR = new PresentReceiveData();
		for( int i = 0; i < 10; ++i )
		{
			//コイン
			pR = new PresentReceiveData()
			{
				id = 708 + i * 2, kind = 1, result = true,
			};
			l.Add( pR );

			//魚
			pR = new PresentReceiveData()
			{
				id = 709 + i * 2, kind = 4, result = true,
			};
			l.Add( pR );
		}

		return l;
	}

	private PresentCount LoadPresentCount()
	{
		return new PresentCount
		{
			count = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<PresentListData>().Count,
		};
	}
}

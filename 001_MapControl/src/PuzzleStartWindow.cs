/*
 * Shows the puzzle start banner for the current stage and then closes itself. Before the open
 * animation it creates a clear-mission view from PuzzleDataManager's current stage data under the
 * "mission" child. Once open, Update closes the window after CloseTime seconds, the same way the
 * start button does. When the open animation ends outside the Puzzle scene, every UI Text under
 * the main puzzle UI briefly gets a trailing space, and its original text is restored shortly
 * after.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleStartWindow : WindowBase
{
	[SerializeField] private GameObject      ClearMissionViewPrefab;
	private                  ClearMissionView clearMissionView;
	[SerializeField] private GameObject AdditionalInfo;

	protected override void OnOpenBeforeAni(WindowParameter p)
	{
		var stageData = PuzzleDataManager.Instance.NowStageData;

		clearMissionView =  Instantiate(ClearMissionViewPrefab).GetComponent<ClearMissionView>();
		clearMissionView.Init(stageData, Helper.FindChild(this,"mission").transform);
		
	}

	/// <summary>
	/// Seconds until the window closes itself. Update counts it down only while IsOpen and it is
	/// positive, so the automatic close fires only once.
	/// </summary>
	public float CloseTime = 1.2f;
	
	public override void OnOpenAniEnd()
	{
		base.OnOpenAniEnd();
		
		Temp_fix_unity_text_bug();
	}
	
	
	private void Update()
	{
		if (IsOpen && CloseTime > 0) {
				CloseTime -= Time.deltaTime;
				
				if (CloseTime <= 0f) {

					OnClick_Start();		
				}
		}
	}

	public void OnClick_Start()
	{
			CloseWindow();
	}

	
	/// <summary>
	/// ui の text がまれに貫通するのを強引に直す
	/// </summary>
	void Temp_fix_unity_text_bug()
	{
		if (SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.NowScene == SceneSwitch.SceneID.Puzzle) return;

		Debug.LogError("temp : fix unity text bug !!!!!! \n");

		var text_infos = Helper.GetAllComponents<Text>(PuzzleUIManager.Instance.Main.gameObject);

		var srs = new List<string>();
		
		// Each original string goes into srs at the same index as its Text, so the delayed
		// callback can restore them in pairs.
		for (int i = 0; i < text_infos.Count; i++) {

			srs.Add(text_infos[i].text);
		
			text_infos[i].text += " ";
		}

		StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(0.001f, () => {

			for (int i = 0; i < text_infos.Count; i++) {
			
				text_infos[i].text = srs[i];
			}
      
		});

	}


}

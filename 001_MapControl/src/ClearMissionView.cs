/*
 * Builds the list of clear-mission items for a stage. Init parents this view under the given
 * transform and hides the two template items. It then adds one item for each delete target in the
 * stage's clear mission: a copy of the score template for Score targets, otherwise a copy of the
 * normal template, with each copy initialised from its target and the stage. Clear destroys those
 * copies and leaves the templates in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClearMissionView : MonoBehaviour {
	[SerializeField]
	ScoreMissionTargetItem scoreMission;

	[SerializeField]
	MissionTargetItem normalMission;

	public List<MissionTargetItem> NowMissions {
		private set;
		get;
	}

	PuzzleStageData sData; //new データ

	public void Init(PuzzleStageData sData,Transform _parent)
	{
		this.transform.SetParent(_parent);
		this.transform.localScale = Vector3.one;
		this.transform.localPosition = Vector3.zero;
		scoreMission.gameObject.SetActive(false);
		normalMission.gameObject.SetActive(false);

		this.sData = sData;

		NowMissions = new List<MissionTargetItem>();
		for (int i = 0; i < sData.ClearMission.DeleteTargets.Count;i++)
		{
			NowMissions.Add(AddMissionItem(sData.ClearMission.DeleteTargets[i]));
		}
	}

	private MissionTargetItem AddMissionItem(TargetData td)
	{
		MissionTargetItem mti = null;
		if (td.DeleteTarget == DeleteTarget.Score) {
			mti = Helper.CopyGameObject(scoreMission.gameObject).GetComponent<ScoreMissionTargetItem>() ;
		} else {
			mti = Helper.CopyGameObject(normalMission.gameObject).GetComponent<MissionTargetItem>();
		}

		mti.Init(td,sData);

		return mti;
	}

	/// <summary>
	/// Safe to call before Init, because it checks NowMissions for null first.
	/// </summary>
	public void Clear()
	{
		if (NowMissions != null)
		{
			for (int i = 0; i < NowMissions.Count; i++)
			{
				Destroy(NowMissions[i].gameObject);
			}
			NowMissions.Clear();
		}
	}
}

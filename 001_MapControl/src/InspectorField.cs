/*
 * Holds debug switches, sound switches and record lists as public fields. Init publishes this
 * object through the static Values only once, so later calls return early. Outside the editor,
 * Init also forces API recording off.
 */
using UnityEngine;
using System.Collections.Generic;


public class InspectorField : SingletonDontDestroyMonoBehaviour<InspectorField> 
{


	public bool IsShowCameraRect = false;



	public bool IsShowFPS = true;
	public bool IsPlayBGM = true;
	public bool IsPlaySound = true;


	public bool IsRecordingAllAPI = false;
	public List<object> ApiPackageRecords = new List<object>();
	public List<object> ApiResponseRecords = new List<object>();


	//HTTP　読み込み確認用変数
	public bool IsLogHTTPRequest = false;
	public List<object> HTTPPacketRecords = new List<object>();


	public void Init () 
	{


		if (Values != null)return;

		if (!Application.isEditor) {
			IsRecordingAllAPI = false;

		}
		
		Values = this;
		
	}
	
	public static InspectorField Values = null;

	/// <summary>
	/// side panel only
	/// </summary>
	public bool IsInTestMode = true;
	public BoolParameterDel OnTestModeChange;
	public bool IsShowVisualTest = true;

	public List<object> objs = new List<object>();


	
}

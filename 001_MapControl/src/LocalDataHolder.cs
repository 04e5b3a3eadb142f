using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the master tables bundled with the game: each a JSON array in the TextAsset
/// Resources/MasterData/&lt;class name&gt;.
/// </summary>
public class LocalDataHolder
{
	private const string MASTER_DATA_PATH = "MasterData/";

	/// <summary>Table text by class name; empty when the table is missing.</summary>
	public Dictionary<string, string> MasterDatas = new Dictionary<string, string>();

	/// <summary>
	/// Loads every table, then calls onLoaded. It waits on no frame, so it can also be run to its end
	/// in one go.
	/// </summary>
	public IEnumerator LoadAllMasterRawDataAsync(List<Type> types, NoParameterDel onLoaded)
	{
		foreach (Type type in types)
		{
			string name = Helper.GetTypeName(type);
			TextAsset table = Resources.Load<TextAsset>(MASTER_DATA_PATH + name);
			MasterDatas[name] = table != null ? table.text : string.Empty;
		}
		onLoaded();
		yield break;
	}
}

/*
 * Hands out IDs from static counters that last for the whole process. Names get a per-name suffix:
 * "enemy" gives "enemy_1", then "enemy_2". The integer form counts up from 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalmeRix
{
	/// <summary>
	/// シリアライズ可能なIDの作成class
	/// </summary>
	public class IDBuilder
	{
		static Dictionary<string, int> stringIDs = new Dictionary<string, int>();
		static int digitalID = 0;

		public static string GetID(string name)
		{
			name = name.Trim();
			if(name == string.Empty)Debug.LogError("IDBuilder -> GetID(...) error : can't gei id name is empty .....");

			if (!stringIDs.ContainsKey(name))
				stringIDs.Add(name, 0);
			
			stringIDs[name]++;
			return name + "_" + stringIDs[name];
		}

		public static int GetID()
		{
			digitalID ++;
			return digitalID;
		}
	}
}

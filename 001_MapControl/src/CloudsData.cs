/*
 * Holds a serializable list of cloud placement records built from scene objects. AddData takes the
 * area id from the object's name, copies its scale and position with the height set to 3, and
 * appends the record. Clear replaces the list with an empty one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class CloudsData : ScriptableObject
{
	// Public datas list
	public List<Data> CloudDatas = new List<Data>();
	
	public CloudsData()
	{ }

	public void Clear()
	{
		CloudDatas = new List<Data>();
	}

	public void AddData(GameObject g, int objTypeID, bool isLog)
	{
		Data data = new Data();

		int id;
		// A name that is not a whole number logs an error, and no record is added. For example,
		// "12" gives AreaID 12, but "12a" is skipped.
		if (Int32.TryParse(g.name, out id))
		{ data.AreaID = id; }
		else
		{
			Debug.LogError("Clouds Editor.AddData()  :  name'" + g.name + "' error ... name must be area id !!");
			return;
		}

		data.ObjTypeID = objTypeID;
		data.Scale = g.transform.localScale;
		data.Position = g.transform.position;
		data.Position.y = 3;

		if (isLog)
		{
			Debug.Log(string.Format(@"Clouds Editor.AddData()  : AreaID '{0}' ,  ObjTypeID '{1}' 
                                       Scale '{2}', Position '{3}'"
				, data.AreaID, data.ObjTypeID, data.Scale, data.Position));
		}

		CloudDatas.Add(data);
	}

	[System.Serializable]
	public class Data
	{
		public int AreaID;
		public int ObjTypeID;
		public Vector3 Scale;
		public Vector3 Position;
	}
}

/*
 * Server data row pairing a level with an experience value. GetMasterExpByLv looks up the matching
 * row in DataManager's list and returns its exp. When the lookup yields null, it logs an error and
 * returns 0.
 */
using UnityEngine;

public class MasterCharacterExp : ServerData
{
	/// <summary>
	/// 今のレベル.
	/// </summary>
	public int lv{ get; set; }
	/// <summary>
	/// 経験値.
	/// </summary>
	public int exp { get; set; }

	/// <summary>
	/// レベルから経験値を取得する
	/// </summary>
	/// <param name="lv">レベル</param>
	/// <returns>経験値</returns>
	public static int GetMasterExpByLv( int lv )
	{
		MasterCharacterExp master = null;

		master = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataFromList<MasterCharacterExp>( _mater => _mater.lv == lv );

		if( master == null )
		{
            Debug.LogError( "Nothing this Lv Exp!" );

			return 0;
		}
		else
		{
			return master.exp;
		}
	}
}

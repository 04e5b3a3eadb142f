/*
 * Per-player character record with typed views over its numeric status and next-level activity
 * codes. It also has a static helper that fills cat-name placeholders in text. FetchCatName reads
 * the shared DataManager lists, so the MasterCharacter list must be loaded before it is called.
 */
using System.Collections.Generic;

public class CharacterList : ServerData 
{
	/// <summary>
	/// Placeholder pattern filled with a master id; for id 3 it becomes "#cat_3name#".
	/// </summary>
	private const string CAT_NAME = "#cat_{0}name#";

	public int master_id { get; set; }
	public string name { get; set; }
	public int status { get; set; }
	public int level { get; set; }
	public int exp { get; set; }
	public string release_end { get; set; }
	public string appear_end { get; set; }
	public int time_schedule { get; set; }
	public int force_release_end_cost { get; set; }
	public int force_appear_cost { get; set; }
	public int next_level_activity { get; set; }
	
	public CatStatus CatStatus
	{
		get
		{
			return (CatStatus)status;
		}
	}
	public KindCharaActivity NextLevelActivity
	{
		get
		{
			return (KindCharaActivity)next_level_activity;
		}
	}

	/// <summary>
	/// Replaces every placeholder with a name. A player record with the same master_id supplies the
	/// name; otherwise the master name is used. If no CharacterList is stored, catLists stays empty
	/// and master names are used throughout.
	/// </summary>
	public static string FetchCatName( string txt )
	{
		List<CharacterList> catLists = new List<CharacterList>();
		if ( SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsListExist<CharacterList>() )
		{
			catLists = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<CharacterList>();
		}
		List<MasterCharacter> catMasters = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<MasterCharacter>();

		for (int i = 0; i < catMasters.Count; ++i)
		{
			int catId = catMasters[i].id;
			string replace = catMasters[i].name;

			CharacterList findOne = catLists.Find( ( CharacterList c ) =>
			{
				return c.master_id == catId;
			} );

			if ( findOne != null )
			{
				replace = findOne.name;
			}

			txt = txt.Replace( string.Format( CAT_NAME, catId ), replace );
		}

		return txt;
	}
}

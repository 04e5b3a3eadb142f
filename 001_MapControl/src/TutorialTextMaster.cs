/*
 * Defines one tutorial text entry for a stage: float-list positions and sizes, up to three text
 * pages and a click-to-close flag. Only IsDown is kept outside the object, in PlayerPrefs.
 */
using System.Collections.Generic;

public class TutorialTextMaster : ServerData
{
	public TutorialTextMaster ()
	{
	}

	public int id {
		get;
		set;
	}

	public int stage_id {
		get;
		set;
	}

	public string category {
		get;
		set;
	}

	public string type {
		get;
		set;
	}

	public string title {
		get;
		set;
	}

	public List<float> mask_screen_pos {
		get;
		set;
	}

	public List<float> mask_size {
		get;
		set;
	}

	public List<float> arrow_screen_pos {
		get;
		set;
	}

	public List<float> bg_screen_pos {
		get;
		set;
	}

	public string textPage1 {
		get;
		set;
	}

	public string textPage2 {
		get;
		set;
	}

	public string textPage3 {
		get;
		set;
	}

	public bool close_by_click {
		get;
		set;
	}

	public bool IsDown {
		get {
			// A missing key reads as 0, which gives false; any nonzero stored value reads true.
			return UnityEngine.PlayerPrefs.GetInt (playerPrefsKey, 0) == 0 ? false : true;
		}
		set {
			UnityEngine.PlayerPrefs.SetInt (playerPrefsKey, value ? 1 : 0);
		}
	}

	private string playerPrefsKey {
		get {
			// Example: stage_id 3 and id 12 give PuzzleTutorialData_3_12. Entries sharing both
			// values share one flag, and changing either value points IsDown at a different key.
			return string.Format ("PuzzleTutorialData_{0}_{1}", stage_id, id);
		}
	}
}

using UnityEngine;

/// <summary>
/// Store review: opens the game's store page, where the player can rate it.
/// </summary>
public static class RatingUtil
{
	public static void RequestUI()
	{
		if( Application.platform == RuntimePlatform.Android )
			Application.OpenURL( "market://details?id=" + Application.identifier );
		else
			Debug.Log( "RatingUtil: no store review on " + Application.platform );
	}
}

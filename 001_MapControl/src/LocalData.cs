/*
 * Static accessors over PlayerPrefs for flags and counters kept on the device. Flags are stored as
 * ints, 1 for true and 0 for false, and any nonzero value reads as true. A missing key reads as 0,
 * so every flag starts out false. Most keys carry the shared key prefix.
 */
using UnityEngine;

/// <summary>
/// ローカルに保存するデータのstatic関数群
/// </summary>
public static class LocalData
{
	private const string ALL_TUTORIAL = "allTutorial";
	private const string AGREE_TERMS = "agreeTerms";
	private const string COUNT_ADVERTISEMENT = "countAdvertisement";

	public static bool IsAgeConfirm
	{
		get
		{
			if ( PlayerPrefs.GetInt( key + "IsAgeConfirm", 0 ) == 0 )
			{
				return false;
			}
			return true;
		}
		set
		{
			int i = value ? 1 : 0;
			PlayerPrefs.SetInt( key + "IsAgeConfirm", i );
		}
	}

	public static bool IsUserCreated
	{
		get
		{
			return CryptographicProtection.IsUserCreated();
		}
	}

	public static bool IsDoAllTutorial
	{
		get
		{
			if ( PlayerPrefs.GetInt( key + ALL_TUTORIAL, 0 ) == 0 )
			{
				return false;
			}
			return true;
		}
		set
		{
			int i = value ? 1 : 0;
			PlayerPrefs.SetInt( key + ALL_TUTORIAL, i );
		}
	}

	/// <summary>
	/// This value is stored under its own key without the shared prefix. It is read back by casting
	/// the stored int, so a missing key gives the REVIEW_TYPE whose value is 0.
	/// </summary>
	private static readonly string REVIEW = "review";

	public static REVIEW_TYPE ReviewStatus
	{
		get
		{
			return ( REVIEW_TYPE )PlayerPrefs.GetInt( REVIEW, 0 );
		}
		set
		{
			PlayerPrefs.SetInt( REVIEW, ( int )value );
		}
	}

	public static bool IsAgreeTerms
	{
		get
		{
			if ( PlayerPrefs.GetInt( key + AGREE_TERMS, 0 ) == 0 )
			{
				return false;
			}
			return true;
		}
		set
		{
			int i = value ? 1 : 0;
			PlayerPrefs.SetInt( key + AGREE_TERMS, i );
		}
	}

	public static int CountAdvertisement
	{
		get
		{
			return PlayerPrefs.GetInt( key + COUNT_ADVERTISEMENT, 0 );
		}
		set
		{
			// Each assignment adds one to the stored count until it reaches 2, whatever value is
			// assigned, so successive sets store 1, 2, 2.
			int i = PlayerPrefs.GetInt( key + COUNT_ADVERTISEMENT, 0 );
			if ( i < 2 )
			{
				++i;
			}
			PlayerPrefs.SetInt( key + COUNT_ADVERTISEMENT, i );
		}
	}

	private static readonly string key = "cat_localData_";

	/// <summary>
	/// ReviewStatus values by their older name.
	/// </summary>
	public static class ReviewState
	{
		public const REVIEW_TYPE UnSubmit = REVIEW_TYPE.UnSubmit;
	}
}

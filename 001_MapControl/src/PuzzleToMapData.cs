/// <summary>
/// What a finished puzzle hands back to the map. Setting FinishData marks the puzzle as over.
/// </summary>
public class PuzzleToMapData
{
	private PuzzleFinish m_FinishData;
	private bool m_IsMapEvent;

	public PuzzleFinish FinishData
	{
		get
		{
			return m_FinishData;
		}
		set
		{
			m_FinishData = value;
			// Kept here: the map replaces MapToPuzzleData before it asks.
			m_IsMapEvent = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.IsBombEvent;
			// The next map load continues from this puzzle; the next play counts its continues anew.
			IsBackFromPuzzle = true;
			ContinueCount = 0;
		}
	}

	public bool IsWin { get; set; }

	/// <summary>Continues bought in the current play.</summary>
	public int ContinueCount { get; set; }

	/// <summary>Set when a puzzle ends; the map clears it when it closes.</summary>
	public bool IsBackFromPuzzle { get; set; }

	/// <summary>The stage last played; set by the puzzle when it is left.</summary>
	public int LastStageID { get; set; }

	/// <summary>The story the finished puzzle opened; 0 for none. Set by the puzzle when it is left.</summary>
	public int OpenStoryID { get; set; }

	/// <summary>The stage was played during an open small (map) event.</summary>
	public bool IsMapEvent()
	{
		return m_IsMapEvent;
	}

	/// <summary>A won event stage brings event points, handed over as presents.</summary>
	public bool IsHadEventReward()
	{
		return IsMapEvent() && IsWin;
	}

	/// <summary>The cat of the finished puzzle left on an adventure.</summary>
	public bool IsGoAdventure()
	{
		return m_FinishData != null && m_FinishData.chara != null && m_FinishData.chara.is_released;
	}
}

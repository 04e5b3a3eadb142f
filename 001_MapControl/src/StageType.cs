/// <summary>
/// Stage category, as StageList.category: 2 is the sudden (cat) stage; event stages play by the main
/// puzzle rules.
/// </summary>
public enum StageType
{
	Boss1 = 1,
	SUDDEN = 2,
}

/// <summary>
/// LoginBonusData.bonus_type. max asks for whatever bonus is left.
/// </summary>
public enum LoginBonusType
{
	Fortune = 1,
	max,
}

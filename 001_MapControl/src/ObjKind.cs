/// <summary>
/// obj_kind of rewards and shop goods, as the server sends it. COIN is shown as stars and CREDIT as
/// coins. 240 is a found thing shown by name without a count (POPO).
/// </summary>
public enum ObjKind
{
	KIND_HEART = 100,
	KIND_HEART_RQUEST = 101,
	KIND_COIN = 110,
	KIND_CREDIT = 120,
	KIND_CHARACTER = 200,
	KIND_ITEM = 210,
	KIND_COLLECTION = 240,
	POPO = KIND_COLLECTION,
}

/// <summary>
/// Reward obj_kind in the sample data; the same numbers as ObjKind.
/// </summary>
public enum RewardKind
{
	HEART = 100,
	COIN = 110,
	CURRENCY = 120,
}

/// <summary>
/// Category sent with an advert reward (receive_ad_reward): the advert task's category.
/// </summary>
public enum ADCategory
{
	KIND_CREDIT = 3,
}

/// <summary>
/// Event id sent with an advert reward.
/// </summary>
public enum ADEventId
{
	INIT = 0,
}

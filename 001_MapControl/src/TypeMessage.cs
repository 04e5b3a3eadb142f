/// <summary>
/// MessageReceiveData.type: who wrote the bottle mail. Only a player's mail can be answered.
/// </summary>
public enum TypeMessage
{
	User = 1,
}

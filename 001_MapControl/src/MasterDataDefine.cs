public class MasterDataDefine
{
	/// <summary>
	/// MasterCharacter ids of the sample cats.
	/// </summary>
	public enum CAT_ID
	{
		SIRO = 1,
		MIKE = 3,
	}
}

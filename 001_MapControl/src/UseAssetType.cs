/// <summary>
/// Where assets come from. None (0) uses no asset bundle.
/// </summary>
public enum UseAssetType
{
	None = 0,
	Local_AssetBundle,
	Server_AssetBundle,
	Server_AssetBundle_CheckVer,
}

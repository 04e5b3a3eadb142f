/// <summary>
/// Message texts shown to players. The line breaks in the strings are part of the on-screen layout.
/// </summary>
public class ErrorMessages
{
	public const string NOREASON = "予期せぬエラーが発生しました";
	public const string NETWORK_CANT_REACH = "サーバーとの通信が切れました";
	public const string NETWORK_TIME_OUT = "タイムアウトしました\n通信環境をご確認の上\n再度お試しください";
	public const string ASSETBUNDLE_ERROR = "データダウンロードに失敗しました";
	public const string INVALID_JSON = "予期せぬデータを受信しました";
	public const string EVENT_OUTDATED = "イベントは終了しました\n通常パズルをはじめます";
	public const string EVENT_OUTOFDATE = "イベントは終了しました\nホームにもどります";
}

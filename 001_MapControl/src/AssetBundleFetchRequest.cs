/// <summary>
/// アセットバンドルのリクエスト
/// </summary>
public class AssetBundleFetchRequest
{
    /// <summary>
    /// エラー判定
    /// </summary>
    public bool IsError { get; set; }

    public float progress;
    public bool IsDone
    {
        get { return progress >= 1; }
    }
}

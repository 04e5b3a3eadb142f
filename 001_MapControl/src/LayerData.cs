using UnityEngine;

/// <summary>
/// レイヤー情報を保持するクラス
/// </summary>
[System.Serializable]
public class LayerData {

	/// <summary>
	/// ソーティングレイヤー名
	/// </summary>
	public string SortingLayerName;
	
	/// <summary>
	/// ソートオーダー
	/// </summary>
	public int SortingOrder;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="sortingLayerName">ソーティングレイヤー名</param>
	/// <param name="sortingOrder">ソートオーダー</param>
	public LayerData(string sortingLayerName, int sortingOrder) {
		SortingLayerName = sortingLayerName;
		SortingOrder = sortingOrder;
	}
}

/*
 * Title-scene UI manager: the first instance to run Init becomes the static Instance and gets the
 * base setup, while later ones return early.
 */
using UnityEngine;

public class TitleUIManager : BaseUIManager
{
	public static TitleUIManager Instance { get; private set; }

	/// <summary>
	/// メイン画面生成
	/// </summary>
	/// <returns></returns>
	public TitleMainWindow OpenMainWindow()
	{
		return Instance.Open<TitleMainWindow>(new WindowParameter());
	}
	/// <summary>
	/// UIManager初期化
	/// </summary>
	override public void Init()
	{
		if (Instance != null)return;
		Instance = this;
		base.Init();
	}
}

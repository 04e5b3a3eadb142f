/*
 * Scene UI manager that registers itself as the static Instance and opens the loading window.
 */
using UnityEngine;

using Base;
using Error;

/// <summary>
/// UI管理クラス
/// </summary>
public class LoadingUIManager : BaseUIManager
{
    public static LoadingUIManager Instance { get; private set; }

    public void OpenMainWindow()
    {
        Instance.Open<LoadingMainWindow>(new WindowParameter(false));
    }
    

    public override void Init()
    {
        // Only the first Init takes effect; later calls return before base.Init.
        if(Instance != null) {return;}

        Instance = this;

        base.Init();
    }
}

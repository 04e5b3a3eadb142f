/*
 * Lists the player's cats through CatInfoList and rebuilds the list whenever a character_list
 * update arrives, with buttons that open the guide and goods windows. When no character data
 * exists at open, it logs an error and closes at once, before subscribing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCatInfoWindow : WindowBase
{
    [SerializeField]
    protected CatInfoList m_CatInfoList;

    #region WindowBase implementation

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);

        var CharaData = DataManager.Instance.GetDataList<CharacterList>();

        if (CharaData != null && CharaData.Count > 0)
        {
            m_CatInfoList.Setup(CharaData);
        }
        else
        {
            // Closing here returns before the listener is added, so OnCloseAniEnd only removes a
            // handler that was never registered.
            Debug.LogError("No Chara Data!");
            CloseWindow();
            return;
        }

        // クローズした時点で存在しないと判断できるためListenerを削除
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnCharaDataUpdate);
        EventManager.Instance.AddListener<DataUpdateEventArgs>(OnCharaDataUpdate);
    }
    #endregion

    #region ClickEvent
    public void OnClick_Close()
    {
        CloseWindow();
    }
    public void OnClick_CatGuide()
    {
        MapUIManager.Instance.Open<CatGuideWindow>();
    }
    public void OnClick_CatGoods()
    {
        MapUIManager.Instance.Open<CatGoodsWindow>();
    }
    #endregion

    public override void OnCloseAniEnd()
    {
        base.OnCloseAniEnd();
        // Unsubscribing after the base close ends stops the list from rebuilding once the window
        // is gone.
        EventManager.Instance.RemoveListener<DataUpdateEventArgs>(OnCharaDataUpdate);
    }

    /// <summary>
    /// キャラデータ更新時マスタデータを参照してUIを作り直す
    /// </summary>
    /// <param name="e">E.</param>
    void OnCharaDataUpdate(DataUpdateEventArgs e)
    {
        if(e.Api != ApiDefine.character_list)
            return;

        var CharaData = DataManager.Instance.GetDataList<CharacterList>();

        // An empty or missing list leaves the current entries shown as they are.
        if (CharaData != null && CharaData.Count > 0)
        {
            m_CatInfoList.Setup(CharaData);
        }
    }

}

/*
 * Shows one past event row: starts a banner download, marks the event as locked or cleared from
 * its play status, and passes its data to a click callback. IsBusy is true before Setup and stays
 * true until the banner load has finished, whether it succeeded or not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ImageDownloader;

public class PastEventListItem : MonoBehaviour
{
    [SerializeField]protected Image m_Bannar;
    [SerializeField]protected GameObject m_IconLock;
    [SerializeField]protected GameObject m_MessageCrear;
    [SerializeField]protected GameObject m_Cover;

    protected EventInfoListData m_Data;
    protected PastEventParameterDel m_ClickItem;

    private bool isBusy = true;
    public bool IsBusy
    {
        get {return isBusy;}
    }

    public void Setup(EventInfoListData data, PastEventParameterDel clickItem){
        m_Data = data;
        m_ClickItem = clickItem;

        this.SetupUI();
    }

    private void SetupUI(){

        StartCoroutine( LoadBanner());

        //play_status
        //(0) -> Lock
        //(3) Done -> Crear (4 in the full event list the map keeps)

        bool isClear = m_Data.play_status == 3 || m_Data.play_status == 4;
        m_IconLock.SetActive( m_Data.play_status == 0);
        m_MessageCrear.SetActive( isClear);
        m_Cover.SetActive( isClear);
    }

    private IEnumerator LoadBanner(){
        isBusy = true;
        string url = DataManager.Instance.GetData<TitleInitData>().image_path_root + this.m_Data.banner_path;
        // Stored under a name with the id padded to four digits, e.g. id 7 gives
        // event_banner_0007.png.
        ImageHandler handler =  ImageDownloader.Manager.Download(  string.Format( "event_banner_{0:D4}.png", m_Data.id), "img", url);
        // Polls every 0.1 seconds; on failure the previous sprite is kept.
        while( !handler.IsFinish ){
            yield return new WaitForSeconds(0.1f);
        }
        if( handler.IsSucceed){
            m_Bannar.sprite = handler.SpriteData;
        }

        isBusy = false;
    }

    public void OnClick_Item(){
        if( m_ClickItem != null) {
            m_ClickItem( m_Data);
        }
    }

    public delegate void PastEventParameterDel( EventInfoListData d);


}

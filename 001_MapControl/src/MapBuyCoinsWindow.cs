/*
 * Coin store window. SetupUI drops every non-credit entry, sorts the rest by credit ascending,
 * binds them to the fixed ItemBuyCoin slots and hides unused slots. OnClickBuy checks the coin cap
 * and the limit flag, then passes a product id to PurchaseManager. isFinish blocks another
 * purchase until the manager's callback or OnBuySuccess, which shows the bought amount and
 * rebuilds the list. Two buttons open legal pages in a web view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MapBuyCoinsWindow : WindowBase
{
	[SerializeField]
	private List<ItemBuyCoin> ItemsPayment;
    
    [SerializeField]
    private List<Sprite> spriteItemBG;
    [SerializeField]
    private List<CoinItemData> dataCoinItem;

    protected List<PaymentListCreditData> m_Datas;

    /// <summary>
    /// Passed as the picture of the success dialog.
    /// </summary>
    private  ObjData coin = new ObjData (){ obj_kind=120, obj_id=1, obj_value=1} ;

    private const string TITLE_IN_COMMON = "購入完了";
    private const string TEXT_IN_COMMON = "{0:#,0}コインを\n購入しました";
    private const string TITLE_LEFT_RECEIPT = "コイン受け取り";
    private const string TEXT_LEFT_RECEIPT = "受け取り未完了の\nコインがある可能性があります\nサーバに問い合わせを行います";
    private const string TEXT_LEFT_RECEIPT_COMP = "コインの受け取りを完了しました";
    private const string TITLE_ERROR = "エラー";

    /// <summary>
    /// True while no purchase is in progress.
    /// </summary>
    bool isFinish = true;
    

    protected override void OnOpenBeforeAni( WindowParameter p )
    {
        base.OnOpenBeforeAni(p);
        isWaitingData = true;
        Manager = PurchaseManager.instance;
        SetupUI();
    }

    private void SetupUI()
    {
        var list = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<PaymentListCreditData>();
        // Runs backwards so RemoveAt does not skip the entry after one that was removed.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (!list[i].is_credit)
                list.RemoveAt(i);
        }
        
        // Ascending by credit; for example, packs of 500 and 100 become 100 first.
        list.Sort((a, b) => a.credit - b.credit);
        for (var i = 0; i < ItemsPayment.Count; i++)
        {
            // Slots beyond the data are hidden; data beyond the slots is not shown and is logged
            // below.
            if (list.Count <= i)
            {
                ItemsPayment[i].gameObject.SetActive(false);
                continue;
            }
            SetupItem(ItemsPayment[i], list[i]);
        }
        if (list.Count > ItemsPayment.Count)
            Debug.LogError("Too Many Payment Data!");

        OnReceiveDataFromServer();
    }
    
    void SetupItem(ItemBuyCoin item, PaymentListCreditData data)
    {
        // SaleType Non uses background 0, and any sale type uses background 1.
        if (data.SaleType == TypeSale.Non)
            item.gameObject.GetComponent<Image>().sprite = spriteItemBG[0];
        else
            item.gameObject.GetComponent<Image>().sprite = spriteItemBG[1];
        // Needs a dataCoinItem entry whose value equals data.credit.
        Sprite pict = dataCoinItem.Find(x => x.value == data.credit).pict;
        item.Setup(data, pict, OnClickBuy);
    }

	public void OnClick_Close()
	{
        CloseWindow();
	}

    #region Purchase
    public PurchaseSettings Setting;
    private PurchaseManager Manager;

    public void OnClickBuy(PaymentListCreditData data)
    {
        if(!isFinish) return;

        UserInfo userData = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>();
        // Example: 9,500 coins plus a 1,000-coin pack against a cap of 10,000 gives 10,500 and is
        // refused; reaching exactly the cap is allowed.
        if (data.credit + userData.coin > SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MaxValueCoin)
        {
            ToTextWindowPara para = new ToTextWindowPara(
             "コイン所持上限",
             "コインの所持上限を\n超えてしまうため\n購入できません！",
             TextWindowType.ButtonOK);
            BaseUIManager.Instance.Open<TextWindow>(para);
            return;
        }
        if (data.is_limit_over)
        {
            ToTextWindowPara para = new ToTextWindowPara(
             "購入失敗",
             "購入できません！",
             TextWindowType.ButtonOK);
            BaseUIManager.Instance.Open<TextWindow>(para);
            return;
        }

        string idStr = string.Empty;
        // Dev purchases send the numeric id; otherwise the store product_id is used.
        if ( BaseUIManager.Instance.IsDevPurchase ){
            idStr = data.id.ToString();
        }
        else{
            idStr = data.product_id;
        }
        // Cleared only after both checks pass, so a refused click never blocks later ones.
        isFinish = false;
        Debug.Log("ProductId:"+idStr);
        Manager.BuyItem(idStr,
                        (isClose) =>
                        {
                            // The manager's callback closes the window when asked and always
                            // re-enables buying.
                            if (isClose) CloseWindow();
                            isFinish = true;
                        },
                        OnBuySuccess);
    }

    void OnBuySuccess(PaymentData data)
    {
        // The "{0:#,0}" format groups thousands; for example, 12000 becomes "12,000".
        int textValue = data.credit;
        ToTextAndPictWindowPara param =
           new ToTextAndPictWindowPara(TITLE_IN_COMMON, string.Format(TEXT_IN_COMMON, textValue), coin, TextWindowType.ButtonOK);
        BaseUIManager.Instance.Open<TextAndPictWindow>(param);
        // Rebuilds the slots from DataManager, which also calls OnReceiveDataFromServer again.
        SetupUI();
        isFinish = true;
    }
    #endregion


    public void OnClick_Tokushoho()
    {
        var para = new ToWebViewWindowPara(TITLE_TOKUSHOHO, GlobalSettings.GetStaticPageURL(WebViewKind.Tokushoho));
        BaseUIManager.Instance.Open<WebViewWindow>(para);
    }
    
    public void OnClick_Sikinkessai()
    {
        var para = new ToWebViewWindowPara(TITLE_SIKINKESSAI, GlobalSettings.GetStaticPageURL(WebViewKind.Sikinkessai));
        BaseUIManager.Instance.Open<WebViewWindow>(para);
    }
    public const string TITLE_SIKINKESSAI = "資金決済法に基づく表記";
    public const string TITLE_TOKUSHOHO = "特定商取引法の表記";
}

[Serializable]
class CoinItemData{
    public string name;
    public int value;
    public Sprite pict;
}

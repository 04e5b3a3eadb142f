/*
 * Runs in-app purchasing as one persistent component. It wraps the billing manager's asynchronous
 * requests, stores each callback's result in a public property, and keeps one busy flag that every
 * request method sets and every callback clears. Coroutines issue a request, poll IsBusy until it
 * drops, then read the stored result. OpenSetting must run first: it records the purchase kind,
 * waits for billing init, loads the server payment list, offers recovery of unreflected receipts
 * and fetches store product info. BuyItem then buys at the store, has the server verify the
 * receipt and update user data, and only afterwards consumes the purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseManager : MonoBehaviour
{
    private const string TITLE_LEFT_RECEIPT = "コイン受け取り";
    private const string TEXT_LEFT_RECEIPT = "受け取り未完了の\nコインがある可能性があります\nサーバに問い合わせを行います";
    private const string TEXT_LEFT_RECEIPT_COMP = "コインの受け取りを完了しました";
    private const string TITLE_ERROR = "エラー";
    /// <summary>
    /// Purchase kind recorded by OpenSetting; MakeProductList filters product IDs by it and
    /// BuyProcess picks the server endpoint by it, so BuyItem relies on OpenSetting having run
    /// first.
    /// </summary>
    protected ObjKind ItemBuy;

    /// <summary>
    /// Set by each request method and cleared by each of the four callbacks; coroutines poll IsBusy
    /// instead of subscribing, so requests must go out one at a time for the flag to refer to the
    /// right one.
    /// </summary>
    private bool m_IsBusy = false;
    public bool IsBusy {
        get { return m_IsBusy; }
    }

    private static PurchaseManager m_Instance;
    /// <summary>
    /// Lazy singleton: the first access builds a GameObject kept across scene loads and attaches
    /// this component, whose Start runs only after this getter has returned.
    /// </summary>
    public static PurchaseManager instance
    {
        get {
            if(m_Instance == null){
                GameObject go = new GameObject("PurchasManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<PurchaseManager>();
            }
            return m_Instance;
        }
    }


    /// <summary>
    /// Latest results handed to the callbacks below; each stays null until its first callback, and
    /// coroutines read them only after IsBusy clears.
    /// </summary>
    public InitResult m_InitResult { get; set; }
    public ProductResult m_ProductResult{ get; set; }
    public List<ProductInfo> m_ProductInfo { get; set; }
    public PurchaseResult m_PurchaseResult { get; set; }
    public ConsumeResult m_ConsumeResult { get; set; }

    public List<string> id = new List<string>(); 

    /// <summary>
    /// Set only by a successful init callback; FetchProductList stops with an error dialog while it
    /// is false.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Adds the Android billing component and starts it with the RSA key from the UI settings, then
    /// adds the general billing component and hooks this object's handlers onto its events.
    /// </summary>
    private void Start()
    {
        //ここはシーンのスタート値ぐらいでいい
        AltaviaAndroidBillingManager andAltaviaMng = this.gameObject.AddComponent<AltaviaAndroidBillingManager>();
        andAltaviaMng.init(andAltaviaMng);
        andAltaviaMng.callInit(BaseUIManager.Instance.Setting.AndroidBase64RSA);

        AltaviaBillingManager altaviaMng = this.gameObject.AddComponent<AltaviaBillingManager>();
        altaviaMng.init(altaviaMng);
        InitBillingManagerCallBack();
    }

    private void InitBillingManagerCallBack()
    {
        // Each subscription is paired with an unsubscribe in OnDestroy; without that pairing the
        // billing manager's events would keep delegates to this destroyed component.
        AltaviaBillingManager.GetInstance().billingStartCallBack += initCallBack;
        AltaviaBillingManager.GetInstance().getItemInfoCallBack += getProductInfoCallBack;
        AltaviaBillingManager.GetInstance().itemPurchaseCallBack += itemPurchaseCallBack; 
        AltaviaBillingManager.GetInstance().itemConsumeCallBack += itemConsumeCallBack;
    }

    private void OnDestroy()
    {
        AltaviaBillingManager.GetInstance().billingStartCallBack -= initCallBack;
        AltaviaBillingManager.GetInstance().getItemInfoCallBack -= getProductInfoCallBack;
        AltaviaBillingManager.GetInstance().itemPurchaseCallBack -= itemPurchaseCallBack;
        AltaviaBillingManager.GetInstance().itemConsumeCallBack -= itemConsumeCallBack;
    }

#region Options

    /// <summary>
    /// iOS,Android
    /// 課金機能を開始させます
    /// init処理
    /// </summary>
    /// <param name="debugFlag"></param>
    /// <param name="base64EncodedPublicKey"></param>
    public void billingStart(bool debugFlag = false,string base64EncodedPublicKey = "") {
        // The flag is raised before the request so a polling coroutine cannot see it false before
        // initCallBack runs.
        m_IsBusy = true;
        AltaviaBillingManager.GetInstance().setDebugFlag(debugFlag);
        AltaviaBillingManager.GetInstance().billingStart(base64EncodedPublicKey);
    }
	
    /// <summary>
    /// iOS,Android
    /// 商品情報を非同期で、取得します
    /// </summary>
    /// <param name="idList"></param>
    public void getProductList(List<string> idList){
        // Asynchronous: the answer arrives in getProductInfoCallBack, which stores it and clears
        // the busy flag.
        m_IsBusy = true;
        AltaviaBillingManager.GetInstance().getItemInfoAsync(idList);
    }

    /// <summary>
    /// iOSのみ
    /// 商品情報を、同期で取得します
    /// </summary>
    /// <param name="idList"></param>
    /// <returns></returns>
    public List<ProductInfo> productList(List<string> idList){
        m_IsBusy = true;
        List<ProductInfo> p = AltaviaBillingManager.GetInstance().getItemInfo(idList);
        return p;
    }

    /// <summary>
    /// iOS,Android
    ///アイテムを購入します。
    /// </summary>
    /// <param name="productId"></param>
    public void itemPurchase(String productId){
        // The answer lands in itemPurchaseCallBack; BuyProcess waits on IsBusy and then reads
        // m_PurchaseResult.
        m_IsBusy = true;
        AltaviaBillingManager.GetInstance().itemPurchase(productId);
    }

    public void receiptCheck(String receipt){
        m_IsBusy = true;
        AltaviaBillingManager.GetInstance().receiptCheck(receipt);
    }

    /// <summary>
    /// Android
    /// 消費アイテムの商品を消費します。
    /// </summary>
    /// <param name="purchaseResult"></param>
    public void itemConsume(PurchaseResult purchaseResult){
        // Consumes by the product ID held in the purchase result; itemConsumeCallBack stores the
        // outcome in m_ConsumeResult.
        m_IsBusy = true;
        AltaviaBillingManager.GetInstance().itemConsume_Android(purchaseResult.getProductId());
    }

    /// <summary>
    /// Same consume request keyed by a receipt's product ID, used while recovering receipts listed
    /// by the init result.
    /// </summary>
    public void itemConsume(ReceiptInfo receiptInfo)
    {
        m_IsBusy = true;
        AltaviaBillingManager.GetInstance().itemConsume_Android(receiptInfo.getProductId());
    }

#endregion

#region CallBack 
    /// <summary>
    /// billingStartのコールバック。 
    /// </summary>
    /// <param name="initResult"></param>
    public void initCallBack(InitResult initResult){
        // Stored even on failure, because FetchProductList and PurchaseTest read m_InitResult once
        // the flag clears.
        m_InitResult = initResult;

        if(m_InitResult.getIsSuccess()){
            isInit = true;
            Debug.Log("課金init処理成功しました");
        }else{
            // Codes -1 to -3 get their own logs; any other code logs the result's message.
            switch(m_InitResult.getCode())
            {
            case -1:
                // An existing instance is reported as code -1 with this exact message;
                // FetchProductList and PurchaseTest accept the same message as a successful init.
                if(m_InitResult.getMessage() == "instance already exists"){
                    Debug.Log("既にinitは完了しています");
                }else{
                    Debug.Log("課金init処理失敗しました");
                }
                break;
            case -2:
                Debug.Log("既に別のAsync処理が動作しているため実行できません");
                break;
            case -3:
                Debug.Log("課金処理サポートチェックでエラーが起きました");
                break;
            default:
                Debug.Log(m_InitResult.getMessage());
                break;
            }
        }
        // Cleared last, after the result is stored, so a poller that sees the flag drop finds the
        // new result.
        m_IsBusy = false;
    }

    /// <summary>
    ///getProductListのコールバック。アイテム情報取得後消費していないアイテムがあれば、消費を行います。
    /// </summary>
    /// <param name="productResult"></param>
    public void getProductInfoCallBack(ProductResult productResult){
        //取得結果をメンバ変数に格納
        m_ProductResult = productResult;
        //取得結果の商品情報を格納
        m_ProductInfo = productResult.getProductInfo();

        // On success, every listed product whose purchased flag is set is consumed at once by
        // product ID, without raising the busy flag.
        if(m_ProductResult.getIsSuccess()){
            Debug.Log("アイテム情報取得処理成功しました");
            //未消費アイテムがあれば、消費を行う
            foreach(ProductInfo info in m_ProductInfo)
            {
                if(info.getPurchasedFlag()){
                    AltaviaBillingManager.GetInstance().itemConsume_Android(info.getProductId());
                }
            }
        }else{
            switch(m_ProductResult.getCode())
            {
                //アイテム情報取得処理失敗
            case -1:
                Debug.Log("アイテム情報取得処理失敗しました");
                break;
            case -2:
                //既に別のAsync処理が動作しているため実行できません
                Debug.Log("既に別のAsync処理が動作しているため実行できません");
                break;
            default:
                Debug.Log(m_ProductResult.getMessage());
                break;
            }
        }
        // Cleared on both paths so RequestProductList stops waiting and can branch on
        // m_ProductResult.
        m_IsBusy = false;
    }

    /// <summary>
    /// itemPurchaseのコールバック。　課金情報をメンバ変数に入れます。
    /// </summary>
    /// <param name="purchaseResult"></param>
    public void itemPurchaseCallBack(PurchaseResult purchaseResult){
        m_PurchaseResult = purchaseResult;

        if(m_PurchaseResult.getIsSuccess()){
            Debug.Log("アイテム購入処理成功しました");
        }else{
            // Any code not listed falls through to logging the message; BuyProcess later treats
            // -1005 as a user cancel and every other failure as an error.
            switch(m_PurchaseResult.getCode())
            {
                //アイテム購入処理失敗
            case -1:
                Debug.Log("アイテム購入処理失敗しました");
                break;
                //既に別のAsync処理が動作しているため実行できません
            case -2:
                Debug.Log("既に別のAsync処理が動作しているため実行できません");
                break;
                //signatureが一致しませんでした
            case -3:
                Debug.Log("signatureが一致しませんでした");
                break;
                //既に購入されています
            case 7:
                Debug.Log("アイテムが既に購入されています");
                break;
                //ユーザからキャンセルされました
            case -1005:
                Debug.Log("ユーザからキャンセルされました");
                break;
            default:
                Debug.Log(m_PurchaseResult.getMessage());
                break;
            }
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// itemConsumeのコールバック。　消費結果をメンバ変数に入れます。　※Androidのみ
    /// </summary>
    /// <param name="consumeResult"></param>
    public void itemConsumeCallBack(ConsumeResult consumeResult){
        // Saved for BuyProcess, which checks it after IsBusy clears to choose between success and
        // the completion-failure dialog.
        m_ConsumeResult = consumeResult;

        if(consumeResult.getIsSuccess()){
            Debug.Log("アイテム消費処理成功しました");
        }else{
            switch(consumeResult.getCode())
            {
            case -1:
                //消費処理失敗しました
                Debug.Log("アイテム消費処理失敗しました");
                break;
            case -2:
                //既に別のAcync処理が動作しているため実行できません
                Debug.Log("既に別のAcync処理が動作しているため実行できません");
                break;
            default:
                Debug.Log(consumeResult.getMessage());
                break;
            }
        }
        m_IsBusy = false;
    }
#endregion
        
    /// <summary>
    /// クエリ中にタッチ操作できないようにUIを操作する事
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="callback"></param>
    public void OpenSetting(ObjKind kind, BoolParameterDel callback)
    {
        // The callback receives true when the product list is ready or the dev purchase path is
        // taken, and false on any failure or when receipt recovery reports false.
        ItemBuy = kind;
        StartCoroutine(FetchProductList((isSuccess) =>
        {
            callback(isSuccess);
        }));
    }

    /// <summary>
    /// Setup sequence: wait for init, fetch the server payment list for the current kind, return
    /// early in dev purchase mode, restart billing, offer receipt recovery, then fetch store
    /// product info. Each exit path passes a result to the callback, either directly or through the
    /// coroutine it hands over to.
    /// </summary>
    private IEnumerator FetchProductList(BoolParameterDel callback)
    {
        // isFinish starts true so the wait below passes at once when local data is used and no
        // server call is made; isBack marks that a server error has already reported false.
        bool isFinish = true;
        bool isBack = false;
        // The first open comes right after this object is made: Start's init answers frames later.
        while (m_InitResult == null) { yield return null; }
        if (!isInit)
        {
            BaseUIManager.Instance.Open<TextWindow>(new ToTextWindowPara("Error", "初期化に失敗しました", TextWindowType.ButtonOK, null));
            callback(false);
            yield break;
        }

        BaseUIManager.Instance.ShowLoadingIcon(true);

        // With local data, the payment list request is skipped entirely.
        if (!DataManager.Instance.IsUseLocalData)
        {
            isFinish = false;

            Connections connect = new Connections();
            // Coins use the credit payment list, items the fiat list; both results are saved with
            // SetDataList, and RequestProductList later reads the stored list.
            switch (ItemBuy)
            {
                case ObjKind.KIND_CREDIT:
                    Debug.Log("Buy Coin");
                    connect.GetPaymentListCredit((result, isError) =>
                    {
                        if(isError){
                            callback(false);
                            isBack =true;
                        }else{
                            DataManager.Instance.SetDataList(result);
							BaseUIManager.Instance.ShowLoadingIcon(true);
                        }
                        isFinish = true;
                    });
                    break;
                case ObjKind.KIND_ITEM:
                    Debug.Log("Buy Vip Ticket");
                    connect.GetPaymentListFiat((result, isError) =>
                    {
                        if(isError){
                            callback(false);
                            isBack =true;
                        }else{
                            DataManager.Instance.SetDataList(result);
							BaseUIManager.Instance.ShowLoadingIcon(true);
                        }
                        isFinish = true;
                    });
                    break;
            }
        }

        // Polls every 0.1 s until the server lambda above sets isFinish.
        while (!isFinish)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if(isBack){ yield break; }

        yield return new WaitForEndOfFrame();

        // Dev purchase mode ends here with success without touching the store; BuyProcess likewise
        // sends the product ID to the server in place of a receipt.
        if (BaseUIManager.Instance.IsDevPurchase)
        {
            BaseUIManager.Instance.ShowLoadingIcon(false);
            callback(true);
            yield break;
        }

        // billingStart raises the busy flag, so the loop below waits for a new initCallBack result
        // rather than the one from Start.
        billingStart(BaseUIManager.Instance.IsDevPurchase, BaseUIManager.Instance.Setting.AndroidBase64RSA);

        while (IsBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // A fresh init and one reporting the existing instance both continue; the unreflection
        // flag then decides whether receipts need recovery first.
        if(m_InitResult.getIsSuccess() || m_InitResult.getMessage() == "instance already exists")
        {
            Debug.Log("UnReflectionFlag:" + m_InitResult.getUnReflectionFlag());
            if (PurchaseManager.instance.m_InitResult.getUnReflectionFlag())
            {
                Debug.Log("UnReflectionFlag:" + m_InitResult.getUnReflectionFlag());
                //確認画面表示
                isFinish = false;
                // Returns without calling the callback itself; ConfirmUnReflectPurchase and the
                // recovery coroutine pass the final result on.
                ConfirmUnReflectPurchase((isSuccess) =>
                    {
                        callback(isSuccess);
                        isFinish = true;
                    });
                yield break;
            }
        } else {
            // The title appends the init code after the colon; for example, code -3 ends the title
            // with -3.
            string title = "エラー:" + m_InitResult.getCode();
            string text = "初期化に失敗しました";
            callback(false);
            BaseUIManager.Instance.ShowLoadingIcon(false);
            BaseUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(title, text, TextWindowType.ButtonOK, null));
            Debug.LogError(title + text);
            yield break;
        }

        // Normal path: RequestProductList's bool becomes the caller's result.
        isFinish = false;
        StartCoroutine(RequestProductList((isSuccess) =>
        {
            callback(isSuccess);
            isFinish = true;
        }));
    }

    /// <summary>
    /// Hides the loading icon so the dialog can be used, then runs recovery on confirmation; a
    /// select value of false reports failure instead.
    /// </summary>
    private void ConfirmUnReflectPurchase(BoolParameterDel callback)
    {
        ToTextWindowPara para = new ToTextWindowPara(TITLE_LEFT_RECEIPT, TEXT_LEFT_RECEIPT, TextWindowType.ButtonOK, (select) =>
            {
                if (select)
                {
                    StartCoroutine(RequestUnReflectPurchase(callback));
                }
                else
                {
                    callback(false);
                }
            });
        BaseUIManager.Instance.ShowLoadingIcon(false);
        BaseUIManager.Instance.Open<TextWindow>(para);
    }

	/// <summary>
	/// Public entry to the same recovery without the confirmation dialog.
	/// </summary>
	public void UnReflectPurchase(BoolParameterDel callback)
    {
        StartCoroutine(RequestUnReflectPurchase(callback));
    }

    /// <summary>
    /// Each receipt from the init result goes to the server with its Android signature and is
    /// consumed at the store only after the server accepts it. Afterwards, user info is reloaded
    /// and a completion dialog is shown, and the product list fetch supplies the callback's result.
    /// </summary>
    private IEnumerator RequestUnReflectPurchase(BoolParameterDel callback)
    {
        // Refused in dev purchase mode, reporting false at once.
        if(BaseUIManager.Instance.IsDevPurchase)
        {
            Debug.LogError("This Method is Only Product!");
            callback(false);
            yield break;
        }
        BaseUIManager.Instance.ShowLoadingIcon(true);

        bool isFinish = true;
        bool isBack = false;
        Connections con = new Connections();

        // 消費していない商品を確定
        List<ReceiptInfo> reciptList = m_InitResult.getReceiptInfoList();
        Debug.Log("unreflected count : " + reciptList.Count);
        foreach (ReceiptInfo receipt in reciptList)
        {

            // With local data no server call is made and isFinish stays true, so each receipt goes
            // straight to consumption.
            if (!DataManager.Instance.IsUseLocalData)
            {
                isFinish = false;

                // コインの確認はどのアイテムもすべて同じ処理
                con.RequestPayment(receipt.getReceipt(), receipt.getSignatureAndroid(), (result, isError) =>
                                   {
                                       if (isError)
                                       {
                                           callback(false);
                                           isBack = true;
                                       }else{
                                           BaseUIManager.Instance.ShowLoadingIcon(true);
                                       }
                                       isFinish = true;
                                   });
            }

            while (!isFinish)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // A server error stops the loop: the callback has already had false, and that receipt
            // and any after it stay unconsumed.
            if (isBack) { yield break; }

            yield return new WaitForEndOfFrame();

            itemConsume(receipt);
        }

        if (!DataManager.Instance.IsUseLocalData)
        {
			isFinish = false;
			// Reloads user info from the server and stores it under ApiDefine.user_info once every
			// receipt has been processed.
			con.GetUserInfo((info, isError) =>
			{
				if (isError)
				{
                    callback(false);
					isBack = true;
				}else{
                    DataManager.Instance.UpdateData(ApiDefine.user_info, info);
				}
				isFinish = true;
			}, true);
        }

        // With local data, isFinish is still true here, so this wait passes straight through.
        while (!isFinish)
        {
            yield return new WaitForSeconds(0.1f);
        }
		if (isBack) { yield break; }
        
		isFinish = false;

		// The coroutine resumes only after the completion dialog's close animation ends, so the
		// product list request starts once the user has dismissed it.
		ToTextWindowPara para = new ToTextWindowPara(TITLE_LEFT_RECEIPT, TEXT_LEFT_RECEIPT_COMP, TextWindowType.ButtonOK, null);
        para.OnCloseAniEnd = () =>
            {
                isFinish = true;
            };
		BaseUIManager.Instance.Open<TextWindow>(para);
        while (!isFinish)
        {
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine(RequestProductList((isSuccess) =>
                                          {
                                              callback(isSuccess);
                                          }));

    }

    /// <summary>
    /// Builds the ID list for the current kind from the stored payment list, requests store info
    /// for it and waits; success hides the loading icon and reports true, while failure reports
    /// false and shows an error dialog with the code.
    /// </summary>
    private IEnumerator RequestProductList(BoolParameterDel callback)
    {
        Debug.Log("Request Product ID");
        BaseUIManager.Instance.ShowLoadingIcon(true);

        List<PaymentListCreditData> list = DataManager.Instance.GetDataList<PaymentListCreditData>();
        getProductList(MakeProductList(list));

        // Polls every frame; getProductInfoCallBack clears the flag.
        while (IsBusy)
        {
            yield return null;
        }
        Debug.Log("IsSuccess() : " + m_ProductResult.getIsSuccess());
        if (m_ProductResult.getIsSuccess())
        {
            BaseUIManager.Instance.ShowLoadingIcon(false);
            callback(true);
        }
        else
        {
            callback(false);
            string title = "エラー:" + m_ProductResult.getCode();
            string text = "購入リストの取得に失敗しました";
            Debug.LogError(title + text);
            BaseUIManager.Instance.ShowLoadingIcon(false);
            BaseUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(title, text, TextWindowType.ButtonOK, null));

            yield break;
        }
    }

    private List<string> MakeProductList(List<PaymentListCreditData> datas)
    {
        // 購入するアイテムの商品IDを下記のリストにのみ追加してください
        // 商品IDは、APIから取得したデータ、もしくはFront Adminより登録済みの商品IDを追加してください
        List<string> list = new List<string>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Keeps entries whose is_credit matches whether the current kind is coins. Example:
            // entries A (true), B (false) and C (true) give [A, C] under KIND_CREDIT and [B] under
            // KIND_ITEM.
            if (datas[i].is_credit == (ItemBuy == ObjKind.KIND_CREDIT))
            {
                list.Add(datas[i].product_id);
            }
        }
        Debug.Log("Finish Make List");
        
        return list;
    }

    /// <summary>
    /// Logs the kind and starts BuyProcess; the kind left by the last OpenSetting decides which
    /// server endpoint is used.
    /// </summary>
    public void BuyItem(string id, BoolParameterDel callbackError, ParameterDel<PaymentData> callbackSuccess)
    {
        switch (ItemBuy){
            case ObjKind.KIND_CREDIT:
                Debug.Log("Buy Coin");
                break;
            case ObjKind.KIND_ITEM:
                Debug.Log("Buy Vip Ticket");
                break;
        }
        StartCoroutine(BuyProcess(id, callbackError, callbackSuccess));
    }
    /// <summary>
    /// Order is store purchase, server verification, server payment update, then store consume.
    /// callbackError gets false only for a user cancel and true for every other failure;
    /// callbackSuccess gets the server's PaymentData, which stays null when local data is used.
    /// </summary>
    private IEnumerator BuyProcess(string id, BoolParameterDel callbackError, ParameterDel<PaymentData> callbackSuccess)
    {
        PaymentData data = null;
        bool isBusy = false;
        bool isBack = false;
        Connections con = new Connections();

        BaseUIManager.Instance.ShowLoadingIcon(true);

        // Dev purchase mode skips both the store purchase and the store consume.
        if (!BaseUIManager.Instance.IsDevPurchase)
        {
            itemPurchase(id);
            // Polls the shared flag until itemPurchaseCallBack has stored m_PurchaseResult.
            while (IsBusy)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (!m_PurchaseResult.getIsSuccess())
            {
                string text = string.Empty;

                // error は、failedの可能性があるので、キャンセルを調査
                if (m_PurchaseResult.getCode() == -1005)
                {
                    text = "キャンセルしました";
                    callbackError(false);
                } else {
                    text = "購入処理に失敗しました";
                    callbackError(true);
                }

                // The title is the error prefix followed directly by the code; for example, code 7
                // gives the prefix then 7.
                ToTextWindowPara para = new ToTextWindowPara(TITLE_ERROR + m_PurchaseResult.getCode(), text, TextWindowType.ButtonOK, null);
                BaseUIManager.Instance.ShowLoadingIcon(false);
                BaseUIManager.Instance.Open<TextWindow>(para);
                Debug.LogError(text);

                yield break;
            }
        }


        Debug.Log("Successed!!");


        // isBusy here is a local flag for the server calls, separate from the store's IsBusy
        // property.
        if (!DataManager.Instance.IsUseLocalData)
        {
            isBusy = true;

            // Coins go to RequestPayment and items to RequestPaymentItem; the real mode sends the
            // store receipt and signature, while dev mode sends the product ID with an empty
            // signature.
            switch (ItemBuy)
            {
                case ObjKind.KIND_CREDIT:
                    if (!BaseUIManager.Instance.IsDevPurchase)
                    {
                        string receipt = m_PurchaseResult.getReceipt();
                        string signature = m_PurchaseResult.getSignature();
                        con.RequestPayment(receipt, signature, (result, isError) =>
                        {
                            if (isError)
                            {
                                isBack = true;
                            }
                            else
                            {
                                data = result;
                                BaseUIManager.Instance.ShowLoadingIcon(true);
                            }
                            isBusy = false;
                        });
                    }
                    else
                    {
                        con.RequestPayment(id, string.Empty, (result, isError) =>
                        {
                            if (isError)
                            {
                                isBack = true;
                            }
                            else
                            {
                                data = result;
                                BaseUIManager.Instance.ShowLoadingIcon(true);
                            }
                            isBusy = false;
                        });
                    }
                    break;
                case ObjKind.KIND_ITEM:
                    if (!BaseUIManager.Instance.IsDevPurchase)
                    {
                        string receipt = m_PurchaseResult.getReceipt();
                        string signature = m_PurchaseResult.getSignature();
                        con.RequestPaymentItem(receipt, signature, (result, isError) =>
                        {
                            if (isError)
                            {
                                isBack = true;
                            }
                            else
                            {
                                data = result;
                                BaseUIManager.Instance.ShowLoadingIcon(true);
                            }
                            isBusy = false;
                        });
                    }
                    else
                    {
                        con.RequestPaymentItem(id, string.Empty, (result, isError) =>
                        {
                            if (isError)
                            {
                                isBack = true;
                            }
                            else
                            {
                                data = result;
                                BaseUIManager.Instance.ShowLoadingIcon(true);
                            }
                            isBusy = false;
                        });
                    }
                    break;
            }
        }

        // Waits for whichever verification request was sent; with local data isBusy never became
        // true.
        while (isBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // A verification error reports true and returns before consuming, so the store purchase
        // stays unconsumed.
        if (isBack)
        {
            callbackError(true);
            yield break;
        }

        if (!DataManager.Instance.IsUseLocalData)
        {
            isBusy = true;

            // Sends the kind to the server and saves the returned user info under
            // ApiDefine.user_info.
            con.RequestPaymentUpdate(ItemBuy, (info, isError) => 
                                     {
                                         if (isError)
                                         {
                                             isBack = true;
                                         } else {
                                             BaseUIManager.Instance.ShowLoadingIcon(true);
                                             DataManager.Instance.UpdateData(ApiDefine.user_info, info);
                                         }
                                         isBusy = false; 
                                     });
        }

        while (isBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (isBack)
        {
            callbackError(true);
            yield break;
        }

        if (!BaseUIManager.Instance.IsDevPurchase)
        {
            yield return new WaitForEndOfFrame();

            Debug.Log("Consume Recipt");
            // 消費処理
            itemConsume(m_PurchaseResult);
            while (IsBusy)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (m_ConsumeResult.getIsSuccess())
            {
                // コインの場合、商品情報を再取得
                if (ItemBuy != ObjKind.KIND_CREDIT)
                {
                    BaseUIManager.Instance.ShowLoadingIcon(false);
                    callbackSuccess(data);
                }
                else {
                    // Coin purchases reload product info before reporting; if that reload fails,
                    // callbackError(true) is called even though both server steps succeeded.
                    StartCoroutine(RequestProductList((isSuccess) =>
                        {
                            if (isSuccess)
                            {
                                callbackSuccess(data);
                            }
                            else {
                                callbackError(true);
                            }
                        }));
                }
            }
            else {
                // Consume failure shows the code and reports true; the server steps have already
                // completed by this point.
                string title = "エラー:" + m_ConsumeResult.getCode();
                string text = "購入完了処理に失敗しました";
                ToTextWindowPara para = new ToTextWindowPara(title, text, TextWindowType.ButtonOK, null);
                BaseUIManager.Instance.ShowLoadingIcon(false);
                BaseUIManager.Instance.Open<TextWindow>(para);
                callbackError(true);
                yield break;
            }
        }
        else {
            // Dev purchase mode reports success straight after the server steps.
            BaseUIManager.Instance.ShowLoadingIcon(false);
            callbackSuccess(data);
        }



    }


}

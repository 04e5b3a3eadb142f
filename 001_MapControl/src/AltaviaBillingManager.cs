/*
 * Connects the game to a native Android billing layer. Public calls such as billingStart,
 * getItemInfoAsync, itemPurchase and itemConsume_Android are forwarded to
 * AltaviaAndroidBillingManager. The handlers ending in _ANDROID, subscribed in init, turn each
 * native result into a result object and pass it to the matching public callback field. One
 * asyncFlag keeps these calls in sequence: each call sets it before the native call and its
 * handler clears it, and a call that arrives in between gets an immediate "Failed" result with
 * code -2. Successful purchases are kept as JSON receipts in an encrypted file until consumed, and
 * billing start reports any that are still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AltaviaBillingManager : MonoBehaviour {

	/// <summary>
	/// Appended to Application.persistentDataPath in init to form SavePath, the one file that holds
	/// the saved receipt list.
	/// </summary>
	private const string FILE_NAME = "/reciept.bytes";
	/// <summary>
	/// Keys of each receipt entry in the stored JSON list. receiptCheck, receiptSave and
	/// receiptDelete must all use these same three keys.
	/// </summary>
	private const string DIC_KEY_PRODUCT_ID = "id";
	private const string DIC_KEY_RECEIPT = "recipt";
	private const string DIC_KEY_SIGNATURE = "signature";
	/// <summary>
	/// A GUID formatted with "N" is 32 hex digits, so Substring(0, 32) in setUniqueKey keeps the
	/// whole GUID.
	/// </summary>
	private const int Key_LENGTH = 32;
	/// <summary>
	/// Seconds that checkTimeOut waits, measured with Time.time, before it stops polling a request.
	/// </summary>
	private const float CONNECT_TIMEOUT = 60f;

	// リスナー
	public System.Action<InitResult> billingStartCallBack = delegate {};
	/// <summary>
	/// Each callback starts as an empty delegate, so the handlers can invoke it without a null
	/// check even when nothing has been assigned.
	/// </summary>
	public System.Action<ProductResult> getItemInfoCallBack = delegate {};
	public System.Action<PurchaseResult> itemPurchaseCallBack = delegate {};
	public System.Action<ConsumeResult> itemConsumeCallBack = delegate {};

	// システム処理用
	private static AltaviaBillingManager _instance;
	private string publicKey;
	private string uniqueKey;
	private bool debugFlag;
	/// <summary>
	/// Busy flag shared by billing start, item info with a product list, purchase and consume. It
	/// is true from the native call until the matching _ANDROID handler runs.
	/// </summary>
	private bool asyncFlag = false;
	private string itemInfoUrl;
	private string receiptCheckUrl;
	/// <summary>
	/// Read only as a null test by getItemInfoAsyncCache and receiptCheck(String), which start
	/// their request while it is null.
	/// </summary>
	private List<string> productIdList;

	// HTTP通信用
	private WWW _www;

	// レシート保存・比較用
	private string SavePath;

	/// <summary>
	/// Call this once before any other use, passing the component itself. It sets the instance that
	/// GetInstance returns, builds SavePath and subscribes the four native handlers; each further
	/// call adds the handlers again, so they would run once per subscription.
	/// </summary>
	public void init(AltaviaBillingManager tbm)
	{
		_instance = tbm;
		SavePath = Application.persistentDataPath + FILE_NAME;

		//ユニティちゃん決済リスナー
		InitCallBack();
	}

	//リスナーを登録
		void InitCallBack() {
		AltaviaAndroidBillingManager.GetInstance().initCallback += initResult_ANDROID;
		AltaviaAndroidBillingManager.GetInstance().getProductInfoAsyncCallback += itemInfoAsync_ANDROID;
		AltaviaAndroidBillingManager.GetInstance().itemPurchaseCallback += itemPurchase_ANDROID;
		AltaviaAndroidBillingManager.GetInstance().itemConsumeCallback += itemConsume_ANDROID;
	}


	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Returns null until init has stored an instance.
	/// </summary>
	public static AltaviaBillingManager GetInstance()
	{
		return _instance;
	}

	// 決済モジュールを初期化(非同期)
	public void billingStart(string publicKey) {
		Debug.Log("billingStart public key : " + publicKey);
		setPublicKey(publicKey);
		billingStart();
	}

	// 決済モジュールを初期化(非同期)
	public void billingStart() {
		Debug.Log("billingStart");
		// The debug flag is pushed before the native init, so setDebugFlag must be called before
		// billingStart to take effect.
		if(!asyncFlag) {
			asyncFlag = true;

			AltaviaAndroidBillingManager.GetInstance().callSetDebug(debugFlag);
			AltaviaAndroidBillingManager.GetInstance().callInit(publicKey);
		}
		else {
			// Rejected while busy, but the caller still gets a callback, with code -2 and an empty
			// receipt list.
			List<ReceiptInfo> retReceiptList = new List<ReceiptInfo>();
			InitResult ret = new InitResult(false, "Failed", -2, false, retReceiptList);

			billingStartCallBack(ret);
		}
	}

	/// <summary>
	/// 各プロダクト情報の取得処理(非同期)
	/// アイテム情報を取得する前に、必ず<システム初期化(非同期)>
	/// が成功している事。
	/// </summary>
	public void getItemInfoAsync() {
		// Requests itemInfoUrl over HTTP. The response is only logged and no callback fires,
		// unlike the overload that takes a product list.
		StartCoroutine(itemInfoWWW());
	}

	/// <summary>
	/// [キャッシュ対応] 各プロダクト情報の取得処理(非同期)
	/// アイテム情報を取得する前に、必ず<システム初期化(非同期)>
	/// が成功している事。
	/// </summary>
	public void getItemInfoAsyncCache() {
		if(productIdList == null) {
			StartCoroutine(itemInfoWWW());
		}
	}

	/// <summary>
	/// 各プロダクト情報の取得処理(非同期)
	/// アイテム情報を取得する前に、必ず<システム初期化(非同期)>
	/// が成功している事。
	/// </summary>
	public void getItemInfoAsync(List<string> productIdList) {
		//処理が終わるまで連続起動はしない
		if(!asyncFlag) {
			// Cleared by itemInfoAsync_ANDROID. A second call before then gets an empty failed
			// ProductResult with code -2.
			asyncFlag = true;
			//Android動作開始
			AltaviaAndroidBillingManager.GetInstance().callGetItemInfoAsync(productIdList);
		}
		else {
			List<ProductInfo> retProductList = new List<ProductInfo>();
			ProductResult ret = new ProductResult(false, "Failed", -2, retProductList);
			getItemInfoCallBack(ret);
		}
	}

	/// <summary>
	/// 各プロダクト情報の取得処理
	/// アイテム情報を取得する前に、必ず<システム初期化(非同期)>
	/// が成功している事。
	/// </summary>
	public List<ProductInfo> getItemInfo(List<string> productIdList) {
		// Synchronous path: returns an empty list if the inventory or either of its dictionaries
		// is null.
		List<ProductInfo> retProductInfo = new List<ProductInfo>();
		Inventory inventory = AltaviaAndroidBillingManager.GetInstance ().callGetItemInfo (productIdList);
		if (inventory != null) {
			Dictionary<string, SkuDetails> mSkuM = inventory.getMSkuMDic();
			Dictionary<string, Purchase> mPurchaseM = inventory.getMPurchaseDic();
			if (mSkuM != null && mPurchaseM != null) {
				foreach (KeyValuePair<string, SkuDetails> pair in mSkuM){
					// b marks the product as owned when any purchase in the inventory has the same
					// SKU. The inner loop scans every purchase, so the cost grows with products
					// times purchases.
					bool b = false;
					SkuDetails skuDetails = pair.Value;
					foreach (KeyValuePair<string, Purchase> pair2 in mPurchaseM) {
						Purchase purchase = pair2.Value;
						if(skuDetails.getmSku().Equals( purchase.getmSku())){
							b = true;
						}
					}
					retProductInfo.Add(new ProductInfo(skuDetails.getmSku(),
						skuDetails.getmTitle(),
						skuDetails.getmDescription(),
						skuDetails.getmPrice(), null, b));

				}
			}
		}

		return retProductInfo;
	}

	/// <summary>
	/// 商品購入処理(非同期)
	/// ユニークキーを使った購入時の改竄チェック
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	/// <param name="uniqueKey">Unique key unique key.</param>
	public void itemPurchase(string productId, string uniqueKey) {
		// The busy flag is checked before the key is stored, so a rejected call leaves an
		// outstanding purchase's key in place. The overload then sets the flag and, because
		// uniqueKey is now non-null, sends this key instead of generating one.
		if(!asyncFlag) {
			setUniqueKey(uniqueKey);
			//購入処理を呼ぶで
			itemPurchase(productId);
		}
		else {
			PurchaseResult ret = new PurchaseResult(false, "Failed", -2, null, null, null, null);

			itemPurchaseCallBack(ret);
		}
	}

	/// <summary>
	/// 商品購入処理(非同期)
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	public void itemPurchase(string productId) {
		if(!asyncFlag) {
			asyncFlag = true;
			// With no caller key a fresh GUID is used. itemPurchase_ANDROID later compares it with
			// the purchase's developer payload and then resets it to null.
			if(uniqueKey == null) {
				setUniqueKey();
			}

			AltaviaAndroidBillingManager.GetInstance().callItemPurchase(productId, uniqueKey);
		}
		else {
			PurchaseResult ret = new PurchaseResult(false, "Failed", -2, null, null, null, null);

			itemPurchaseCallBack(ret);
		}
	}

	/// <summary>
	/// レシートのチェック処理
	/// </summary>
	public void receiptCheck(String receipt) {
		// Posts the receipt to receiptCheckUrl only while productIdList is null. The reply is
		// logged and not passed to any callback.
		if(productIdList == null) {
			StartCoroutine(receiptCheckWWW(receipt));
		}
	}

	/// <summary>
	/// 商品消費処理(非同期)※Androidのみ
	/// (Android専用)
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	public void itemConsume_Android(string productId) {
		if(!asyncFlag) {
			asyncFlag = true;

			// On success, itemConsume_ANDROID deletes the stored receipt whose signature matches
			// the consumed purchase.
			AltaviaAndroidBillingManager.GetInstance().callConsumeAsync(productId);
		}
		else {
			ConsumeResult ret = new ConsumeResult(false, "Failed", -2, null, null, null, null);

			itemConsumeCallBack(ret);
		}
	}

	public void itemConsume_iOS(string sig)
	{
	}

	/// <summary>
	/// 決済モジュールを初期化(非同期)
	/// </summary>
	public void initResult_ANDROID(bool isSuccess, string msg, int result) {
		// Cleared first, so the callback receiver can start the next operation straight away.
		asyncFlag = false;

		List<ReceiptInfo> retReceiptList = new List<ReceiptInfo>();
		bool mUnacknowledgedRecipt = false;
		// Pending receipts are read from the file whether or not init succeeded. Any entry means a
		// purchase was saved but not yet consumed, and it is reported through the InitResult flag
		// and list.
		retReceiptList = receiptCheck();
		if (retReceiptList.Count > 0) {
			mUnacknowledgedRecipt = true;
		} else {
			mUnacknowledgedRecipt = false;
		}

		InitResult ret = new InitResult(isSuccess, msg, result, mUnacknowledgedRecipt, retReceiptList);

		billingStartCallBack(ret);
	}

	public void itemInfoAsync_ANDROID(bool isSuccess, Result result, Inventory inventory) {
		asyncFlag = false;

		//Purchasemyと比較して存在チェックする（あると所持済み）
		Dictionary<string, SkuDetails> mSkuM = inventory.getMSkuMDic();
		Dictionary<string, Purchase> mPurchaseM = inventory.getMPurchaseDic();

		//アイテム情報に所持済み判定を追加する
		List<ProductInfo> retProductList = new List<ProductInfo>();

		// Products are listed only on success. A failure still reaches the callback, with an empty
		// list and the native message and response code.
		if (isSuccess) {
			foreach (KeyValuePair<string, SkuDetails> pair in mSkuM)
			{
				bool b = false;
				SkuDetails skuDetails = pair.Value;

				foreach (KeyValuePair<string, Purchase> pair2 in mPurchaseM) {
					Purchase purchase = pair2.Value;
					if(skuDetails.getmSku().Equals( purchase.getmSku()))
					{
						b = true;
					}
				}
				retProductList.Add(new ProductInfo(skuDetails.getmSku(),
					skuDetails.getmTitle(),
					skuDetails.getmDescription(),
					skuDetails.getmPrice(), null, b));

			}
		}

		ProductResult ret = new ProductResult(isSuccess, result.getmMessage(), result.getmResponse(), retProductList);

		getItemInfoCallBack(ret);
	}

	public void itemPurchase_ANDROID(bool isSuccess, Result result, Purchase purchase) {
		asyncFlag = false;

		string retPurchaseTime = null;
		string retMessageAndroid;
		int retResponse;
		bool retIsSuccess = isSuccess;

		// When the native side gives no Result, the message and code are built here: "Success"
		// with 0, or "Failed" with -1.
		if (result != null) {
			retMessageAndroid = result.getmMessage ();
			retResponse = result.getmResponse ();
		} else if (isSuccess) {
			retMessageAndroid = "Success";
			retResponse = 0;
		} else {
			retMessageAndroid = "Failed";
			retResponse = -1;
		}


		if (purchase != null) {
			//UnixTimeをyyyy/MM/dd HH:mm:ss で表示
			if(purchase.getmPurchaseTime() >= 0) {
				// A negative purchase time leaves the time string null instead of being formatted.
				retPurchaseTime = timeFormatCnvert(purchase.getmPurchaseTime());
			}

			//購入完了時にDeveloperPayloadの文字列を比較し、改竄チェックを行う。
			if(isSuccess && !uniqueKey.Equals(purchase.getmDeveloperPayload())) {
				//購入が改竄されている
				retIsSuccess = false;
				// A successful purchase whose developer payload differs from the key sent with it
				// is reported as failed with code -3 and is not saved.
				retMessageAndroid = "Failed";
				retResponse = -3;
			}

			//レシート保存(成功時のみ)
			if(retIsSuccess) {
				// Only purchases still counted as successful are stored, so billing start can
				// report them until they are consumed.
				receiptSave(purchase.getmSku(), purchase.getmOriginalJson(), purchase.getmSignature());
			}
		}
		// ユニークキーを削除
		uniqueKey = null;

		// The key was cleared above, so the next purchase without a caller key gets a new GUID.
		// Purchase fields are null when no purchase came back.
		PurchaseResult ret = new PurchaseResult(retIsSuccess, retMessageAndroid, retResponse
			, purchase != null ? purchase.getmOriginalJson() : null
			, purchase != null ? purchase.getmSku() : null, retPurchaseTime
			, purchase != null ? purchase.getmSignature() : null);

		itemPurchaseCallBack(ret);
	}

	public void itemConsume_ANDROID(bool isSuccess, Result result, Purchase purchase) {
		asyncFlag = false;

		string retMessageAndroid;
		int retResponse;
		string retPurchaseTime = null;

		if (result != null) {
			retMessageAndroid = result.getmMessage ();
			retResponse = result.getmResponse ();
		} else if (isSuccess) {
			retMessageAndroid = "Success";
			retResponse = 0;
		} else {
			retMessageAndroid = "Failed";
			retResponse = -1;
		}

		if (isSuccess) {
			// Only a successful consume removes the stored receipt, matched by the purchase
			// signature.
			receiptDelete (purchase.getmSignature());
		}

		if (purchase != null) {
			if(purchase.getmPurchaseTime() >= 0) {
				retPurchaseTime = timeFormatCnvert(purchase.getmPurchaseTime());
			}
		}

		ConsumeResult ret = new ConsumeResult(isSuccess, retMessageAndroid, retResponse
			, purchase != null ? purchase.getmOriginalJson() : null
			, purchase != null ? purchase.getmSku() : null, retPurchaseTime
			, purchase != null ? purchase.getmSignature() : null);

		itemConsumeCallBack(ret);
	}

// 公開鍵をセット
	private void setPublicKey(string publicKey) {
		this.publicKey = publicKey;
	}

	// ユニークキーをセット
	private void setUniqueKey() {
		// Called only when no key is set, giving a 32-character lowercase hex key.
		this.uniqueKey = System.Guid.NewGuid().ToString("N").Substring(0, Key_LENGTH);
	}

	// ユニークキーをセット
	private void setUniqueKey(string uniqueKey) {
		this.uniqueKey = uniqueKey;
	}


	/// <summary>
	/// デバッグフラグを設定
	///	※初期値はfasle
	/// </summary>
	/// <param name="debugFlag">If set to <c>true</c> debug flag.</param>
	public void setDebugFlag(bool debugFlag) {
		// Read only when billingStart calls into the native layer.
		this.debugFlag = debugFlag;
	}

	/// <summary>
	/// アイテム情報取得のURLセット
	/// </summary>
	/// <param name="url">URL.</param>
	public void setItemInfoUrl(string url) {
		itemInfoUrl = url;
	}

	/// <summary>
	///レシートチェックのURLセット
	/// </summary>
	/// <param name="url">URL.</param>
	public void setReceiptCheckUrl(string url) {
		receiptCheckUrl = url;
	}

	/// <summary>
	/// アイテム情報を取得の非同期処理
	/// </summary>
	/// <returns>The info w.</returns>
	IEnumerator itemInfoWWW() {
		
		//アイテム情報を取得

		_www = new WWW(itemInfoUrl);
		// Resumes after the request finishes or after CONNECT_TIMEOUT has passed. The outcome is
		// only written to the log.
		yield return StartCoroutine(checkTimeOut(_www));
		if(_www.error != null) {
			Debug.Log("NG:"+_www.error);
		} else if(_www.isDone) {
			Debug.Log("OK:"+_www.text);
		}
	}

	/// <summary>
	/// レシートチェック処理
	/// </summary>
	/// <returns>The check w.</returns>
	/// <param name="recipt">Recipt.</param>
	IEnumerator receiptCheckWWW(string recipt) {

		//レシートを送信
		WWWForm form = new WWWForm ();
		// Sent as a form POST with the single field "recipt".
		form.AddField ("recipt", recipt);
		_www = new WWW (receiptCheckUrl, form);
		yield return StartCoroutine(checkTimeOut(_www));

		if(_www.error != null) {
			Debug.Log("NG:"+_www.error);
		} else if (_www.isDone) {
			Debug.Log("OK:"+_www.text);
		}
	}


	/// <summary>
	/// 接続タイムアウトチェック処理
	/// </summary>
	/// <returns>The time out.</returns>
	/// <param name="www">Www.</param>
	IEnumerator checkTimeOut(WWW www) {
		// Polls once per frame. For example, a request started at Time.time 10 is abandoned at the
		// first frame on or after 70.
		float requestTime = Time.time;
		while(!www.isDone) {
			if(Time.time - requestTime < CONNECT_TIMEOUT) {
				yield return null;
			}
			else {
				Debug.LogWarning("TimeOut");
				break;
			}
		}
		// One extra frame is yielded after the loop ends, whether it ended by completion or by
		// timeout.
		yield return null;
	}


	//UnixTimeをyyyy/MM/dd HH:mm:ss で表示
	private string timeFormatCnvert(long purchaseTime) {
		// The epoch is built without a DateTimeKind, and ToLocalTime treats such a value as UTC,
		// so the Unix millisecond time becomes device local time. For example, 86,400,000 ms lands
		// exactly one day after the epoch before the conversion.
		System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0);

		UNIX_EPOCH = UNIX_EPOCH.AddMilliseconds(purchaseTime);
		UNIX_EPOCH = UNIX_EPOCH.ToLocalTime();
		string ret = UNIX_EPOCH.ToString("yyyy/MM/dd HH:mm:ss");
		return ret;
	}

	// *********************
	// Android専用処理
	// *********************

	public List<ReceiptInfo> receiptCheck() {
		// Reads the whole receipt file. Null, empty or "[]" content yields an empty list;
		// otherwise each JSON object becomes one ReceiptInfo.
		List<ReceiptInfo> retListInfo = new List<ReceiptInfo>();

		//保留中のレシートがないかチェック
		string retInfoAndroid = EncryptionManager.GetInstance().getData(SavePath);
		if (retInfoAndroid != null && !String.Empty.Equals(retInfoAndroid) && !"[]".Equals(retInfoAndroid)) {

			IList ilist =  (IList)MiniJSON.Json.Deserialize(retInfoAndroid);

			// Values are cast straight to string, so each stored object is expected to carry all
			// three keys with string values.
			foreach (IDictionary idic in ilist) {

				Debug.Log ("get receit : id = " + (String)idic [DIC_KEY_PRODUCT_ID]
					+ " / receit / signature = " + (String)idic [DIC_KEY_SIGNATURE]);

				retListInfo.Add (new ReceiptInfo ((String)idic [DIC_KEY_PRODUCT_ID],
					(String)idic [DIC_KEY_RECEIPT],
					(String)idic [DIC_KEY_SIGNATURE]));
			}
		}

		return retListInfo;
	}

	/// <summary>
	/// レシートを保存
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="recipt">Recipt.</param>
	/// <param name="signature">recipt.</param>
	private void receiptSave(string id, string recipt, string signature) {
		Debug.Log ("-------------------------------------------------- AltaviaBillingManager.receiptSave(" 
			+ "id : " + id + " / recipt / signature : " + signature);

		// Rewrites the whole file. Existing entries are copied back in order, and the new one is
		// appended only if no saved entry has the same signature and the signature is not null or
		// empty. For example, two saved receipts plus a new signature give three entries, and
		// saving that signature again leaves three.
		List<ReceiptInfo> mListInfo = receiptCheck ();

		IList retListInfo = new List<IDictionary>();
		bool b = false;
		Debug.LogWarning ("保存前：" + mListInfo.Count);
		foreach (ReceiptInfo receiptInfo in mListInfo) {
			//保存済みのアーイテムを判定
			if (signature.Equals (receiptInfo.getSignatureAndroid ())) {
				b = true;
			}
			//消費するまで残している他のレシートも保存しておく
			IDictionary mListIDic = new Dictionary<string, string> ();
			mListIDic.Add (DIC_KEY_PRODUCT_ID, receiptInfo.getProductId ());
			mListIDic.Add (DIC_KEY_RECEIPT, receiptInfo.getReceipt ());
			mListIDic.Add (DIC_KEY_SIGNATURE, receiptInfo.getSignatureAndroid ());
			retListInfo.Add (mListIDic);
		}
		//保存途中でシグネチャが等しいなら登録処理しない
		if (b == false) {
			if (signature != null && !signature.Equals (String.Empty)) {
				IDictionary mDictionary = new Dictionary<string, string> ();
				mDictionary.Add (DIC_KEY_PRODUCT_ID, id);
				mDictionary.Add (DIC_KEY_RECEIPT, recipt);
				mDictionary.Add (DIC_KEY_SIGNATURE, signature);
				retListInfo.Add (mDictionary);
			}
		}
		string mList = MiniJSON.Json.Serialize(retListInfo);
		EncryptionManager.GetInstance ().savaData (mList, SavePath);

		Debug.LogWarning ("保存後：" + retListInfo.Count);
	}

	/// <summary>
	/// レシートを削除
	/// </summary>
	/// <param name="recipt">Recipt.</param>
	private void receiptDelete(string recipt) {
		Debug.Log ("-------------------------------------------------- AltaviaBillingManager.receiptDelete("
			+ "recipt : " + recipt);

		//保留中のレシートがないかチェック
		List<ReceiptInfo> mListInfo = receiptCheck ();

		// The argument is compared with each stored signature, not with the receipt text. The
		// saved list is rebuilt as dictionaries so it can be edited and serialised again.
		IList retListInfo = new List<IDictionary>();

		Debug.LogWarning ("削除前：" + mListInfo.Count);

		foreach (ReceiptInfo receiptInfo in mListInfo) {
			//消費するまで残している他のレシートも保存しておく
			IDictionary mListIDic = new Dictionary< string, string>();
			mListIDic.Add(DIC_KEY_PRODUCT_ID , receiptInfo.getProductId());
			mListIDic.Add(DIC_KEY_RECEIPT , receiptInfo.getReceipt());
			mListIDic.Add(DIC_KEY_SIGNATURE, receiptInfo.getSignatureAndroid());
			retListInfo.Add(mListIDic);
		}

		if (retListInfo != null) {
			// Walks backwards so that RemoveAt does not shift entries still to be visited. Every
			// entry with the given signature is removed, and the file is rewritten even when none
			// matched.
			for (int i=retListInfo.Count-1 ;0<=i; --i) {
				IDictionary dic = (IDictionary)retListInfo[i];
				// 削除項目を削除
				if (dic [DIC_KEY_SIGNATURE].Equals (recipt)) {
					retListInfo.RemoveAt (i);
				}
			}

			var mList = MiniJSON.Json.Serialize(retListInfo);
			EncryptionManager.GetInstance ().savaData (mList, SavePath);

			Debug.LogWarning ("削除後：" + retListInfo.Count);
		}
	}

	public void allReceiptDelete() {
		// receiptCheck reads an empty file body as no pending receipts.
		EncryptionManager.GetInstance().savaData("", SavePath);
	}
}

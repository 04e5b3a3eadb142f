/*
 * Wraps a native iOS billing plugin linked into the app. Static methods forward to the imported
 * functions, passing the handle that init stores. Instance methods named on… take JSON message
 * strings, parse them with MiniJSON into Result, Transaction and ProductInfo objects, and raise C#
 * events. init must run first, because every native wrapper passes billingNativeManager and
 * GetInstance returns null before it. Messages for purchased, failed, restored and error all raise
 * purchaseCallBack, so listeners tell them apart by the result's code and message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

// Apple.iOSネイティブプラグイン
public class TecoiOSBillingManager : MonoBehaviour {

	/// <summary>
	/// Given the GameObject's name. The returned native handle is kept in billingNativeManager and
	/// used for all later calls.
	/// </summary>
	[DllImport ("__Internal")]	//iOSのDLL呼び出し方法
	private static extern IntPtr _billing_init(string gameObject, bool transparent);

	[DllImport ("__Internal", EntryPoint = "_setDebugLog")]  //iOSのDLL呼び出し方法
	private static extern void _setDebugLog(IntPtr instance, bool flag);
	[DllImport ("__Internal")]	//iOSのDLL呼び出し方法
	private static extern bool _canMakePurchase(IntPtr instance);
	[DllImport ("__Internal")]	//iOSのDLL呼び出し方法
	private static extern void _init_purchase(IntPtr instance);
	[DllImport ("__Internal")]	//iOSのDLL呼び出し方法
	private static extern void _start_inapp_purchase(IntPtr instance, string pID);
	[DllImport ("__Internal")]	//iOSのDLL呼び出し方法
	private static extern void _request_product_data(IntPtr instance, string pID);
	[DllImport ("__Internal")]	//iOSのDLL呼び出し方法
	private static extern void _request_product_data_multiple(IntPtr instance, string[] pIDs, int strSize);
	[DllImport ("__Internal")]	//iOSのDLL呼び出し方法
	private static extern string _request_product_data_multiple_sync(IntPtr instance, string[] pIDs, int strSize);

	/// <summary>
	/// Static so that the static wrappers can reach it. It stays IntPtr.Zero until init runs.
	/// </summary>
	static private IntPtr billingNativeManager;
	public event System.Action<PaymentInfo> requestProductCallBack = delegate {};
	public event System.Action<TransactionInfo> purchaseCallBack = delegate {};
	public event System.Action<TransactionInfo> finishPurchaseCallBack = delegate {};

	private static TecoiOSBillingManager _instance;

	public class TransactionInfo
	{
		public Result result;
		public Transaction transactionInfo;

		public TransactionInfo(Result result, Transaction transactionInfo)
		{
			this.result = result;
			this.transactionInfo = transactionInfo;
		}
	};

	public class PaymentInfo
	{
		public Result result;
		public List<ProductInfo> productInfo;

		public PaymentInfo(Result result, List<ProductInfo> productInfo)
		{
			this.result = result;
			this.productInfo = productInfo;
		}
	};

	public class Result
	{
		public string message;
		public int resultCode;

		/// <summary>
		/// Copies only keys that are present with non-null values, so a missing resultCode leaves 0
		/// and a missing message leaves null. Convert.ToInt32 accepts whatever numeric type the
		/// JSON parser produced.
		/// </summary>
		public Result(IDictionary mResult) {
			if(mResult != null) {
				if(mResult ["message"] != null) {
					message = (string)mResult ["message"];
				}
				if(mResult ["resultCode"] != null) {
					resultCode = System.Convert.ToInt32 (mResult ["resultCode"]);
				}
			}
		}
	};

	public class Transaction
	{
		public string identifier;
		public string date;
		public string receipt;

		/// <summary>
		/// Same rule as Result: any absent field stays null.
		/// </summary>
		public Transaction(IDictionary mTransaction) {
			if(mTransaction != null) {
				if(mTransaction ["identifier"] != null) {
					identifier = (string)mTransaction ["identifier"];
				}
				if(mTransaction ["date"] != null) {
					date = (string)mTransaction ["date"];
				}
				if(mTransaction ["receipt"] != null) {
					receipt = (string)mTransaction ["receipt"];
				}
			}
		}
	};

	public class ProductInfo
	{
		public string price;
		public string identifier;
		public string title;
		public string description;
		public string local;

		/// <summary>
		/// Each field is cast to string, so price and the other values must arrive as JSON strings,
		/// not numbers.
		/// </summary>
		public ProductInfo(IDictionary productInfo) {
			if(productInfo != null) {
				if(productInfo ["price"] != null) {
					price = (string)productInfo ["price"];
				}
				if(productInfo ["identifier"] != null) {
					identifier = (string)productInfo ["identifier"];
				}
				if(productInfo ["title"] != null) {
					title = (string)productInfo ["title"];
				}
				if(productInfo ["description"] != null) {
					description = (string)productInfo ["description"];
				}
				if(productInfo ["local"] != null) {
					local = (string)productInfo ["local"];
				}
			}
		}
	};

	// Use this for initialization
	void Start () {
	}

	public static TecoiOSBillingManager GetInstance() {
		return _instance;
	}

	/// <summary>
	/// 決済モジュールを初期化
	/// </summary>
	/// <param name="tibm">.</param>
	public void init(TecoiOSBillingManager tibm) {
		_instance = tibm;
		billingNativeManager = _billing_init (gameObject.name, false);

	}

	//決済が可能になっているか確認
	public static bool canMakePurchase(){
		bool retCanMakePurchase = _canMakePurchase (billingNativeManager);
		return retCanMakePurchase;
	}

	//決済モジュールの初期化
	public static void initPurchase() {
		_init_purchase(billingNativeManager);
	}

	//プロダクト情報を取得
	public static void requestProductData(string pID) {
		_request_product_data (billingNativeManager, pID);
	}

	//"プロダクト情報を取得
	public static void requestProductsData(string[] pIDs) {
		_request_product_data_multiple(billingNativeManager, pIDs, pIDs.Length);
	}

	//"プロダクト情報を取得(同期処理)
	public static PaymentInfo requestProductsDataSync(string[] pIDs) {
		// Blocks until the native call returns a JSON string, then parses it in the same way as
		// onProductResult but raises no event.
		string message = _request_product_data_multiple_sync(billingNativeManager, pIDs, pIDs.Length);
		PaymentInfo retPaymentInfo = getPaymentInfoStatic(message);

		return retPaymentInfo;
	}

	//プロダクト情報を購入
	public static void startPurchase(string pID) {
		_start_inapp_purchase(billingNativeManager, pID);
	}

	// 課金SDKログ出力:on/off
	public static void setDebug(bool flag) {
		_setDebugLog(billingNativeManager, flag);
	}

	//プロダクト情報を取得した時に返るメッセージ
	//byte型で返すと遅いのでjson型にシリアライズして返します
	//info.productInfo で情報がとれます
	public void onProductResult(string message) {
		//publicの変数とプライベートの変数で定義を分けています
		PaymentInfo result = getPaymentInfo (message);
		if(requestProductCallBack != null) {
			requestProductCallBack(result);
		}
	}

	//購入処理中
	public void onPurchaing(string message) {
		// Parsed, but no event is raised for the in-progress state.
		TransactionInfo result = getTransactionInfo (message);
	}

	//購入処理成功
	public void onPurchased(string message) {
		TransactionInfo result = getTransactionInfo (message);
		if (purchaseCallBack != null) {
			purchaseCallBack (result);
		}
	}

	//購入処理失敗
	public void onPurchaseFailed(string message) {
		TransactionInfo result = getTransactionInfo (message);
		if (purchaseCallBack != null) {
			purchaseCallBack (result);
		}
	}

	//購入処理リストア成功
	public void onPurchaseRestored(string message) {
		TransactionInfo result = getTransactionInfo (message);
		if (purchaseCallBack != null) {
			purchaseCallBack (result);
		}
	}

	//購入処理エラー
	public void onPurchaseError(string message) {
		TransactionInfo result = getTransactionInfo (message);
		if (purchaseCallBack != null) {
			purchaseCallBack (result);
		}
	}

	//終了処理
	public void onRemoveTransaction(string message) {
		// Parsed, but no event is raised when a transaction is removed.
		TransactionInfo result = getTransactionInfo (message);
	}

	//トランザクションの返ってくるメッセージは単体だから処理が楽ですねぇ
	//TransactionInfo.resultで色々とれます
	//TransactionInfo.transactionInfoでトランザクション情報がとれます
	public TransactionInfo getTransactionInfo(string message) {
		// A message that does not parse to an object gives a TransactionInfo with both fields
		// null. A missing Result or TransactionInfo key gives an object with default fields.
		IDictionary mValue =  (IDictionary)MiniJSON.Json.Deserialize(message);
		Result result = null;
		Transaction transactionInfo = null;

		if (mValue != null) {
			result = new Result((IDictionary)mValue ["Result"]);
			transactionInfo = new Transaction((IDictionary)mValue ["TransactionInfo"]);
		}

		return new TransactionInfo(result, transactionInfo);
	}

	//プロダクトリストは取れるのが複数で取れるのでこれもやかましくなってしまっていますね。）
	//PaymentInfo.resultで色々とれてPaymentInfo.productInfo[id].price → +価格
	public PaymentInfo getPaymentInfo(string message) {
		IDictionary mValue =  (IDictionary)MiniJSON.Json.Deserialize(message);
		Result result = null;
		List<ProductInfo> productInfo = new List<ProductInfo>();

		if (mValue != null) {
			result = new Result((IDictionary)mValue ["Result"]);

			IList mProductInfo = (IList)mValue["ProductInfo"];
			// Expects a ProductInfo array in the message. Each element becomes one ProductInfo, in
			// message order.
			foreach (IDictionary aProductInfo in mProductInfo) {
				ProductInfo info = new ProductInfo(aProductInfo);
				productInfo.Add(info);
			}
		}

		return new PaymentInfo(result, productInfo);
	}
		
	/// <summary>
	/// Static copy of getPaymentInfo, so requestProductsDataSync can parse without an instance.
	/// </summary>
	public static PaymentInfo getPaymentInfoStatic(string message) {
		IDictionary mValue =  (IDictionary)MiniJSON.Json.Deserialize(message);
		Result result = null;
		List<ProductInfo> productInfo = new List<ProductInfo>();

		if (mValue != null) {
			result = new Result((IDictionary)mValue ["Result"]);

			IList mProductInfo = (IList)mValue["ProductInfo"];
			foreach (IDictionary aProductInfo in mProductInfo) {
				ProductInfo info = new ProductInfo(aProductInfo);
				productInfo.Add(info);
			}
		}

		return new PaymentInfo(result, productInfo);
	}

	static string myGameObj = "TecoiOSBillingManager";

}

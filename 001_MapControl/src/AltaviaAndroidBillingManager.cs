/*
 * Bridges Unity to a native Android billing helper object: init creates the Java helper and hands
 * it the current activity, the call methods forward requests to it, and the matching on...Result
 * methods receive JSON replies, turn them into Result, Inventory and Purchase objects and fire the
 * public callback delegates with a success flag. A reply counts as success only when its result
 * code is 0. init must run first: until it sets nativeBillingUtil, callInit does nothing and the
 * other calls have no helper to use. The id from the last purchase, consume or async item request
 * is kept in productId or idList so the later reply can be looked up by that id.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

public class AltaviaAndroidBillingManager : MonoBehaviour {

	/// <summary>
	/// Set only by init, so GetInstance returns null until init has run.
	/// </summary>
	private static AltaviaAndroidBillingManager _instance = null;
	
	public AndroidJavaObject unityActivity = null;
	public AndroidJavaObject curActivity = null;
	public AndroidJavaObject nativeBillingUtil = null;
	
	private string productId;
	private List<string> idList;

	private static string myGameObj = "AltaviaAndroidBillingManager";

	/// <summary>
	/// Callbacks start as empty delegates so invoking them needs no null check; callers replace or
	/// add to them.
	/// </summary>
	public Action<bool ,string ,int > initCallback = delegate(bool a , string b ,int c){};
	public Action<bool, Result , Inventory> getProductInfoAsyncCallback = delegate (bool a , Result b ,Inventory c){};
	public Action<bool, Result , Purchase> getProductInfoCallback = delegate (bool a , Result b ,Purchase c){};
	public Action<bool, Result , Purchase> itemPurchaseCallback = delegate (bool a , Result b ,Purchase c){};
	public Action<bool, Result , Purchase> itemConsumeCallback = delegate (bool a , Result b ,Purchase c){};

	void Start () {
	}

	//Singletonインスタンスを返す
	public static AltaviaAndroidBillingManager GetInstance(){
		return _instance;

	}

	/// <summary>
	/// Stores the given component as the singleton, then reads Unity's current activity through the
	/// UnityPlayer class before passing it to the new native helper.
	/// </summary>
	public void init(AltaviaAndroidBillingManager tabm)
	{
		_instance = tabm;
		AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		unityActivity = jclass.GetStatic<AndroidJavaObject>("currentActivity");

		nativeBillingUtil = new AndroidJavaObject("jp.co.bririrel.billing.AndroidNativeBillingUtil");
		nativeBillingUtil.Call("passUnityActivity", unityActivity);
	}

	//Debugをtrue/falseに設定
	public void callSetDebug(bool DebugFlag)
	{
		nativeBillingUtil.Call ("setDebug", DebugFlag);
	}

	//BillingClient初期化
	public void callInit(string base64EncodedPublicKey)
	{
		if (nativeBillingUtil != null) {
			// This object's name goes to the native side together with the key.
			nativeBillingUtil.Call ("init", base64EncodedPublicKey , gameObject.name);
		}
	}

	//BillingClientからのinitコールバック
	public void onInitResult(string str)
	{
		// An empty reply is reported as failure with code -1 and a fixed message, without parsing.
		if(str == string.Empty){
			initCallback(false,"instance already exists",-1);

		}else{

			ResultRetention rr = JsonDeserialize (str,string.Empty);

			// Response 0 is success; any other code, including -1 from a reply with no result
			// section, is passed on as failure.
			if (rr.result.getmResponse () == 0) {
				initCallback (true, rr.result.getmMessage (), rr.result.getmResponse ());
			} else {
				initCallback (false, rr.result.getmMessage () , rr.result.getmResponse ());
			}
		}
	}

	//Unity mainthread動作用getItemInfo
	public Inventory callGetItemInfo(List<string> idList)
	{
		// Starts as an empty inventory so a null parse, as from an empty reply, still returns a
		// non-null object.
		Inventory inventory = new Inventory (null, null);
		//itemの情報を取得
		string json = jsonSerialize(idList);
		
		// Blocking call: the native helper returns the item JSON directly, parsed here with the
		// same ids that were requested.
		string str = nativeBillingUtil.Call<string>("getItemInformation",json);
		ResultRetention rr = JsonDeserialize (str, idList);
		if(rr != null){
			inventory = rr.inventory;
		}
	
		return inventory;
		
	}
	//非同期
	public void callGetItemInfoAsync(List<string> idList)
	{
		// Kept for onGetItemInformationAsyncResult, which looks up only these ids in the reply; a
		// second request before the reply replaces them.
		this.idList = idList;
		//itemの情報を取得
		string json = jsonSerialize(idList);
		
		nativeBillingUtil.Call("getItemInformationAsync",json);
	}
	public void onGetItemInformationAsyncResult(string str)
	{
		ResultRetention rr = JsonDeserialize (str , idList);
		if(rr == null){
			// A null parse (empty reply) yields code -1 and an empty inventory.
			getProductInfoAsyncCallback(false, new Result (null), new Inventory (null, null));
		}else if(rr.result.getmResponse() == 0){
			getProductInfoAsyncCallback(true,rr.result,rr.inventory);
		}else{
			getProductInfoAsyncCallback(false,rr.result,rr.inventory);
		}
		
	}

	//itemの購入処理
	public void callItemPurchase(string itemname ,string uniqueKey)
	{
		// Remembered so onItemPurchaseResult can pick this product out of the reply's inventory
		// maps.
		productId = itemname;
		
		nativeBillingUtil.Call ("itemPurchase" ,itemname , uniqueKey);
	}

	//itemの購入処理結果
	public void onItemPurchaseResult(string str)
	{
		ResultRetention rr = JsonDeserialize (str , productId);
		if(rr == null){
			Result result = new Result (null);
			Purchase purchase = new Purchase (null);
			itemPurchaseCallback (false, result , purchase);
		}else{
			if(rr.result.getmResponse() == 0){
				itemPurchaseCallback (true,rr.result , rr.purchase);
			}else{
				itemPurchaseCallback (false,rr.result , rr.purchase);
			}
		}
	}

	//itemの消費処理
	public void callConsumeAsync(string itemname)
	{
		// Shares productId with the purchase call, so whichever of the two ran last decides which
		// id the next reply is read with.
		productId = itemname;
		
		nativeBillingUtil.Call ("consumeAsync" , itemname);
	}
	
	//itemの消費処理結果
	public void onConsumeAsyncResult(string str)
	{
		ResultRetention rr = JsonDeserialize (str , productId);
		
		if(rr == null){
			Result result = new Result (null);
			Purchase purchase = new Purchase (null);
			itemConsumeCallback (false, result , purchase);
		}else{
			if(rr.result.getmResponse() == 0){
				itemConsumeCallback (true ,rr.result , rr.purchase);
			}else{

				itemConsumeCallback (false,rr.result , rr.purchase);
			}
		}
	}

	//単数 json→クラスへ
	private ResultRetention JsonDeserialize(string json , string id)
	{
		// Wraps the single id in a one-element list, e.g. "tier1" becomes ["tier1"], so both
		// overloads share the list lookup.
		List<string> idList = new List<string> ();	
		idList.Add(id);
		ResultRetention rr = JsonDeserialize (json, idList);
		return rr;
	}

	//json→クラス詰め替え
	private ResultRetention JsonDeserialize(string json , List<string> idList)
	{
		// Each part keeps its null-built form (Result code -1, empty Purchase and Inventory) when
		// the reply lacks that section.
		Result result = new Result (null);
		Purchase purchase = new Purchase (null);
		Inventory inventory = new Inventory (null, null);
		
		// Only an empty string returns null; any other text is handed to the JSON parser.
		if(string.Empty.Equals (json)){
			Debug.Log ("json is no data");
			return null;
		}
		
		IDictionary dic = (IDictionary)Json.Deserialize(json);
		
		if(((IDictionary)dic ["inventory"]) != null){
			IDictionary dic2 = (IDictionary)dic ["inventory"];
			
			Dictionary<string, Purchase> purchaseMap = new Dictionary<string, Purchase>();
			Dictionary<string, SkuDetails> skuMap = new Dictionary<string,SkuDetails> ();
			
			if(((IDictionary)dic2 ["mPurchaseMap"]) != null){
				IDictionary purchaseDic = (IDictionary)dic2 ["mPurchaseMap"];
				// Only requested ids are copied: for ids [a, b] and a map holding b and c,
				// purchaseMap gets just b. A repeated id in the list makes Add throw.
				for(int i = 0 ;idList.Count > i ; i++){
					if(((IDictionary)purchaseDic [idList[i]]) != null){
						Purchase P = new Purchase((IDictionary)purchaseDic [idList[i]]);
						purchaseMap.Add (idList[i] , P);
					}
				}
			}
			
			
			if(((IDictionary)dic2 ["mSkuMap"]) != null){
				IDictionary skuDic = (IDictionary)dic2 ["mSkuMap"];
				
				for(int i = 0 ;idList.Count > i ; i++){
					if(((IDictionary)skuDic [idList[i]]) != null){
						SkuDetails S = new SkuDetails((IDictionary)skuDic [idList[i]]);
						skuMap.Add (idList[i] , S);
					}
				}
			}
			// Built only when an inventory section exists; its maps may be empty if none of the
			// ids matched.
			inventory = new Inventory (skuMap, purchaseMap);
		}
		
		
		if(((IDictionary)dic ["result"]) != null){
			IDictionary resultDic = (IDictionary)dic ["result"];
			result = new Result (resultDic);
		}
		
		
		// Purchase and consume callbacks pass this top-level purchase on, while item-info
		// callbacks use the inventory instead.
		if(((IDictionary)dic ["purchase"]) != null){
			IDictionary purchaseDic2 = (IDictionary)dic ["purchase"];
			purchase = new Purchase (purchaseDic2);
		}
		
		ResultRetention rr = new ResultRetention (inventory , result ,purchase);
		return rr;
		
	}

	//jsonに
	private string jsonSerialize(List<string> IdList)
	{
		// Sends the ids as a JSON array, e.g. ["a","b"].
		return Json.Serialize (IdList);
	}

	/// <summary>
	/// Bundles the three parsed parts of one reply; JsonDeserialize always fills all three with
	/// non-null objects.
	/// </summary>
	public class ResultRetention{
		public Inventory inventory ;
		public	Result result ;
		public	Purchase purchase;
		
		public ResultRetention(Inventory inventory ,Result result ,Purchase purchase){
			this.inventory = inventory;
			this.result = result;
			this.purchase = purchase;		
		}
	};


}

using System;
using System.Collections;

/// <summary>
/// One purchase as the store reports it. A null dictionary leaves every value null and the purchase
/// time negative (unknown); otherwise the time is in milliseconds since 1970.
/// </summary>
[Serializable]
public class Purchase
{
	private string mSku;
	private long mPurchaseTime;
	private string mDeveloperPayload;
	private string mOriginalJson;
	private string mSignature;

	public Purchase(IDictionary purchaseDic)
	{
		if(purchaseDic == null){
			mPurchaseTime = -1;
		}else{
			mSku = (string)purchaseDic["mSku"];
			mPurchaseTime = purchaseDic["mPurchaseTime"] == null ? -1 : Convert.ToInt64(purchaseDic["mPurchaseTime"]);
			mDeveloperPayload = (string)purchaseDic["mDeveloperPayload"];
			mOriginalJson = (string)purchaseDic["mOriginalJson"];
			mSignature = (string)purchaseDic["mSignature"];
		}
	}

	public string getmSku(){
		return mSku;
	}

	public long getmPurchaseTime(){
		return mPurchaseTime;
	}

	public string getmDeveloperPayload(){
		return mDeveloperPayload;
	}

	public string getmOriginalJson(){
		return mOriginalJson;
	}

	public string getmSignature(){
		return mSignature;
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// The store's answer on a set of products: their details and the purchases the player owns, both by
/// product id. Either map may be null (an empty answer).
/// </summary>
[Serializable]
public class Inventory
{
	private Dictionary<string, SkuDetails> mSkuMap;
	private Dictionary<string, Purchase> mPurchaseMap;

	public Inventory(Dictionary<string, SkuDetails> skuMap, Dictionary<string, Purchase> purchaseMap)
	{
		mSkuMap = skuMap;
		mPurchaseMap = purchaseMap;
	}

	public Dictionary<string, SkuDetails> getMSkuMDic(){
		return mSkuMap;
	}

	public Dictionary<string, Purchase> getMPurchaseDic(){
		return mPurchaseMap;
	}
}

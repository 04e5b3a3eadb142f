/*
 * Holds one product's store listing read from a parsed JSON dictionary, exposed through getters
 * only.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class SkuDetails
{
	private string mItemType;
	private string mSku;
	private string mType;
	private string mPrice;
	private string mTitle;
	private string mDescription;
	private string mJson;

	/// <summary>
	/// A null dictionary leaves every field null; otherwise each field is read by its own key and
	/// cast to string.
	/// </summary>
	public SkuDetails(IDictionary skuDetailDic)
	{
		if(skuDetailDic == null){
			mItemType = null;
			mSku = null;
			mType = null;
			mPrice = null;
			mTitle = null;
			mDescription = null;
			mJson = null;
		}else{
			mItemType = (string)skuDetailDic["mItemType"];
			mSku = (string)skuDetailDic["mSku"];
			mType = (string)skuDetailDic["mType"];
			mPrice = (string)skuDetailDic["mPrice"];
			mTitle = (string)skuDetailDic["mTitle"];
			mDescription = (string)skuDetailDic["mDescription"];
			mJson = (string)skuDetailDic["mJson"];
		}
	}
	public string getmItemType(){
		return mItemType;
	}
	public string getmSku(){
		return mSku;
	}
	public string getmType(){
		return mType;
	}
	public string getmPrice(){
		return mPrice;
	}
	public string getmTitle(){
		return mTitle;
	}
	public string getmDescription(){
		return mDescription;
	}
	public string getmJson(){
		return mJson;
	}
}

/*
 * Asset data for purchasing: per-platform product ID lists, a development or production mode, and
 * the Android public key.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseSettings : ScriptableObject
{
	public enum PurchaseType {
		DEVELOPMENT,
		PRODUCTION
	}

	public List<string> AndroidProductIds;
	public List<string> iOSProductIds;
	public PurchaseType TypeOfPurchase;
    public string AndroidBase64RSA = string.Empty;
}

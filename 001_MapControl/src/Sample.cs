/*
 * Shows game code driving billing through AltaviaBillingManager: billingStart, getProductList,
 * itemPurchase and itemConsume forward requests, and the four handlers, attached while the
 * component is enabled, log each outcome by code. A successful init asks for info on four fixed
 * test products, and a successful info reply consumes each product still marked as purchased, so
 * start, lookup and consume chain without further calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sample : MonoBehaviour
{
	/// <summary>
	/// Created on the first GetInstance call as a new GameObject named Sample.
	/// </summary>
	private static Sample _instance;
	private List<string> id = new List<string>();

	void OnEnable()
	{
		// Handlers are attached on enable and removed on disable, so a disabled Sample receives no
		// billing results.
		AltaviaBillingManager.GetInstance().billingStartCallBack += initCallBack;
		AltaviaBillingManager.GetInstance().getItemInfoCallBack += getProductInfoCallBack;
		AltaviaBillingManager.GetInstance().itemPurchaseCallBack += itemPurchaseCallBack;
		AltaviaBillingManager.GetInstance().itemConsumeCallBack += itemConsumeCallBack;
	}

	void OnDisable()
	{
		AltaviaBillingManager.GetInstance().billingStartCallBack -= initCallBack;
		AltaviaBillingManager.GetInstance().getItemInfoCallBack -= getProductInfoCallBack;
		AltaviaBillingManager.GetInstance().itemPurchaseCallBack -= itemPurchaseCallBack;
		AltaviaBillingManager.GetInstance().itemConsumeCallBack -= itemConsumeCallBack;
	}

	void Start()
	{
		// Keeps the object across scene loads.
		DontDestroyOnLoad (this);
	}

	public static Sample GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GameObject("Sample").AddComponent<Sample>();
		}
		return _instance;
	}

	public void billingStart(bool debugFlag, string base64EncodedPublicKey)
	{
		// The debug flag is set before billing starts.
		AltaviaBillingManager.GetInstance().setDebugFlag(debugFlag);
		AltaviaBillingManager.GetInstance ().billingStart (base64EncodedPublicKey);
	}

	public void getProductList(List<string> idList)
	{
		AltaviaBillingManager.GetInstance().getItemInfoAsync(idList);
	}

	public List<ProductInfo> productList(List<string> idList)
	{
		// Unlike getProductList, returns the product list directly instead of through
		// getProductInfoCallBack.
		List<ProductInfo> list = AltaviaBillingManager.GetInstance().getItemInfo(idList);
		return list;
	}

	public void itemPurchase(string productId)
	{
		AltaviaBillingManager.GetInstance().itemPurchase(productId);
	}

	public void receiptCheck(string receipt)
	{
		AltaviaBillingManager.GetInstance().receiptCheck(receipt);
	}

	public void itemConsume(PurchaseResult purchaseResult)
	{
		// Consumes by the product id carried in the purchase result.
		AltaviaBillingManager.GetInstance().itemConsume_Android(purchaseResult.getProductId());
	}

	public void initCallBack(InitResult initResult)
	{
		if (initResult.getIsSuccess())
		{
			Debug.Log("課金init処理成功しました");

			id.Add("jp.co.bririrel.billing.test.tier1");
			id.Add("jp.co.bririrel.billing.test.tier2");
			id.Add("jp.co.bririrel.billing.test.tier3");
			id.Add("jp.co.bririrel.billing.test.tier4");
			// Asks for info asynchronously; the reply arrives in getProductInfoCallBack.
			AltaviaBillingManager.GetInstance().getItemInfoAsync(id);
		}
		else
		{
			// Failure codes map to fixed log lines; -2 means another async operation is still
			// running, and unlisted codes log the reply's own message.
			switch (initResult.getCode())
			{
			case -1:
				Debug.Log("課金init処理失敗しました");
				break;
			case -2:
				Debug.Log("既に別のAsync処理が動作しているため実行できません");
				break;
			case -3:
				Debug.Log("課金処理サポートチェックでエラーが起きました");
				break;
			default :
				Debug.Log(initResult.getMessage());
				break;
			}
		}
	}

	public void getProductInfoCallBack(ProductResult productResult)
	{
		List<ProductInfo> list = productResult.getProductInfo();

		if (productResult.getIsSuccess())
		{
			Debug.Log("アイテム情報取得処理成功しました");
			foreach (ProductInfo productInfo in list)
			{
				// Each product still flagged as purchased is consumed, e.g. an earlier tier2
				// purchase that was never consumed.
				if (productInfo.getPurchasedFlag())
				{
					AltaviaBillingManager.GetInstance().itemConsume_Android(productInfo.getProductId());
				}
			}
		}
		else
		{
			switch (productResult.getCode())
			{
			case -1:
				Debug.Log("アイテム情報取得処理失敗しました");
				break;
			case -2:
				Debug.Log("既に別のAsync処理が動作しているため実行できません");
				break;
			default:
				Debug.Log(productResult.getMessage());
				break;
			}
		}
	}

	public void itemPurchaseCallBack(PurchaseResult purchaseResult)
	{
		if (purchaseResult.getIsSuccess())
		{
			Debug.Log("アイテム購入処理成功しました");
		}
		else
		{
			// Purchase failures add -3 for a signature mismatch, 7 for an item already owned and
			// -1005 for a user cancel.
			switch (purchaseResult.getCode())
			{
			case -1:
				Debug.Log("アイテム購入処理失敗しました");
				break;
			case -2:
				Debug.Log("既に別のAsync処理が動作しているため実行できません");
				break;
			case -3:
				Debug.Log("signatureが一致しませんでした");
				break;
			case 7:
				Debug.Log("アイテムが既に購入されています");
				break;
			case -1005:
				Debug.Log("ユーザからキャンセルされました");
				break;
			default:
				Debug.Log(purchaseResult.getMessage());
				break;
			}
		}
	}

	public void itemConsumeCallBack(ConsumeResult consumeResult)
	{		
		if (consumeResult.getIsSuccess())
		{
			Debug.Log("アイテム消費処理成功しました");
		}
		else
		{
			switch (consumeResult.getCode())
			{
			case -1:
				Debug.Log("アイテム消費処理失敗しました");
				break;
			case -2:
				Debug.Log("既に別のAcync処理が動作しているため実行できません");
				break;
			default:
				Debug.Log(consumeResult.getMessage());
				break;
			}
		}
	}
}

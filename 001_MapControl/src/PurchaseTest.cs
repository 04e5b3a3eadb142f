/*
 * Scene test harness for PurchaseManager. A button calls Init once; Init starts billing with the
 * dev flag and Android key from the settings asset and waits on the manager's busy flag. If the
 * init result reports unreflected receipts, those are consumed first; the harness then requests
 * product info for the Android IDs and, on success, clones InitButton once per ID. Each clone buys
 * its product and then consumes it. Failures are only logged, with their codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseTest : MonoBehaviour
{

    public Button InitButton;
    public PurchaseSettings Setting;

    PurchaseManager Manager;

    List<string> productList;

    bool isDev;

    /// <summary>
    /// Set at the start of StartInit, so further Init calls return early even while the first run
    /// is still going.
    /// </summary>
    bool isInit;
    private void Awake()
    {
        // Read in Awake, so Setting must already be assigned when the object wakes.
        isDev = (Setting.TypeOfPurchase == PurchaseSettings.PurchaseType.DEVELOPMENT);
        // Touching the singleton creates the manager object if none exists yet.
        Manager = PurchaseManager.instance;
    }

    public void Init()
    {
        if (isInit)
        {
            return;
        }
        StartCoroutine("StartInit");
    }

    private IEnumerator StartInit()
    {
        isInit = true;
        Manager.billingStart(isDev, Setting.AndroidBase64RSA);
        productList = Setting.AndroidProductIds;

        while (Manager.IsBusy)
        {
            yield return null;
        }
        // The existing-instance message counts as success, matching PurchaseManager's setup flow.
        if (Manager.m_InitResult.getIsSuccess() || Manager.m_InitResult.getMessage() == "instance already exists")
        {
            Debug.Log("UnReflectionFlag:" + Manager.m_InitResult.getUnReflectionFlag());
            if (PurchaseManager.instance.m_InitResult.getUnReflectionFlag())
            {
                Debug.Log("UnReflectionFlag:" + Manager.m_InitResult.getUnReflectionFlag());
                //確認画面表示
                ConfirmUnReflectPurchase();
                yield break;
            }
        }
        else
        {
            string text = "エラー:" + Manager.m_InitResult.getCode();
            text += "初期化に失敗しました";
            Debug.LogError(text);
            yield break;
        }

        StartCoroutine(RequestProductList());

    }

    private void ConfirmUnReflectPurchase()
    {
        StartCoroutine(RequestUnReflectPurchase());
    }

    private IEnumerator RequestProductList()
    {
        Manager.getProductList(productList);

        while (Manager.IsBusy)
        {
            yield return null;
        }
        Debug.Log("IsSuccess() : " + Manager.m_ProductResult.getIsSuccess());
        if (Manager.m_ProductResult.getIsSuccess())
        {
            PrepareItems();
        }
        else
        {
            string text = "エラー:" + Manager.m_ProductResult.getCode();
            text += "購入リストの取得に失敗しました";
            Debug.LogError(text);
            yield break;
        }
    }

    private IEnumerator RequestUnReflectPurchase()
    {
        // 消費していない商品を確定
        List<ReceiptInfo> reciptList = Manager.m_InitResult.getReceiptInfoList();
        // Consumes each receipt listed by the last init result, then requests the product list.
        Debug.Log("unreflected count : " + reciptList.Count);
        foreach (ReceiptInfo receipt in reciptList)
        {
            Manager.itemConsume(receipt);
        }

        StartCoroutine(RequestProductList());

        yield break;
    }

    private void PrepareItems()
    {
        // Buttons come from the settings list, not from the product info the store returned.
        foreach (string id in Setting.AndroidProductIds)
        {
            MakeButton(id);
        }
    }

    private void MakeButton(string id)
    {
        GameObject buttonPrefab = Instantiate(InitButton.gameObject);
        Button button = buttonPrefab.GetComponent<Button>();
        button.onClick.RemoveAllListeners();

        // Per-call copy captured by the click lambda.
        string btnId = id;
        // The label is the first child's Text; placing the clone under InitButton's parent puts it
        // beside the template.
        button.transform.GetChild(0).GetComponent<Text>().text = id;
        button.transform.SetParent(InitButton.transform.parent);
        button.name = id;
        button.onClick.AddListener(() => Buy(btnId));
    }

    private void Buy(string id)
    {
        Debug.Log("ProductId:" + id);
        StartCoroutine(BuyProcess(id));
    }

    private IEnumerator BuyProcess(string id)
    {
        Manager.itemPurchase(id);
        while (Manager.IsBusy)
        {
            yield return null;
        }
        if (!Manager.m_PurchaseResult.getIsSuccess())
        {
            string text = string.Empty;

            // error は、failedの可能性があるので、キャンセルを調査
            if (Manager.m_PurchaseResult.getCode() == -1005)
            {
                text = "キャンセルしました";
            }
            else
            {
                text = "エラー:" + PurchaseManager.instance.m_PurchaseResult.getCode();
                text += "購入処理に失敗しました";
            }

            Debug.LogError(text);
            yield break;
        }

        Debug.Log("Successed!!");

        Debug.Log("Consume Recipt");
        Manager.itemConsume(Manager.m_PurchaseResult);
        while (Manager.IsBusy)
        {
            yield return null;
        }
        // The success branch is empty; only a consume failure is logged, with its code.
        if (Manager.m_ConsumeResult.getIsSuccess())
        {
        }
        else
        {
            string text = "エラー:" + Manager.m_ConsumeResult.getCode();
            text += "購入完了処理に失敗しました";
            Debug.LogError(text);
        }

    }


}

/*
 * Classifies one HTTP response into a RESPONSE_STATE by running checks in a fixed order, where the
 * first match decides. Each check parses the JSON again and reads error_code, retry,
 * is_enable_version or bundle_version. Because of the order, a response with retry 3 and
 * error_code 10000 yields FORCE_TO_TITLE, not NORMAL, and one that matches nothing, such as an
 * unlisted error code with retry 0, yields NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class ResponseHandler
{
    const string ERROR_CODE = "error_code";

    // 審査バージョンの存在
    const string REVIEW_VERSION = "is_review_version";

    // 現在使われているバージョンの存在
    const string ENABLE_VERSION = "is_enable_version";

    // サーバーにある最新のAssetBundleのバージョン
    const string BUNDLE_VERSION = "bundle_version";

    // serverから通達されるretry方法
    const string RETRY = "retry";

    /// <summary>
    /// Packet under test; Validate expects its response to be a string.
    /// </summary>
    HTTPPacket m_PacketToValidate;

	public ResponseHandler(HTTPPacket packet)
    {
        m_PacketToValidate = packet;
    }

    public RESPONSE_STATE Validate()
    {
        string json = (string)m_PacketToValidate.response;

        // レスポンスが存在しているかをチェック
        if(!string.IsNullOrEmpty(m_PacketToValidate.error))
        {
            // A transport error wins over any body content.
            return RESPONSE_STATE.NO_RESPONSE;
        }

        // JSONがvalidかをチェック
        if(!IsValidJson(json))
        {
			// Null, empty or non-object JSON stops here, so every later check can deserialize a
			// dictionary.
			return RESPONSE_STATE.INVALID_JSON;
        }

        // メンテナンス中の場合
        if(IsMaintainenceMode(json))
        {
            return RESPONSE_STATE.MAINTENENCE;
        }

        // 有効なバージョンでない場合
        if(IsUpdateVersionExists(json))
        {
            // Reached when is_enable_version reads false.
            return RESPONSE_STATE.VERSION_UPDATE;
        }

        // forcetotitle判定
        if(IsForceToTitle(json))
        {
            // The retry field selects the outcome: 3 forces title, 4 neglects as duplicate, 1 is
            // retryable and 2 prohibits retry.
            return RESPONSE_STATE.FORCE_TO_TITLE;
        }

        // 何もしない判定
        if(IsNeglect(json))
        {
            return RESPONSE_STATE.NEGLECT_FOR_DUPLICATE;
        }
        
        // リトライ可能かをチェック
        if(IsRetryAble(json))
        {
            return RESPONSE_STATE.FAIL_AND_RETRYABLE;
        }

        if(IsForceDeleteReceipt(json))
        {
            // Error codes 50501 and 50502 delete all stored receipts as a side effect before
            // returning.
            return RESPONSE_STATE.FORCE_DELETE_RECEIPT;
        }

        // リトライ禁止かをチェック
        if(IsRetryProhibited(json))
        {
            return RESPONSE_STATE.FAIL_AND_RETRY_PROHIBITED;
        }

        
        // viewで該当しないERRORが存在するかをチェック
        if(IsAltaviaBillingError(json))
        {
            return RESPONSE_STATE.NONE;
        }

        // 成功したレスポンスかをチェック
        if(IsResponseSucceed(json))
        {
            // ここから先は成功してることが確定されたあとの中身確認

            // AssetBundleの更新オファーがきているかを確認
            if(IsAssetBundleUpdate(json))
            {
                // Only a success response is checked for a newer asset bundle version.
                return RESPONSE_STATE.ASSET_BUNDLE_UPDATE;
            }

            return RESPONSE_STATE.NORMAL;
        }

        /// ここにたどり着くということは未定義なやつ！		
        return RESPONSE_STATE.NONE;
    }

    private bool IsMaintainenceMode(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        // Errorcode取得
        long error_code = Data.Utility.CastChildWith<long>(dict, ERROR_CODE);
        
        if(error_code == 0L)
        {
            return false;
        }

        // Only error_code 99999 counts as maintenance.
        return error_code == 99999L;
    }

    private bool IsUpdateVersionExists(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        // アップデートが該当するかをチェック
        bool enable_version = Data.Utility.CastChildWith<bool>(dict, ENABLE_VERSION);

        return !enable_version;
    }

    private bool IsForceToTitle(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        int retryCode = (int)Data.Utility.CastChildWith<long>(dict, RETRY);

        // The long value is cast to int before comparison.
        return retryCode == 3;
    }

    private bool IsNeglect(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);
        int retryCode = (int)Data.Utility.CastChildWith<long>(dict, RETRY);

        return retryCode == 4;
    }

    private bool IsRetryAble(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        // retry値取得
        int retryCode = (int)Data.Utility.CastChildWith<long>(dict, RETRY);

        return retryCode == 1;
    }

    private bool IsRetryProhibited(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        // retry値取得
        int retryCode = (int)Data.Utility.CastChildWith<long>(dict, RETRY);
        return retryCode == 2;
    }

    /// <summary>
    /// Success requires error_code exactly 10000.
    /// </summary>
    private bool IsResponseSucceed(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        // Errorcode取得
        long error_code = Data.Utility.CastChildWith<long>(dict, ERROR_CODE);

          if(error_code == 0L)
        {
            return false;
        }

        return error_code == 10000L;
    }

    /// <summary>
    /// For error code 50502, deletes all receipts through the billing manager, logs a message and
    /// returns true, which Validate maps to NONE.
    /// </summary>
    private bool IsAltaviaBillingError(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        long error_code = Data.Utility.CastChildWith<long>(dict, ERROR_CODE);

        if(error_code == 50502L)
        {
            AltaviaBillingManager.GetInstance().allReceiptDelete();

            string errorMsg = "ダイヤ受け取り確認:" + error_code; 
            errorMsg+= "受取完了済であることを確認しました\nダイヤの数に問題がありましたら\n上記コードとレシート情報を添付して\nお問い合わせください";
            Debug.LogError(errorMsg);

            return true;
        }
        return false;
    }

    private bool IsForceDeleteReceipt(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        long error_code = Data.Utility.CastChildWith<long>(dict, ERROR_CODE);
        
        if(error_code == 50502L || error_code == 50501L)
        {
            AltaviaBillingManager.GetInstance().allReceiptDelete();

            string errorMsg = "ダイヤ受け取り確認:" + error_code;
            Debug.LogError(errorMsg);

            return true;
        }
        return false;
    }

    private bool IsValidJson(string json)
    {
        if(string.IsNullOrEmpty(json))
        {
            return false;
        }

        IDictionary dict = (IDictionary)Json.Deserialize(json);

        if(dict == null)
        {
            return false;
        }

        return true;
    }

    private bool IsAssetBundleUpdate(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);

        // bundle_version is cast to string and handed to AssetBundleProcessor.IsAssetUpdated.
        string bundleVersion = (string)dict[BUNDLE_VERSION];

        return AssetBundleProcessor.IsAssetUpdated(bundleVersion);

    }
}

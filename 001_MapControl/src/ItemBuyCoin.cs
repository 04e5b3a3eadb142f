/*
 * Fills one row of the coin shop from a PaymentListCreditData: coin image and amount, yen price,
 * and for sale offers a discount badge plus a first-purchase bonus marker. Setup must run before
 * the buy button is used, since the button hands the stored offer to the callback given to Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using PGCommon;

/// <summary>
/// コインの購入リストアイテム
/// </summary>

public class ItemBuyCoin : MonoBehaviour {

    [SerializeField] private Image iconCoin;					//コイン
    [SerializeField] private Text valueCoin;					//値段
    [SerializeField] private Text valuePrice;					//価格
    [SerializeField] private Text txtSale;                      //割引表記
    [SerializeField] private GameObject objFirstBuy;            //初回購入特典アイテム
    
    protected PaymentListCreditData m_Data;
    protected ParameterDel<PaymentListCreditData> m_OnClickBuy;

    /// <summary>
    /// Thousands separators, e.g. 1200 shows as ￥1,200.
    /// </summary>
    private const string TEXT_VALUE_CREDIT = "￥{0:#,0}";
    private const string TITLE_IN_COMMON = "購入完了";
    private const string TEXT_IN_COMMON = "{0:#,0}コインを\n購入しました";
    private const string TEXT_SALE = "{0}％割引";
    /// <summary>
    /// Layout when both markers show: index 0 places the bonus marker, index 1 the discount badge.
    /// </summary>
    private Vector3[] posIconSale = new Vector3[2]{ new Vector3(0.0f, 24.6f, 0.0f), new Vector3(0.0f, -27.3f, 0.0f) };

    private ObjData coin = new ObjData() { obj_kind = 120, obj_id = 1, obj_value = 1 };

	/// <summary>
	/// セットアップ
	/// </summary>
    public void Setup(PaymentListCreditData data, Sprite pict, ParameterDel<PaymentListCreditData> onClickBuy) {
        m_Data = data;
        iconCoin.sprite = pict;
        valueCoin.text = m_Data.credit.ToString("#,0");
        valuePrice.text = string.Format(TEXT_VALUE_CREDIT, m_Data.price);
        m_OnClickBuy = onClickBuy;
        // Both markers start hidden so an offer without a sale shows neither.
        txtSale.transform.parent.gameObject.SetActive(false);
        objFirstBuy.SetActive(false);

        //割引対象のものなら割引表記を表示する
        if (data.SaleType != TypeSale.Non)
        {
            txtSale.transform.parent.gameObject.SetActive(true);
            // With a zero base price the badge stays visible with its text unchanged and the bonus
            // marker hidden.
            if (m_Data.base_price == 0)
            {
                Debug.LogError("BasePrice is Zero!");
                return;
            }
            // Integer arithmetic truncates: price 480 on base 600 gives 100 - 80 = 20, price 500
            // gives 100 - 83 = 17.
            int v = 100-(m_Data.price * 100 / m_Data.base_price);
            txtSale.text = string.Format(TEXT_SALE, v);

            //初回限定の場合特典アイテムを表示する
            if (data.SaleType == TypeSale.FirstBonus)
            {
                objFirstBuy.SetActive(true);
                objFirstBuy.transform.localPosition = posIconSale[0];
                txtSale.transform.parent.localPosition = posIconSale[1];
            }
            else
            {
                txtSale.transform.parent.localPosition = Vector3.zero;
            }
        }
    }

	/// <summary>
	/// ボタンを押した際の処理
	/// </summary>
    public void OnClick_Buy() {
        if (m_OnClickBuy != null) {
            m_OnClickBuy (m_Data);
        }
    }

}

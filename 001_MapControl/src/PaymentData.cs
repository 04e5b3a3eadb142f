/// <summary>
/// 購入履歴
/// </summary>
public class PaymentData : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// 購入ID
    /// </summary>
    public int payment_id { get; set; }

    /// <summary>
    /// 決済ID
    /// </summary>
    public string transaction_id { get; set; }

    /// <summary>
    /// 価格
    /// </summary>
    public int price { get; set; }

    /// <summary>
    /// クレジット
    /// </summary>
    public int credit { get; set; }

    /// <summary>
    /// 有償クレジット
    /// </summary>
    public int pay_credit { get; set; }

    /// <summary>
    /// 無償世クレジット
    /// </summary>
    public int free_credit { get; set; }

    /// <summary>
    /// 購入した商品分類
    /// </summary>
    public int obj_kind { get; set; }

    /// <summary>
    /// 購入した商品のID
    /// </summary>
    public int obj_id { get; set; }

    /// <summary>
    /// 購入した商品の値
    /// </summary>
    public int obj_value { get; set; }
}

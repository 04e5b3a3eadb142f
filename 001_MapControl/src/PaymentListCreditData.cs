/// <summary>
/// ServerData-derived record for one credit purchase entry, made of public settable fields and a
/// parameterless constructor; SaleType casts the raw sale_type int to TypeSale on each read.
/// </summary>
public class PaymentListCreditData : ServerData {
    public int id { get; set; }
    public int kind { get; set; }
    public string product_id { get; set; }
    public string name { get; set; }
    public int price { get; set; }
    public int pay_credit { get; set; }
    public int free_credit { get; set; }
    public int limit { get; set; }
    public int sale_type { get; set; }
    public string from_date { get; set; }
    public string to_date { get; set; }
    public string info { get; set; }
    public bool is_limit_over { get; set; }
    public int credit { get; set; }
    public bool is_credit { get; set; }
    public int base_price { get; set; }
    public TypeSale SaleType {
        get {
            return (TypeSale)sale_type;
        }
    }

    public PaymentListCreditData() {
    }
}

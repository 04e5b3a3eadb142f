/// <summary>
/// ServerData-derived shop entry that pairs an obj_kind/obj_id/obj_value triple, the same shape
/// ObjData reads, with a purchase_kind/purchase_id/purchase_value triple, plus limit, period and
/// info strings.
/// </summary>
public class PaymentListItemData : ServerData {
    public int id { get; set; }
    public int shop_id { get; set; }
    public string name { get; set; }
    public int obj_kind { get; set; }
    public int obj_id { get; set; }
    public int obj_value { get; set; }
    public int purchase_kind { get; set; }
    public int purchase_id { get; set; }
    public int purchase_value { get; set; }
    public int limit { get; set; }
    public string info { get; set; }
    public string from_date { get; set; }
    public string to_date { get; set; }
    public int limit_current { get; set; }

    public PaymentListItemData() {
    }
}

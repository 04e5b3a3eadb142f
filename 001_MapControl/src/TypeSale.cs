/// <summary>
/// Sale state of a coin pack (PaymentListCreditData.sale_type). Any value other than Non shows the
/// discount badge; FirstBonus also shows the first-purchase bonus.
/// </summary>
public enum TypeSale
{
	Non = 0,
	FirstBonus = 1,
}

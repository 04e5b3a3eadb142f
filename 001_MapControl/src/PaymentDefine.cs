public class PaymentDefine
{
	/// <summary>
	/// Task payment type: 1 costs stars, 2 is a sudden stage.
	/// </summary>
	public enum PAYMENT_TYPE
	{
		CREDIT = 1,
	}
}

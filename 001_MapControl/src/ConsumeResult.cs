/// <summary>
/// Outcome of consuming a purchased product at the store (Android only).
/// </summary>
public class ConsumeResult : BillingResult
{
	/// <param name="receipt">The consumed purchase's data, as in PurchaseResult; not kept, nothing reads it.</param>
	public ConsumeResult(bool isSuccess, string message, int code, string receipt, string productId, string purchaseTime, string signature) : base(isSuccess, message, code)
	{
	}
}

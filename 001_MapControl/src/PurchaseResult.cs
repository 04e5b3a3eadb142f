/// <summary>
/// Outcome of a store purchase. The receipt is the store's original purchase JSON and the signature
/// its signature, both sent to the game server for the receipt check. Every value but the result is
/// null when the purchase failed before the store answered.
/// </summary>
public class PurchaseResult : BillingResult
{
	private string receipt;
	private string productId;
	private string signature;

	/// <param name="purchaseTime">"yyyy/MM/dd HH:mm:ss"; not kept, nothing reads it.</param>
	public PurchaseResult(bool isSuccess, string message, int code, string receipt, string productId, string purchaseTime, string signature) : base(isSuccess, message, code)
	{
		this.receipt = receipt;
		this.productId = productId;
		this.signature = signature;
	}

	public string getReceipt(){
		return receipt;
	}

	public string getProductId(){
		return productId;
	}

	public string getSignature(){
		return signature;
	}
}

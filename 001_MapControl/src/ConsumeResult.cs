/// <summary>
/// Outcome of consuming a purchased product at the store (Android only).
/// </summary>
public class ConsumeResult
{
	private bool isSuccess;
	private string message;
	private int code;

	/// <param name="receipt">The consumed purchase's data, as in PurchaseResult; not kept, nothing reads it.</param>
	public ConsumeResult(bool isSuccess, string message, int code, string receipt, string productId, string purchaseTime, string signature)
	{
		this.isSuccess = isSuccess;
		this.message = message;
		this.code = code;
	}

	public bool getIsSuccess(){
		return isSuccess;
	}

	public string getMessage(){
		return message;
	}

	public int getCode(){
		return code;
	}
}

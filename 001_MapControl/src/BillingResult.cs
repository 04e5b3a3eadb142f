
/// <summary>
/// What every answer of the billing module holds: whether it succeeded, the store's message and its code.
/// </summary>
public class BillingResult
{
	private bool isSuccess;
	private string message;
	private int code;

	public BillingResult(bool isSuccess, string message, int code)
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

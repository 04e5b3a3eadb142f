using System.Collections.Generic;

/// <summary>
/// Outcome of starting the billing module; the receipt list holds purchases saved on this device and
/// not yet consumed (unReflectionFlag is true when there are any).
/// </summary>
public class InitResult
{
	private bool isSuccess;
	private string message;
	private int code;
	private bool unReflectionFlag;
	private List<ReceiptInfo> receiptInfoList;

	public InitResult(bool isSuccess, string message, int code, bool unReflectionFlag, List<ReceiptInfo> receiptInfoList)
	{
		this.isSuccess = isSuccess;
		this.message = message;
		this.code = code;
		this.unReflectionFlag = unReflectionFlag;
		this.receiptInfoList = receiptInfoList;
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

	public bool getUnReflectionFlag(){
		return unReflectionFlag;
	}

	public List<ReceiptInfo> getReceiptInfoList(){
		return receiptInfoList;
	}
}

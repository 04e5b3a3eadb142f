using System.Collections.Generic;

/// <summary>
/// Outcome of starting the billing module; the receipt list holds purchases saved on this device and
/// not yet consumed (unReflectionFlag is true when there are any).
/// </summary>
public class InitResult : BillingResult
{
	private bool unReflectionFlag;
	private List<ReceiptInfo> receiptInfoList;

	public InitResult(bool isSuccess, string message, int code, bool unReflectionFlag, List<ReceiptInfo> receiptInfoList) : base(isSuccess, message, code)
	{
		this.unReflectionFlag = unReflectionFlag;
		this.receiptInfoList = receiptInfoList;
	}

	public bool getUnReflectionFlag(){
		return unReflectionFlag;
	}

	public List<ReceiptInfo> getReceiptInfoList(){
		return receiptInfoList;
	}
}

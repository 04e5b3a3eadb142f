/// <summary>
/// A purchase receipt saved on the device until its product is consumed: the product id, the store's
/// original purchase JSON and its signature.
/// </summary>
public class ReceiptInfo
{
	private string productId;
	private string receipt;
	private string signatureAndroid;

	public ReceiptInfo(string productId, string receipt, string signatureAndroid)
	{
		this.productId = productId;
		this.receipt = receipt;
		this.signatureAndroid = signatureAndroid;
	}

	public string getProductId(){
		return productId;
	}

	public string getReceipt(){
		return receipt;
	}

	public string getSignatureAndroid(){
		return signatureAndroid;
	}
}

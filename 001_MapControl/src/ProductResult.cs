using System.Collections.Generic;

/// <summary>
/// Outcome of a product information request: the store's products, each marked when it is owned.
/// </summary>
public class ProductResult
{
	private bool isSuccess;
	private string message;
	private int code;
	private List<ProductInfo> productInfo;

	public ProductResult(bool isSuccess, string message, int code, List<ProductInfo> productInfo)
	{
		this.isSuccess = isSuccess;
		this.message = message;
		this.code = code;
		this.productInfo = productInfo;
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

	public List<ProductInfo> getProductInfo(){
		return productInfo;
	}
}

using System.Collections.Generic;

/// <summary>
/// Outcome of a product information request: the store's products, each marked when it is owned.
/// </summary>
public class ProductResult : BillingResult
{
	private List<ProductInfo> productInfo;

	public ProductResult(bool isSuccess, string message, int code, List<ProductInfo> productInfo) : base(isSuccess, message, code)
	{
		this.productInfo = productInfo;
	}

	public List<ProductInfo> getProductInfo(){
		return productInfo;
	}
}

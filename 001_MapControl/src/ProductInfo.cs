/// <summary>
/// One store product; purchasedFlag is true while the player owns it (bought and not yet consumed).
/// Title, description, price and the fifth value are shown nowhere and not kept.
/// </summary>
public class ProductInfo
{
	private string productId;
	private bool purchasedFlag;

	public ProductInfo(string productId, string title, string description, string price, string priceLocale, bool purchasedFlag)
	{
		this.productId = productId;
		this.purchasedFlag = purchasedFlag;
	}

	public string getProductId(){
		return productId;
	}

	public bool getPurchasedFlag(){
		return purchasedFlag;
	}
}

/*
 * Each instance adds itself to a shared static list in Start. When asked, it shows the store's
 * localized price for its product id, or hides itself while the store controller is unset, and it
 * forwards purchase clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ContentItem : MonoBehaviour
{
	public string ProductID;
	public Text CostText;
	public static System.Collections.Generic.List<ContentItem> ItemList = new System.Collections.Generic.List<ContentItem>();

	void Start()
	{
		ItemList.Add(this);
	}

    public void Initialized()
    {
		if (ContentShop.PurchasesMain.m_StoreController != null)
		{
			Product CoinProduct = ContentShop.PurchasesMain.m_StoreController.products.WithID(ProductID);
			CostText.text = CoinProduct.metadata.localizedPriceString;
			gameObject.SetActive(true);
		}else
        {
			gameObject.SetActive(false);
		}
	}

	public void BuyProduct()
	{
		ContentShop.PurchasesMain.Instance.BuyProductID(ProductID);
	}
}

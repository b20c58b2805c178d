using UnityEngine;

/// <summary>
/// Real-money crystal packs. The product id asked of the store is the pack's name, e.g. "kCrystals1".
/// </summary>
public class JSPurchaser : Singleton<JSPurchaser>
{
    public System.Action<int> purchasedDelegated = delegate {};

    public void falseInit()
    {
        Debug.Log("JSPurchaser falseInit");
    }

    /// <summary>
    /// Crystals reach purchasedDelegated only when the store reports the purchase paid.
    /// </summary>
    public void BuyProduct(JSStoreConstants.storeProductToBuy product)
    {
        if (AppStore.Purchase(product.ToString()))
        {
            purchasedDelegated(JSStoreConstants.storeProductCrystals(product));
        }
    }

    public string marketPrice(JSStoreConstants.storeProductToBuy product)
    {
        return AppStore.PriceText(product.ToString());
    }
}

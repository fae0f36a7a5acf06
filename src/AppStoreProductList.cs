using System.Collections.Generic;

/// <summary>
/// The store's product list for the payment kind in use, once the store has priced it.
/// </summary>
public class AppStoreProductList : List<AppStore.Product>
{
    public AppStoreProductList(IEnumerable<AppStore.Product> products)
        : base(products)
    {
    }
}

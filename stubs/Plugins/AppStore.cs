// Stands in for the platform app store (in-app purchases): unpaid unless a test approves a product.
using System.Collections.Generic;

public static class AppStore
{
    static readonly List<string> approved = new List<string>();
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

    public static bool Purchase(string productId) { return approved.Remove(productId); }

    public static string PriceText(string productId)
    {
        string text;
        return prices.TryGetValue(productId, out text) ? text : "";
    }

    public static void ApproveForTest(string productId) { approved.Add(productId); }
    public static void SetPriceForTest(string productId, string text) { prices[productId] = text; }

    public static void Reset()
    {
        approved.Clear();
        prices.Clear();
    }
}

/// <summary>
/// The game's price table: items and hearts cost coins, coin packs cost crystals, packages cost
/// coins, store packs give crystals.
/// </summary>
public class JSStoreConstants
{
    public enum softItems { BALL, MOUSE, FEEDER, MEDAL, LUCKYBOX, HEART }
    public enum softPacks { PACK_COINS_0, PACK_COINS_1, PACK_COINS_2, PACK_COINS_3 }
    public enum packageToUnlock { PACKAGE_2 = 2, PACKAGE_3, PACKAGE_4, PACKAGE_5 }
    public enum storeProductToBuy { kCrystals1, kCrystals2, kCrystals3, kCrystals4 }

    static readonly int[] itemCoins = { 100, 150, 200, 250, 50, 100 };
    static readonly int[] packCoins = { 50, 500, 1500, 4000 };
    static readonly int[] packCrystals = { 0, 5, 10, 20 };
    static readonly int[] packagePrice = { 0, 0, 1000, 2000, 3000, 4000 };
    static readonly int[] productCrystals = { 10, 30, 70, 150 };

    public static int softItemsCoins(softItems item) { return itemCoins[(int)item]; }
    public static int softPackCoins(softPacks pack) { return packCoins[(int)pack]; }
    public static int softPackCost(softPacks pack) { return packCrystals[(int)pack]; }

    /// <summary>
    /// Packages not on sale (above 5) have no price and read as 0.
    /// </summary>
    public static int getPackagePrice(packageToUnlock package)
    {
        return (int)package < packagePrice.Length ? packagePrice[(int)package] : 0;
    }

    public static int storeProductCrystals(storeProductToBuy product) { return productCrystals[(int)product]; }
}

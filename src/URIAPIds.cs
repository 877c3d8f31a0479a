/*
 * Holds the catalogue of store product ids as static collections grouped by kind. The groups are
 * current and older VIP subscriptions, a no-ads item, diamond store items, packs, characters,
 * rides, miscellaneous items and sale ids matched as fake products. Lookup helpers cover the store
 * and fake groups. UphillRushProducts is a separate serializable container for diamonds and owned
 * ids, and nothing in this file fills it.
 */
using System.Collections.Generic;

[System.Serializable]
public class UphillRushProducts
{
    /// <summary>
    /// packIds holds integers, while the three lists below hold string ids.
    /// </summary>
    public int diamonds;

    public List<int> packIds = new List<int>();

    public List<string> characterIds = new List<string>();

    public List<string> rideIds = new List<string>();

    public List<string> effectiveNonConsumableProductIds = new List<string>();
}

public static class URIAPIds
{
    public static readonly string SubscriptionWeekly = "com.welvonix.subscriptionnew";

    public static readonly string OldSubscriptionWeekly = "com.welvonix.subscription";

    public static readonly string OldSubscriptionMonthly = "com.welvonix.subscriptionmontly";

    public static readonly string OldSubscriptionYearly = "com.welvonix.subscriptionyearly";

    /// <summary>
    /// The older subscription ids are grouped apart from VIPSubscriptionProducts, which holds only
    /// the current weekly id.
    /// </summary>
    public static readonly List<string> OldVIPSubscriptionProducts = new List<string> {
        OldSubscriptionWeekly,
        OldSubscriptionMonthly,
        OldSubscriptionYearly
    };

    public static readonly List<string> VIPSubscriptionProducts = new List<string> { SubscriptionWeekly };

    public static readonly string NoAdsProduct = "com.welvonix.noads";

    /// <summary>
    /// With an explicit array size, the number of entries must equal the size, or the initializer
    /// does not compile.
    /// </summary>
    public static readonly string[] StoreProducts = new string[7]
    {
        "com.welvonix.diamondpack2",
        "com.welvonix.diamondpack3",
        "com.welvonix.diamondpack4",
        "com.welvonix.diamondpack5",
        "com.welvonix.diamondpack6",
        "com.welvonix.diamondsale",
        "com.welvonix.diamondsale2"
    };

    public static readonly string[] PackProducts = new string[18]
    {
        "com.welvonix.usapack",
        "com.welvonix.armypack",
        "com.welvonix.goldpack",
        "com.welvonix.firepack",
        "com.welvonix.allvehiclepack",
        "com.welvonix.alloutfits",
        "com.welvonix.animalpack",
        "com.welvonix.alloutfitsvehiclespack",
        "com.welvonix.ridepack1",
        "com.welvonix.ridepack2",
        "com.welvonix.ridepack3",
        "com.welvonix.neonpack",
        "com.welvonix.halloween",
        "com.welvonix.christmaspack",
        "com.welvonix.lights",
        "com.welvonix.pink",
        "com.welvonix.robot",
        "com.welvonix.unicorn"
    };

    public static readonly string[] CharacterProducts = new string[1] { "com.welvonix.superhero" };

    public static readonly string[] RideProducts = new string[1] { "com.welvonix.superhero" };

    public static readonly string[] MiscProducts = new string[1] { "com.welvonix.unlockallworlds" };

    /// <summary>
    /// IsFakeProduct matches these ids, and none of them appears in any other group in this class.
    /// </summary>
    public static readonly string[] FakeProducts = new string[5]
    {
        "com.welvonix.allridespacksale",
        "com.welvonix.allcharacterssale",
        "com.welvonix.armypacksale",
        "com.welvonix.alloutfitsvehiclespacksale",
        "com.welvonix.neonpacksale"
    };

    /// <summary>
    /// Tests membership through LinqExtensions.Contains against the StoreProducts array.
    /// </summary>
    public static bool IsStoreProduct(string productId)
    {
        return LinqExtensions.Contains(StoreProducts, productId);
    }

    public static bool IsFakeProduct(string productId)
    {
        return LinqExtensions.Contains(FakeProducts, productId);
    }
}

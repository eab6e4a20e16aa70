/*
 * Keeps the store's product ids and an inventory of id, description and last known price text, and
 * connects them to the billing plugin. Purchases go straight to the plugin by id; UpdateIABPrices
 * refreshes each price string from it and then asks each registered price handler to redraw, so
 * the handlers read the new text.
 */
using UnityEngine;

#region Enums

/// <summary>
/// These ids are what the store receives for purchase and price lookup and what GameManager's
/// purchase switch matches, so changing one changes which store product it names.
/// </summary>
public static class IABSKU {

    public const string SmallCoins = "smallcoinpack";
    public const string MidCoins = "mediumcoinpack";
    public const string LargeCoins = "largecoinpack";
    public const string RemoveAdverts = "removeadverts";
    public const string NewEnvironment = "newenvironment";
    public const string UnlimitedFuel = "unlimitedfuel";
}

#endregion

[System.Serializable]
public class IABInventory
{
    public string ProductID;
    public string ProductDescription;
    public string FormattedPrices;

    public IABInventory(string InProductID, string InProductDescription, string InFormattedPrice)
    {
        ProductID = InProductID;
        ProductDescription = InProductDescription;
        FormattedPrices = InFormattedPrice;
    }

    public bool IsProductID(string InProductID)
    {
        // Exact, case-sensitive string comparison.
        return InProductID == ProductID;
    }
}

public class IAB_Manager : MonoBehaviour
{
    public static IAB_Manager Instance;

    /// <summary>
    /// The store's items in IABSKU's order; ButtonHandler and IAB_PriceHandler index it 0..5.
    /// </summary>
    public System.Collections.Generic.List<IABInventory> ItemList = new System.Collections.Generic.List<IABInventory>
    {
        new IABInventory(IABSKU.SmallCoins, "5000 coins", string.Empty),
        new IABInventory(IABSKU.MidCoins, "35000 coins", string.Empty),
        new IABInventory(IABSKU.LargeCoins, "100000 coins", string.Empty),
        new IABInventory(IABSKU.RemoveAdverts, "Remove adverts", string.Empty),
        new IABInventory(IABSKU.NewEnvironment, "New environment", string.Empty),
        new IABInventory(IABSKU.UnlimitedFuel, "Unlimited fuel", string.Empty),
    };
    public System.Collections.Generic.List<IAB_PriceHandler> PriceHandlers = new System.Collections.Generic.List<IAB_PriceHandler>();

    void Awake()
    {
        Instance = (Instance == null) ? this : Instance;
    }

    /// <summary>
    /// The store answers through GoogleIABAgent's events, which GameManager handles.
    /// </summary>
    public void PurchaseItem(string ProductId)
    {
        GoogleIAB.Instance().PurchaseProduct(ProductId);
    }

    public IABInventory GetItem(string ProductId)
    {
        // Linear search returning the first match, or null when no item has that id.
        return ItemList.Find(Item => Item.IsProductID(ProductId));
    }

    public void UpdateIABPrices()
    {
        foreach (IABInventory Item in ItemList)
        {
            Item.FormattedPrices = GoogleIAB.Instance().GetPrice(Item.ProductID);
        }

        // Runs after every item's price is set, so each handler sees the fresh strings.
        foreach (IAB_PriceHandler Handler in PriceHandlers)
        {
            Handler.UpdateIABPrices();
        }
    }
}

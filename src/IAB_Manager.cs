using UnityEngine;

#region Enums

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
        return InProductID == ProductID;
    }
}

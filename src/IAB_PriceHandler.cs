/*
 * Shows the formatted price of item ProductID between PrependString and AppendString, or a fixed
 * fallback price when that price is empty; nothing changes with fewer than two items.
 */
using UnityEngine;

public class IAB_PriceHandler : MonoBehaviour
{

    public UILabel SelfUILabel;
    public int ProductID;
    public string PrependString;
    public string AppendString;

    public void UpdateIABPrices()
    {
        if (IAB_Manager.Instance.ItemList.Count >= 2)
        {
            if (IAB_Manager.Instance.ItemList[ProductID].FormattedPrices != string.Empty)
            {
                SelfUILabel.text = PrependString +
                                   IAB_Manager.Instance.ItemList[ProductID].FormattedPrices +
                                   "[/s] [1EFF00]" + AppendString;
            }
            else
            {
                SelfUILabel.text = "GBP 8.99";
            }
        }
    }
}

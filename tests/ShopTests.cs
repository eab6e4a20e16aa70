/*
 * Covers the garage, coin and store purchases and the environment unlock. The tests click through
 * menus with Play's Run and read the printed view, or set ProgressData fields and call
 * GameManager.Instance.OnPurchaseCompleted directly in place of a store. Saving is checked with
 * Start(false), which starts a new game on the same save folder without the consent click. After
 * it, only what was written to the save is still there. xUnit builds a new class instance per
 * test, so each test gets its own save folder from Play.
 */
using UnityEngine;
using static ScreenManager.ScreenType;

/// <summary>The garage, the shop and the new environment for coins, and the rules they rest on.</summary>
public class ShopTests : Play
{
	/// <summary>
	/// Read through SaveDataManager.Instance on every access, so after Start(false) the assertions
	/// see whatever progress the restarted game holds.
	/// </summary>
	static ProgressData Progress => SaveDataManager.Instance.PlayerProgress;

	[Fact]
	public void GaragePausesLevelSwapsCarInPlaceAndOffersShop()
	{
		Start();
		Level("PlayFreeFlight");
		Run("drive 1 0", "wait 1");
		Vector3 At = Player.transform.position;
		Run("click GoGarage");
		Assert.True(Shown(Garage) && Shown(Ingame));
		// A time scale of 0 means the garage freezes the level while the in-game screen stays
		// under it; closing the garage must bring back 1.
		Assert.Equal(0, Time.timeScale);
		string View = Run("click SelectVehicle3");
		Assert.Equal("PoliceCar3", Player.name);
		// Unity's Vector3 == allows a tiny tolerance, so the swapped car must stand where the
		// first one stopped.
		Assert.True(Player.gameObject.activeSelf && At == Player.transform.position);
		Assert.False(VehicleManager.Instance.Vehicles[0].gameObject.activeSelf);
		// The trailing newline stops "Select" from also matching "Selected".
		Assert.Contains("SelectText3: Selected\n", View);
		Assert.Contains("SelectText1: Select\n", View);
		// The test starts with no coins, so buying vehicle 2 is refused with a two-button popup.
		View = Run("click BuyVehicle2");
		Assert.Contains("PopupMessage: Not enough coins", View);
		Assert.Contains("PopupMessageYesButton PopupMessageNoButton", View);
		Assert.Contains("YesLabel: Buy more coins", View);
		Assert.Contains("NoLabel: Ok", View);
		Assert.DoesNotContain("PopupMessage", Run("click PopupMessageNoButton"));
		Run("click CloseGarage");
		Assert.False(Shown(Garage));
		Assert.Equal(1, Time.timeScale);
		Run("click GoGarage", "click BuyVehicle2", "click PopupMessageYesButton");
		Assert.True(Shown(Shop));
		Assert.False(Shown(Garage));
	}

	[Fact]
	public void ShopAsksStoreShowsRefusalAndGrantsCompletedPurchase()
	{
		Start();
		var Asked = new List<string>();
		// Collects the SKU of each refused store request in order, so the test can check which
		// product every button asked for.
		GoogleIABAgent.OnPurchaseFailed += (Sku, Error) => Asked.Add(Sku);
		Run("click PurchaseMethod");
		Assert.Contains("PopupTitle: Purchase Failed!", Run("click BuyEnvIAP"));
		Assert.False(Shown(PurchaseMethod));
		Run("click PopupMessageYesButton");
		string View = Run("click GoShop");
		Assert.Contains("BuyLargeCashPrice: £4.99", View);
		foreach (string Button in new[] {"BuySmallCash", "BuyMediumCash", "BuyLargeCash", "BuyDisAds", "BuyUnlimFuel"})
		{
			Assert.Contains("PopupTitle: Purchase Failed!", Run("click " + Button));
			Run("click PopupMessageYesButton");
		}
		// One entry per click: BuyEnvIAP first, then the five shop buttons in loop order.
		Assert.Equal(new[] {IABSKU.NewEnvironment, IABSKU.SmallCoins, IABSKU.MidCoins, IABSKU.LargeCoins, IABSKU.RemoveAdverts, IABSKU.UnlimitedFuel}, Asked);
		Assert.Equal(0, Progress.TotalCoins);

		// Stands in for a store reporting a successful payment; LargeCoins adds 100000 to the 0
		// coins.
		GameManager.Instance.OnPurchaseCompleted(new GoogleIABReceipt {sku = IABSKU.LargeCoins});
		Assert.Equal(100000, Progress.TotalCoins);
		// The test expects this purchase to turn ads off and drop the interstitial.
		GameManager.Instance.OnPurchaseCompleted(new GoogleIABReceipt {sku = IABSKU.NewEnvironment});
		Assert.False(AdMob_Manager.Instance.EnableAdMob);
		Assert.Contains("log: AdMob DestroyInterstitial", Run("show"));
		Assert.Contains("ShopCoins: Coins: 100000", Run("click GoMainMenu", "click GoShop"));
		// The environment purchase also covers ad removal and unlimited fuel, so both buttons
		// report ownership instead of asking the store; the count of 6 below shows no new request
		// was made.
		foreach (string Button in new[] {"BuyDisAds", "BuyUnlimFuel"})
		{
			Assert.Contains("PopupMessage: It has already been bought.", Run("click " + Button));
			Run("click PopupMessageYesButton");
		}
		Run("click GoMainMenu");
		Assert.Contains("PopupMessage: It has already been bought.", Run("click PurchaseMethod"));
		Assert.False(Shown(PurchaseMethod));
		Assert.Equal(6, Asked.Count);
	}

	[Theory]
	[InlineData(50000, true)]
	[InlineData(49999, false)]
	public void EnvironmentForCoinsNeeds50000(int Coins, bool Unlocks)
	{
		Start();
		// Set in memory only. After the restart below, the test expects 0 coins in both rows:
		// 50000 − 50000 after the purchase, while 49999 was never written because the purchase was
		// refused.
		Progress.TotalCoins = Coins;
		string View = Run("click PurchaseMethod");
		Assert.True(Shown(PurchaseMethod) && Shown(Menu));
		// Below 50000 the purchase-method screen warns before any buy click.
		Assert.Equal(!Unlocks, View.Contains("InGameCashOverlap: Not enough coins"));
		Run("click ClosePurchaseMethod");
		Assert.False(Shown(PurchaseMethod));
		Assert.True(Shown(Menu));
		View = Run("click PurchaseMethod", "click BuyEnvCoins");
		Assert.False(Shown(PurchaseMethod));
		Assert.Equal(!Unlocks, View.Contains("PopupMessage: Not enough coins"));
		Assert.Equal(Unlocks ? 0 : Coins, Progress.TotalCoins);
		Start(false);
		Assert.Equal((Unlocks, 0), (Progress.IsUnlockedNewEnv, Progress.TotalCoins));
	}

	[Theory]
	[InlineData("£3.99", "£3.99 \n")]
	[InlineData("", "GBP 8.99\n")]
	public void PriceLabelShowsStorePrice(string Price, string Shown)
	{
		Start();
		Assert.Contains("BuyUnlimFuelPrice: £1.49 \n", Run("click GoShop"));
		// After UpdateIABPrices the item's FormattedPrices is expected to equal the set price.
		// With a price the label keeps its trailing space, e.g. "£3.99 \n"; with none it reads
		// "GBP 8.99\n". Other labels such as the ad-removal price stay as they were.
		GoogleIAB.Prices[IABSKU.UnlimitedFuel] = Price;
		IAB_Manager.Instance.UpdateIABPrices();
		string View = Run("show");
		Assert.Contains("BuyUnlimFuelPrice: " + Shown, View);
		Assert.Contains("BuyDisAdsPrice: £1.99 \n", View);
		Assert.Equal(Price, IAB_Manager.Instance.GetItem(IABSKU.UnlimitedFuel).FormattedPrices);
	}

	[Theory]
	[InlineData(IABSKU.SmallCoins, 5000, true, false)]
	[InlineData(IABSKU.MidCoins, 35000, true, false)]
	[InlineData(IABSKU.LargeCoins, 100000, true, false)]
	[InlineData(IABSKU.RemoveAdverts, 0, false, false)]
	[InlineData(IABSKU.NewEnvironment, 0, true, true)]
	[InlineData(IABSKU.UnlimitedFuel, 0, true, false)]
	[InlineData("unknownpack", 0, false, false)]
	public void PurchaseGrantsPerSku(string Sku, int Coins, bool Fuel, bool Env)
	{
		Start();
		// Coins start at 100 in memory only. After the restart, a known SKU leaves 100 plus its
		// pack (MidCoins: 100 + 35000 = 35100), while the unknown SKU leaves 0.
		Progress.TotalCoins = 100;
		GameManager.Instance.OnPurchaseCompleted(new GoogleIABReceipt {sku = Sku});
		bool Valid = Sku != "unknownpack";
		// Each known SKU, coin packs included, is expected to disable ads; only the unknown one
		// keeps ads on and raises the Invalid Purchase popup.
		Assert.Equal(Valid, Progress.IsAdsDisabled);
		Assert.Equal(!Valid, AdMob_Manager.Instance.EnableAdMob);
		Assert.Equal(!Valid, Run("show").Contains("PopupTitle: Invalid Purchase!"));
		Start(false);
		// Unlimited fuel comes with every known SKU except RemoveAdverts, and only NewEnvironment
		// unlocks the environment.
		Assert.Equal((Valid ? 100 + Coins : 0, Fuel, Valid, Env), (Progress.TotalCoins, Progress.IsUnlimFuel, Progress.IsAdsDisabled, Progress.IsUnlockedNewEnv));
	}

	[Theory]
	[InlineData(25000, true)]
	[InlineData(24999, false)]
	public void VehicleCostsExactlyItsPrice(int Coins, bool Bought)
	{
		Start();
		Progress.TotalCoins = Coins;
		// 25000 coins pay exactly for vehicle 3 and leave 0; one coin less is refused and
		// PoliceCar1 stays.
		string View = Run("click GoGarage", "click BuyVehicle3");
		Assert.Equal(Bought ? "PoliceCar3" : "PoliceCar1", Player.name);
		Assert.Equal(Bought, !View.Contains("BuyVehicle3"));
		Assert.Contains(Bought ? "GarageCoins: Coins: 0\n" : "PopupMessage: Not enough coins", View);
		Assert.Equal(Bought ? 0 : Coins, Progress.TotalCoins);
		Start(false);
		// Buying vehicle 3 is saved in IsUnlockedCar[1], and IsUnlockedCar[0] stays false in both
		// rows.
		Assert.Equal((0, false, Bought), (Progress.TotalCoins, Progress.IsUnlockedCar[0], Progress.IsUnlockedCar[1]));
	}

	[Theory]
	[InlineData(IABSKU.MidCoins, "35000 coins")]
	[InlineData("unknownpack", null)]
	public void GetItemFindsProduct(string Sku, string Description)
	{
		Start(false);
		// For an unknown SKU GetItem gives null, which ?. turns into a null description; the test
		// expects product data even without the consent click.
		Assert.Equal(Description, IAB_Manager.Instance.GetItem(Sku)?.ProductDescription);
	}
}

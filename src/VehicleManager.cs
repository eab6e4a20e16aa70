/*
 * Swaps which vehicle the player drives and sells locked vehicles for coins. ChangeVehicle moves
 * the chosen vehicle into the current one's pose, makes it the player's flight handler and points
 * the camera and minimap at it. BuyVehicle spends saved coins, saves progress and then switches to
 * the purchased vehicle. The lists are matched by index, with the price, buy-button and unlock
 * entries offset by one from the vehicle entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleManager : MonoBehaviour
{
    /// <summary>
    /// The mode IDs that LevelManager.SetupMode takes; SetupLevel runs one case for each.
    /// </summary>
    public static class GameModes
    {
        public const int FreeFlight = 0;
        public const int Football = 1;
        public const int Race = 2;
        public const int TimedRace = 3;
    }

    public List<FlightHandler> Vehicles = new List<FlightHandler>();
    public List<Transform> VehiclesFirstPersonView = new List<Transform>();
    public List<UILabel> SelectText = new List<UILabel>();
    public List<UILabel> BuyText = new List<UILabel>();
    public List<int> Prices = new List<int>();
    public List<GameObject> BuyButtons = new List<GameObject>();


    //SINGLETON HERE!!!
    public static VehicleManager Instance;

    public UILabel GarageCoinLabel;
    public UILabel ShopCoinLabel;

    private void Start()
    {
        ChangeVehicle(0);
        UpdateBuyText();
    }

    private void Awake()
    {
        // Keeps the first instance that wakes; later copies leave Instance unchanged.
        Instance = Instance == null ? this : Instance;
    }

    //Method: Update
    //Called every frame on every GameObject or script instance on which this script or instance is attached (if active).
    private void Update()
    {
    }

    /// <summary>
    /// idvehicle indexes Vehicles, VehiclesFirstPersonView and SelectText directly; 0 is the
    /// vehicle chosen at Start.
    /// </summary>
    public void ChangeVehicle(int idvehicle = 0)
    {
        // The state is read before hiding, so the new vehicle ends up exactly as visible as the
        // old one was.
        var isVisible = LevelManager.Instance.PlayerFlightHandler.gameObject.activeSelf;
        LevelManager.Instance.PlayerFlightHandler.gameObject.SetActive(false);

        Vehicles[idvehicle].transform.position = LevelManager.Instance.PlayerFlightHandler.transform.position;
        Vehicles[idvehicle].transform.rotation = LevelManager.Instance.PlayerFlightHandler.transform.rotation;
        Vehicles[idvehicle].IsFlying = LevelManager.Instance.PlayerFlightHandler.IsFlying;
        // The new vehicle always starts with its jet engine off, whatever the old one had.
        Vehicles[idvehicle].WingHandler.IsJetEngineEnabled = false;

        LevelManager.Instance.PlayerFlightHandler = Vehicles[idvehicle];
        LevelManager.Instance.PlayerFlightHandler.gameObject.SetActive(isVisible);

        CameraManager.Instance.PlayerCar = LevelManager.Instance.PlayerFlightHandler.transform;
        CameraManager.Instance.PlayerCarFirstPerson = VehiclesFirstPersonView[idvehicle];

        MinimapManager.Instance.PlayerTransform = LevelManager.Instance.PlayerFlightHandler.transform;

        for (var i = 0; i < SelectText.Count; i++)
        {
            if (i == idvehicle)
                SelectText[i].text = "Selected";
            else
                SelectText[i].text = "Select";
        }
    }


    public void BuyVehicle(int idvehicle)
    {
        // Vehicle 0 has no price entry: buying vehicle 2 checks and deducts Prices[1] and clears
        // BuyButtons[1] and IsUnlockedCar[1].
        if (SaveDataManager.Instance.PlayerProgress.TotalCoins >= Prices[idvehicle - 1])
        {
            BuyButtons[idvehicle - 1].SetActive(false);
            SaveDataManager.Instance.PlayerProgress.TotalCoins -= Prices[idvehicle - 1];
            SaveDataManager.Instance.PlayerProgress.IsUnlockedCar[idvehicle - 1] = true;
            SaveDataManager.Instance.SaveData();
            UpdateCoinsLabel();
            ChangeVehicle(idvehicle);
        }
        else
            MessagePopupManager.Instance.ShowMessage(string.Empty, "Not enough coins", SetCallbackFunc, "Ok",
                "Buy more coins");
    }

    /// <summary>
    /// Callback for the not-enough-coins popup; it opens the shop screen.
    /// </summary>
    private void SetCallbackFunc()
    {
        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Shop, true);
    }

    public void UpdateCoinsLabel()
    {
        GarageCoinLabel.text = "Coins: " + SaveDataManager.Instance.PlayerProgress.TotalCoins;
        ShopCoinLabel.text = "Coins: " + SaveDataManager.Instance.PlayerProgress.TotalCoins;
    }

    private void UpdateBuyText()
    {
        // Each label shows "Buy" above its price, with BuyText[i] paired to Prices[i].
        for (var i = 0; i < BuyText.Count; i++)
            BuyText[i].text = "Buy\n" + Prices[i];
    }
}

/*
 * Builds the Splash scene and the Main scene's objects entirely in code: it creates named
 * GameObjects, adds components and fills their fields. Private fields are written by reflection
 * through Set. Build runs a fixed sequence of Build steps. Each step stores what it made in public
 * fields, so callers can reach the objects after the scene loads. Later steps use earlier results:
 * BuildGraphics needs goldTruck from BuildRandomRewards, and button listeners bind to controllers
 * made just before them. Make, MakeText, MakeButton and MakeTween create objects under a parent,
 * either active or inactive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alrenix.CarMerger;
using DailyChallenges;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Splash and Main scenes in code, as the Unity scenes hold them. Their objects wake once
/// the scene is built, in the order they are made here: DataController last, as it loads the save
/// into the others.
/// </summary>
public class MainScene
{
    /// <summary>
    /// Sizes the iso sprite array, GameController's per-level lists and the shop's rows alike, so
    /// levels run 0 to 9 everywhere.
    /// </summary>
    public const int CarLevels = 10;

    /// <summary>
    /// References to the objects Build creates, so code outside can find and drive them once the
    /// scene is loaded.
    /// </summary>
    public GameController game;
    public ParkingSpotsGrid grid;
    public ParkingSpot[] spots;
    public ParkingController parking;
    public GameObject hypermodeEffect;
    public CM_AdController ads;
    public GameObject foldoutMenu;
    public GameObject informationPopup;
    public TextMeshProUGUI notificationText;
    public GameObject upgradeCarPopup;
    public ShopPopupController shop;
    public TextMeshProUGUI shopCurrency;
    public GameObject notificationIcon;
    public LevelPopupController levelPopup;
    public GameObject unlockRaceSpot;
    public GameObject unlockParkingSpot;
    public GameObject unlockCurrencyReward;
    public TextMeshProUGUI levelRewardCurrency;
    public GameObject goldTruck;
    public RandomRewardController rewards;
    public Material roadMaterial;
    public Image background;
    public Image currencyIcon;
    public SceneDependentGraphics graphics;
    public RewardText rewardText;
    public DailyChallengeTester tester;
    public DataController data;

    /// <summary>
    /// Makes a splash root with a CanvasGroup and one child per platform, all three active, and
    /// hands each child to the helper.
    /// </summary>
    public static SplashScreenHelper BuildSplash()
    {
        GameObject splash = Make("Splash");
        splash.AddComponent<CanvasGroup>();
        SplashScreenHelper helper = splash.AddComponent<SplashScreenHelper>();
        helper.AndroidObject = Make("AndroidSplash", splash.transform);
        helper.IOSObjectIPad = Make("IPadSplash", splash.transform);
        helper.IOSObjectIPhone = Make("IPhoneSplash", splash.transform);
        return helper;
    }

    public void Build()
    {
        // Every UI step parents to this one canvas; the grid, the controllers and the data object
        // stay scene roots.
        Transform canvas = Make("Canvas").transform;
        BuildGame(canvas);
        BuildParking();
        ads = Make("AdController").AddComponent<CM_AdController>();
        BuildPopups(canvas);
        BuildShop(canvas);
        BuildLevelPopup(canvas);
        // Must run before BuildGraphics, whose PrefabChange takes goldTruck; in the reverse order
        // that change would hold null.
        BuildRandomRewards();
        BuildGraphics(canvas);
        BuildDailyChallenges();
        GameObject dataObject = Make("DataController");
        data = dataObject.AddComponent<DataController>();
        dataObject.AddComponent<DontDestroyOnLoad>();
    }

    void BuildGame(Transform canvas)
    {
        GameObject carPrefab = Engine.Prefab("Car");
        carPrefab.AddComponent<SpriteRenderer>();
        Car car = carPrefab.AddComponent<Car>();
        car.giftWrapping = Make("GiftWrapping", carPrefab.transform).AddComponent<SpriteRenderer>();
        car.giftWrappingShadow = new Sprite { name = "crate_shadow" };

        game = Make("GameController").AddComponent<GameController>();
        // carPrefab is private, so Set writes it; SpawnNewCar instantiates this prefab for every
        // car.
        Set(game, "carPrefab", car);
        // Sprites car_1 to car_10, so GetIsoSprite with the 0-based level 0 returns car_1 and
        // level 9 returns car_10.
        Set(game, "isoSprites", Enumerable.Range(1, CarLevels).Select(i => new Sprite { name = "car_" + i }).ToArray());
        // The cast boxes a Value; a boxed int would not match the field's type, and SetValue would
        // throw.
        Set(game, "currCurrency", (Value)500);
        Set(game, "watchedTutorial", 1);
        // Both lists get CarLevels zeros, because GetShopCarPrice and SpawnNewCar index them by
        // level; the empty lists from the field initializers would throw on the first purchase.
        // With zero bought, level 2 costs 100 × 2.5² = 625, and after one purchase it costs 687.5.
        game.carsBought = new List<int>(new int[CarLevels]);
        game.carDiscountCounter = new List<int>(new int[CarLevels]);

        Button hypermodeButton = MakeButton("HypermodeButton", canvas);
        hypermodeButton.onClick.AddListener(game.HandleHypermodeButton);
        game.hypermodeButtonImg = hypermodeButton.GetComponent<Image>();
        // The timer's parent starts inactive, which hides the remaining-time text made under it.
        game.hypermodeTimeRemainingParent = Make("HypermodeTimer", canvas, false);
        game.hypermodeTimeRemaining = MakeText("HypermodeTimeRemaining", game.hypermodeTimeRemainingParent.transform);
    }

    /// <summary>
    /// 4 rows of 3 spots; the first two rows are unlocked.
    /// </summary>
    void BuildParking()
    {
        grid = Make("ParkingSpotsGrid").AddComponent<ParkingSpotsGrid>();
        grid.parkingSpotRows = new GameObject[4];
        var spotList = new List<ParkingSpot>();
        for (int row = 0; row < 4; row++)
        {
            // Rows 0 and 1 start active, and rows 2 and 3 inactive; the spots take the same flag.
            GameObject rowObject = Make("ParkingRow" + (row + 1), grid.transform, row < 2);
            rowObject.AddComponent<HorizontalLayoutGroup>().childControlWidth = true;
            grid.parkingSpotRows[row] = rowObject;
            for (int column = 0; column < 3; column++)
            {
                // Spots are numbered across rows from 1: row 2, column 1 finds spotList.Count at 7
                // and is named ParkingSpot8.
                GameObject spotObject = Make("ParkingSpot" + (spotList.Count + 1), rowObject.transform, row < 2);
                // Spots are 1.2 units apart, rightward by column and downward by row; row 1,
                // column 2 sits at (2.4, -1.2, 0).
                spotObject.transform.localPosition = new Vector3(column * 1.2f, -row * 1.2f, 0);
                spotObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "parking_spot" };
                ParkingSpot spot = spotObject.AddComponent<ParkingSpot>();
                // A scale tween to 1.2 times size, found by its id HighlightAfterLevelup.
                DOTweenAnimation highlight = spotObject.AddComponent<DOTweenAnimation>();
                highlight.id = "HighlightAfterLevelup";
                highlight.animationType = DOTweenAnimation.AnimationType.Scale;
                highlight.endValueV3 = Vector3.one * 1.2f;
                spot.parkingSign = Make("ParkingSign", spotObject.transform).AddComponent<DOTweenAnimation>();
                spot.parkingSign.endValueV3 = new Vector3(0, 0.3f, 0);
                spot.occupiedSprite = Make("Occupied", spotObject.transform).AddComponent<SpriteRenderer>();
                spotList.Add(spot);
            }
        }
        // Row-major order, which GameData follows when it saves the parked cars' levels.
        spots = spotList.ToArray();

        parking = Make("ParkingController").AddComponent<ParkingController>();
        // The hypermode effect is a child of the controller and starts inactive.
        hypermodeEffect = Make("HypermodeEffect", parking.transform, false);
        Set(parking, "spots", spots);
        Set(parking, "hypermodeEffect", hypermodeEffect);
    }

    void BuildPopups(Transform canvas)
    {
        // Each popup is a host object with its controller plus an inner object that the controller
        // toggles. The inner notification and upgrade objects start inactive, while the foldout
        // items start active.
        GameObject foldout = Make("FoldoutMenu", canvas);
        foldoutMenu = Make("FoldoutMenuItems", foldout.transform);
        Set(foldout.AddComponent<FoldoutMenu>(), "menu", foldoutMenu);

        GameObject information = Make("InformationPopup", canvas);
        informationPopup = Make("Notification", information.transform, false);
        notificationText = MakeText("NotificationText", informationPopup.transform);
        InformationPopupController informationController = information.AddComponent<InformationPopupController>();
        Set(informationController, "popup", informationPopup);
        Set(informationController, "notificationText", notificationText);

        GameObject upgrade = Make("UpgradeCarPopup", canvas);
        upgradeCarPopup = Make("UpgradeCar", upgrade.transform, false);
        Set(upgrade.AddComponent<UpgradeCarPopup>(), "popup", upgradeCarPopup);
    }

    /// <summary>
    /// Each row: its car image (child 0), buy button with the price (child 1), cannot-buy silhouette
    /// with its level (child 2), ad button (child 3) and discount label (child 4).
    /// </summary>
    void BuildShop(Transform canvas)
    {
        GameObject shopObject = Make("Shop", canvas);
        shop = shopObject.AddComponent<ShopPopupController>();
        // The background is parented to the shop with id Shop; rewinding it deactivates the whole
        // shop object.
        DOTweenAnimation background = MakeTween("ShopBackground", shopObject, "Shop");
        MakeButton("ShopClose", background.transform).onClick.AddListener(() => shop.HideShop());
        shopCurrency = MakeText("ShopCurrency", background.transform);
        ScrollRect scrollView = Make("ShopScrollView", background.transform).AddComponent<ScrollRect>();

        var rows = new GameObject[CarLevels];
        var silhouettes = new Image[CarLevels];
        var levels = new TextMeshProUGUI[CarLevels];
        var cantBuyButtons = new GameObject[CarLevels];
        var adButtons = new GameObject[CarLevels];
        for (int i = 0; i < CarLevels; i++)
        {
            // A fresh copy on each pass, so each listener keeps its own row; capturing i would
            // give every button the loop's final value, 10.
            int rowId = i;
            rows[i] = Make("ShopRow" + (i + 1), scrollView.transform);
            Make("CarImage", rows[i].transform).AddComponent<Image>();
            Button buy = MakeButton("BuyCar" + (i + 1), rows[i].transform);
            buy.onClick.AddListener(() => shop.HandleBuy(rowId));
            MakeText("Price", buy.transform);
            // The cannot-buy object carries the silhouette image and the unlock-level text.
            cantBuyButtons[i] = Make("CantBuy" + (i + 1), rows[i].transform);
            silhouettes[i] = cantBuyButtons[i].AddComponent<Image>();
            levels[i] = MakeText("UnlockLevel", cantBuyButtons[i].transform);
            Button ad = MakeButton("AdCar" + (i + 1), rows[i].transform);
            ad.onClick.AddListener(() => shop.HandleRewardedVideoButton(rowId));
            MakeText("AdText", ad.transform);
            // The shop is given the ad GameObjects, not the Buttons, and they start hidden.
            adButtons[i] = ad.gameObject;
            adButtons[i].SetActive(false);
            // The discount label's parent starts inactive.
            MakeText("DiscountText", Make("Discount", rows[i].transform, false).transform);
        }

        Button shopButton = MakeButton("ShopButton", canvas);
        shopButton.onClick.AddListener(shop.ShowShop);
        // The icon is a child of the shop button and starts inactive.
        notificationIcon = Make("NotificationIcon", shopButton.transform, false);
        notificationIcon.AddComponent<Image>();
        notificationIcon.AddComponent<NotificationIconAnimation>();

        // Every array is indexed by row, which equals the car level that HandleBuy and
        // HandleRewardedVideoButton receive.
        Set(shop, "carSilhouettes", silhouettes);
        Set(shop, "carLevels", levels);
        Set(shop, "cantBuyButtons", cantBuyButtons);
        Set(shop, "rows", rows);
        Set(shop, "adButtons", adButtons);
        Set(shop, "currency", shopCurrency);
        Set(shop, "bgAnim", background);
        Set(shop, "scrollView", scrollView);
        Set(shop, "notificationIcon", notificationIcon);
        // The disabler component sits on the notification icon itself.
        Set(shop, "shopNotificationDisabler", notificationIcon.AddComponent<VideoAdButtonDisabler>());
    }

    void BuildLevelPopup(Transform canvas)
    {
        GameObject popup = Make("LevelPopup", canvas);
        levelPopup = popup.AddComponent<LevelPopupController>();
        // Id LevelUp; rewinding it hides the level popup host.
        DOTweenAnimation background = MakeTween("LevelUpBackground", popup, "LevelUp");
        // The race-spot and parking-spot unlock objects start active, and the currency reward
        // starts inactive.
        unlockRaceSpot = Make("UnlockRaceSpot", background.transform);
        unlockParkingSpot = Make("UnlockParkingSpot", background.transform);
        unlockCurrencyReward = Make("UnlockCurrencyReward", background.transform, false);
        levelRewardCurrency = MakeText("RewardCurrency", unlockCurrencyReward.transform);
        MakeButton("LevelPopupClose", background.transform).onClick.AddListener(levelPopup.HideLevelPopup);
        Set(levelPopup, "bgAnim", background);
        Set(levelPopup, "unlockRaceSpot", unlockRaceSpot);
        Set(levelPopup, "unlockParkingSpot", unlockParkingSpot);
        Set(levelPopup, "unlockCurrencyReward", unlockCurrencyReward);
        Set(levelPopup, "currencyValue", levelRewardCurrency);
    }

    void BuildRandomRewards()
    {
        // goldTruck is kept so BuildGraphics can retexture it through a PrefabChange.
        goldTruck = Engine.Prefab("GoldTruck");
        Make("GoldTruckImage", goldTruck.transform).AddComponent<Image>();
        rewards = Make("RandomRewardController").AddComponent<RandomRewardController>();
        // Private fields on the controller, so all three go through Set.
        Set(rewards, "crateSprite", new Sprite { name = "crate" });
        Set(rewards, "crateSpawnFrequency", 30);
        Set(rewards, "goldTruck", goldTruck);
    }

    void BuildGraphics(Transform canvas)
    {
        background = Make("Background", canvas).AddComponent<Image>();
        GameObject currencyLayout = Make("CurrencyLayout", canvas);
        currencyLayout.tag = "CurrencyLayout";
        currencyIcon = Make("CurrencyIcon", currencyLayout.transform).AddComponent<Image>();
        roadMaterial = new Material { name = "Road" };

        graphics = Make("SceneDependentGraphics").AddComponent<SceneDependentGraphics>();
        // Each change pairs something built earlier with a city asset: the road material with
        // road_city, the background image with background_city, and the gold truck with
        // gold_truck_city.
        graphics.active = true;
        graphics.MaterialChanges = new List<MaterialChange> { new MaterialChange { material = roadMaterial, texture = new Texture { name = "road_city" } } };
        graphics.UIChanges = new List<UIChange> { new UIChange { image = background, sprite = new Sprite { name = "background_city" } } };
        graphics.PrefabChanges = new List<PrefabChange> { new PrefabChange { prefab = goldTruck, sprite = new Sprite { name = "gold_truck_city" } } };
        graphics.currencyLayoutSprite = new Sprite { name = "currency_layout_city" };
        graphics.recolorParkingSpots = true;
        // A light blue tint (0.8, 0.9, 1) for the parking spots when recolorParkingSpots is on.
        graphics.parkingSpotColor = new Color(0.8f, 0.9f, 1f);

        rewardText = Make("RewardText", canvas).AddComponent<RewardText>();
        GameObject label = Make("RewardLabel", rewardText.transform);
        label.transform.localPosition = new Vector3(-0.132f, 0f, 0f);
        MakeText("RewardAmount", label.transform, "+100");
        DOTweenAnimation rise = label.AddComponent<DOTweenAnimation>();
        // The label starts at x -0.132, and this tween ends at the same x one unit higher, so the
        // label rises straight up.
        rise.endValueV3 = new Vector3(-0.132f, 1f, 0f);
        // A second tween on the same label scales it to 1.3 times its size.
        DOTweenAnimation pop = label.AddComponent<DOTweenAnimation>();
        pop.animationType = DOTweenAnimation.AnimationType.Scale;
        pop.endValueV3 = Vector3.one * 1.3f;
    }

    void BuildDailyChallenges()
    {
        GameObject challenges = Make("DailyChallenges");
        tester = challenges.AddComponent<DailyChallengeTester>();
        // Each entry binds a key to a stat type; only the MergeCars entry carries a second value,
        // 3.
        tester.messages = new List<MessageTest>
        {
            new MessageTest { keycode = KeyCode.B, statType = StatOptions.BuyCars },
            new MessageTest { keycode = KeyCode.M, statType = StatOptions.MergeCars, hasSecondValue = true, secondValue = 3 },
            new MessageTest { keycode = KeyCode.W, statType = StatOptions.WatchAds },
            new MessageTest { keycode = KeyCode.L, statType = StatOptions.ReachLevel }
        };
        challenges.AddComponent<PlayerLevelValue>();
        // CurrencyReward registers with DailyChallengeManager in its own Start, one frame before
        // GameController's coroutine initializes the manager.
        challenges.AddComponent<CurrencyReward>();
    }

    /// <summary>
    /// Sets a field as the scene's serialized data does, private ones included.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // The lookup finds public or private instance fields on the runtime type, but not private
        // ones declared on a base class. A misspelled name makes GetField return null, so the call
        // throws at once.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        // A null parent leaves the object a scene root.
        gameObject.transform.parent = parent;
        // An inactive object also hides every child later made under it.
        gameObject.SetActive(active);
        return gameObject;
    }

    static TextMeshProUGUI MakeText(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Button MakeButton(string name, Transform parent)
    {
        GameObject gameObject = Make(name, parent);
        // Every button also gets an Image, whose sprite PrintScreen shows.
        gameObject.AddComponent<Image>();
        return gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// A popup's background: it scales in when played forward and hides the popup once played back.
    /// </summary>
    static DOTweenAnimation MakeTween(string name, GameObject popup, string id)
    {
        DOTweenAnimation background = Make(name, popup.transform).AddComponent<DOTweenAnimation>();
        // Starts at zero scale, so the popup stays invisible until the tween plays forward to
        // Vector3.one.
        background.transform.localScale = Vector3.zero;
        background.id = id;
        background.animationType = DOTweenAnimation.AnimationType.Scale;
        background.endValueV3 = Vector3.one;
        // The rewind hides the host popup, not just the background, so the controller's object
        // goes inactive too.
        background.onRewind.AddListener(() => popup.SetActive(false));
        return background;
    }
}

/*
 * Builds the start scene in code: the managers for prefs, ads, purchases and audio, an exit
 * prompt, counters and achievements, then the camera, the menu canvas, the background and the box
 * shop. The purchase catalogue and the shop items share the product IDs apples_1000 and
 * disable_ads. Menu and shop buttons reach their handlers by method name, with an optional
 * argument. The box shop is built last because it looks up the Menu object and the PurchasesMain
 * built earlier, and MenuIntro replaces the menu animation's end events with a timer.
 */
using System.Collections.Generic;
using Achievements;
using ADS;
using Audio;
using BackgroundSystem;
using ContentShop;
using ExitScript;
using MainCamera;
using PrefsScripts;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Build index 0: the managers first (their Start runs before the menu's, as the project's
    /// script execution order has it), then the camera, the background, the menu and the box shop.
    /// </summary>
    public static class StartScene
    {
        public static void Build(Session session)
        {
            PlayerPrefsScript prefs = Ui.Obj("PlayerPrefs").Add<PlayerPrefsScript>();
            // The session's --clear-prefs choice reaches the prefs manager here.
            prefs.ClearOnStart = session.ClearPrefsOnStart;

            Ui.Obj("ADS").Add<ADSMain>();

            PurchasesMain purchases = Ui.Obj("Purchases").Add<PurchasesMain>();
            // Adds a consumable that grants 1000 apples and a non-consumable that disables ads;
            // each uses one ID for every store.
            purchases.Content.Add(new PurchasesMain.ContentClass
            {
                IAPID = "apples_1000", Type = ProductType.Consumable, AppStoreID = "apples_1000", GPlayID = "apples_1000",
                RewardType = PurchasesMain.RewardTypeEnum.Apples, RewardValue = 1000
            });
            purchases.Content.Add(new PurchasesMain.ContentClass
            {
                IAPID = "disable_ads", Type = ProductType.NonConsumable, AppStoreID = "disable_ads", GPlayID = "disable_ads",
                RewardType = PurchasesMain.RewardTypeEnum.DisableAds
            });

            GameObject audioObject = Ui.Obj("Audio");
            AudioSource music = Ui.Obj("Music", audioObject.transform).Add<AudioSource>();
            music.clip = Ui.Clip("Audio/Sound/MenuMusic");
            // Music is set to play on awake, and the sound source gets no clip here.
            music.playOnAwake = true;
            AudioSource sound = Ui.Obj("Sound", audioObject.transform).Add<AudioSource>();
            AudioMain audio = audioObject.Add<AudioMain>();
            audio.MusicSource = music;
            audio.SoundSource = sound;

            RectTransform exitCanvas = Ui.Rect("ExitPrompt", null, 540, 960, 1080, 1920);
            ExitMessage exit = exitCanvas.Add<ExitMessage>();
            exit.CG = exitCanvas.Group();
            Ui.Text("ExitText", exitCanvas, "PRESS BACK AGAIN TO EXIT", 0, -700);

            Ui.Obj("FPSCounter").Add<FPSCounter>();
            AchievementsUpdater achievements = Ui.Obj("Achievements").Add<AchievementsUpdater>();

            // The object is created at y 4.55 and then given z -10 as well, which keeps it in
            // front of the sprites.
            GameObject cameraObject = Ui.Obj("Main Camera", null, 0, 4.55f);
            cameraObject.transform.localPosition = new Vector3(0, 4.55f, -10);
            cameraObject.Add<Camera>().orthographicSize = 55f;
            MainCameraScript cameraScript = cameraObject.Add<MainCameraScript>();

            BuildMenu(cameraScript, achievements);
            Ui.Obj("Background").Add<BackgroundMain>();
            BuildBoxShop();
        }

        static void BuildMenu(MainCameraScript cameraScript, AchievementsUpdater achievements)
        {
            // A camera canvas scaled to world units: the windows' physics (prize wheel, bonus
            // daggers) measure distances in these units.
            RectTransform menu = Ui.Rect("Menu", null, 540, 960, 1080, 1920);
            menu.localScale = new Vector3(0.01f, 0.01f, 1f);
            menu.Add<Animator>();
            StartSceneUIMain main = menu.Add<StartSceneUIMain>();
            main.CG = menu.Group();
            main.DaggerSprite = Ui.Image("Dagger", menu, "Textures/Pongs/Type0", 0, 200, 200, 400);
            main.BestScoreCounter = Ui.Text("BestScore", menu, "0", 0, 800);
            main.ApplesCounter = Ui.Text("Apples", menu, "0", 400, 880);
            main.MessageText = Ui.Text("Message", menu, "", 0, -100);
            // The message text starts as Color.clear, so the screen dump leaves it out until its
            // colour changes.
            main.MessageText.color = Color.clear;

            // The NoAds button passes the disable_ads product ID to BuyProduct.
            main.NoAdsButton = Ui.Button("NoAds", menu, main, "BuyProduct", "disable_ads", -400, 700).gameObject;
            main.ReviewButton = Ui.Button("Review", menu, main, "OpenReview", null, 400, 700).gameObject;
            // The bonus game and apples bonus buttons start inactive and are left out of Find,
            // Click and the screen dump while they stay so.
            main.BonusGameButton = Ui.Button("BonusGame", menu, main, "OpenBonusGame", null, -400, -300).gameObject;
            main.BonusGameButton.Add<Animator>();
            main.BonusGameButton.SetActive(false);

            Button applesBonus = Ui.Button("ApplesBonus", menu, main, "ShowApplesBonusVideo", null, 400, -300);
            main.ApplesBonusButton = applesBonus.gameObject;
            main.ApplesBonusText = Ui.Text("ApplesBonusText", applesBonus.transform, "X2 APPLES", 0, 20);
            main.ApplesBonusTime = Ui.Text("ApplesBonusTime", applesBonus.transform, "10 min", 0, -20);
            main.ApplesBonusLoading = Ui.Image("ApplesBonusLoading", applesBonus.transform, "Loading").gameObject;
            main.ApplesBonusLoading.SetActive(false);
            main.ApplesBonusButton.SetActive(false);
            main.ApplesBonusTimer = Ui.Text("ApplesBonusTimer", menu, "", 400, 600);

            // Play goes to the camera script's CameraFocus, not to the menu.
            Ui.Button("Play", menu, cameraScript, "CameraFocus", null, 0, -500);
            Ui.Button("Customization", menu, main, "OpenCustomization", null, -300, -700);
            Ui.Button("Challenges", menu, main, "OpenChallenges", null, 0, -700);
            Ui.Button("PrizeSpin", menu, main, "OpenPrizeSpin", null, 300, -700);
            Ui.Button("Video", menu, main, "PlayRewardedVideo", null, 400, 800);
            Ui.Button("Settings", menu, main, "OpenSettings", null, -400, 800);
            Ui.Button("Leaderboard", menu, achievements, "OpenLeaderboards", null, -300, -850);

            foreach (ToggleButton.Audio kind in new[] { ToggleButton.Audio.Sound, ToggleButton.Audio.Music })
            {
                // The sound toggle sits at x 200 and the music toggle at x 300; their sprites are
                // named from the enum, such as SoundOn and SoundOff.
                Button b = Ui.Rect(kind == ToggleButton.Audio.Sound ? "SoundToggle" : "MusicToggle", menu, kind == ToggleButton.Audio.Sound ? 200 : 300, -850, 200, 80).Add<Button>();
                ToggleButton toggle = b.Add<ToggleButton>();
                toggle.AudioState = kind;
                toggle.Icon = b.Add<Image>();
                toggle.OnSprite = Ui.Sprite(kind + "On");
                toggle.OffSprite = Ui.Sprite(kind + "Off");
                // Each toggle's click calls its own SoundToggle or MusicToggle method by name.
                b.onClick.AddPersistent(toggle, kind == ToggleButton.Audio.Sound ? "SoundToggle" : "MusicToggle");
            }

            // MenuIntro is added last, on the same object as StartSceneUIMain, which it fetches
            // when its time is up.
            menu.Add<MenuIntro>();
        }

        static void BuildBoxShop()
        {
            RectTransform shopRoot = Ui.Rect("BoxShop", null, 540, 960, 1080, 1920);
            BoxShopMain shop = shopRoot.Add<BoxShopMain>();
            // The shop starts at alpha 0, not interactable and not blocking raycasts, so its
            // buttons stay unreachable to the host until the group changes.
            shop.CG = shopRoot.Group(0f);
            shop.CG.interactable = false;
            shop.CG.blocksRaycasts = false;
            shop.MessageText = Ui.Text("BoxShopMessage", shopRoot, "", 0, 600);
            shop.MessageText.color = Color.clear;
            for (int i = 0; i < 3; i++)
            {
                // Boxes step by i: x -300 + 300i, level 2 + 3i and cost 250(i + 1). Box 2 sits at
                // x 300, needs level 8 and costs 750.
                RectTransform box = Ui.Rect("Box" + i, shopRoot, -300 + 300 * i, 300, 250, 250);
                var data = new BoxShopMain.BoxClass
                {
                    id = i, Level = 2 + 3 * i, cost = 250 * (i + 1),
                    CounterText = Ui.Text("Box" + i + "Counter", box, "0", 0, 80),
                    LevelBlock = Ui.Rect("Box" + i + "Lock", box, 0, 0, 250, 250).gameObject
                };
                // The needed-level text lives on the lock block that covers the box.
                data.NeedLvlText = Ui.Text("Box" + i + "Level", data.LevelBlock.transform, "", 0, -80);
                shop.Boxes.Add(data);
                // The buy button passes the box index to BuyBox.
                Ui.Button("BuyBox" + i, box, shop, "BuyBox", i, 0, -150);
            }
            // These are the same IDs as the PurchasesMain content above.
            string[] products = { "apples_1000", "disable_ads" };
            for (int i = 0; i < products.Length; i++)
            {
                RectTransform item = Ui.Rect("Item_" + products[i], shopRoot, -200 + 400 * i, -200, 300, 200);
                ContentItem content = item.Add<ContentItem>();
                content.ProductID = products[i];
                content.CostText = Ui.Text("Item_" + products[i] + "_Price", item, "", 0, 60);
                Ui.Button("Buy_" + products[i], item, shop, "PurchaseContent", products[i], 0, -60);
            }
            // Uses the PurchasesMain created in Build, which exists by the time this runs.
            Ui.Button("Restore", shopRoot, Object.FindObjectOfType<PurchasesMain>(), "RestorePurchases", null, 0, -500);
            Ui.Button("CloseBoxShop", shopRoot, shop, "ShowHideShop", null, 0, -800);
            // The shop's opening button is placed on the menu, which is found by its name Menu.
            Ui.Button("BoxShopButton", GameObject.Find("Menu").transform, shop, "ShowHideShop", null, 300, -850);
        }
    }

    /// <summary>
    /// The menu's intro animation: where it ends, its animation events call DisableMainAnim,
    /// SoundPlay and CustomADLaunch, as the animation clip's events would.
    /// </summary>
    public class MenuIntro : MonoBehaviour
    {
        /// <summary>
        /// Seconds of intro before its end events run, about 60 frames at the host's step.
        /// </summary>
        public float Length = 1f;
        float elapsed;
        bool done;

        void Update()
        {
            // done makes the three calls happen once, in order: disable the menu animation, play
            // Whoo1, then launch the custom ad.
            if (done) return;
            elapsed += Time.deltaTime;
            if (elapsed < Length) return;
            done = true;
            StartSceneUIMain main = GetComponent<StartSceneUIMain>();
            main.DisableMainAnim();
            main.SoundPlay("Whoo1");
            main.CustomADLaunch();
        }
    }
}

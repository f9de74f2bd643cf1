/*
 * Builds every menu window as a detached prefab tree and registers each builder under its
 * Resources path, so nothing is created until the path is asked for. Each builder makes a
 * 1080×1920 root with an animator, adds the window's script and fills its public fields with child
 * objects. Buttons are wired by handler name as a string, so a renamed handler in a window script
 * must be renamed here too. The two small components at the end stand in for particle clean-up:
 * one destroys a burst after a fixed time, the other times a prize burst and then calls its
 * Disable.
 */
using System.Collections.Generic;
using BonusGame;
using Challenges.Classes;
using Challenges.UI;
using Customization.UI;
using MiniWindows;
using PrizeSpin;
using SettingsUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Customization.Classes.DataClass;

namespace Host
{
    /// <summary>
    /// The menu's windows, registered as prefabs under their Resources paths ("UI/…"). Each has the
    /// fields its script reads, a button per public handler and a close button to its Hide.
    /// </summary>
    public static class Windows
    {
        /// <summary>
        /// Each builder is passed as a method group and not invoked here. A window is built only
        /// when its path is loaded.
        /// </summary>
        public static void Register()
        {
            Runtime.RegisterPrefab("UI/Customization", Customization);
            Runtime.RegisterPrefab("UI/Challenges", Challenges);
            Runtime.RegisterPrefab("UI/PrizeSpin", PrizeSpin);
            Runtime.RegisterPrefab("UI/BonusGame", BonusGame);
            Runtime.RegisterPrefab("UI/Settings", Settings);
            Runtime.RegisterPrefab("UI/RateApp", RateApp);
            Runtime.RegisterPrefab("UI/CustomAds", CustomAds);
            Runtime.RegisterPrefab("UI/ApplesShop", ApplesShop);
            Runtime.RegisterPrefab("UI/MoreBeer", MoreBeer);
        }

        /// <summary>
        /// The root has no parent and sits at (0,0), so every child offset below is in pixels from
        /// the window's centre. The animator comes back through out because each window script
        /// keeps it in its own Anim field.
        /// </summary>
        static RectTransform Window(string name, out Animator anim)
        {
            RectTransform root = Ui.Rect(name, null, 0, 0, 1080, 1920);
            anim = root.Window();
            return root;
        }

        /// <summary>
        /// Counters start at the text "0".
        /// </summary>
        static Text Counter(string name, Transform parent, float x, float y) { return Ui.Text(name, parent, "0", x, y); }

        static GameObject Customization()
        {
            Animator anim;
            RectTransform root = Window("Customization", out anim);
            UIMain main = root.Add<UIMain>();
            main.Anim = anim;
            main.ApplesCounter = Counter("CustomizationApples", root, 300, 850);
            main.BeerCounter = Counter("CustomizationBeer", root, 450, 850);
            main.VideoButton = Ui.Button("CustomizationVideo", root, main, "ShowRewardedVideo", null, -400, 850).gameObject;
            Ui.Button("CustomizationPrizeSpin", root, main, "OpenPrizeSpin", null, -200, 850);
            Ui.Button("CloseCustomization", root, main, "Hide", null, 0, -850);

            // Index is the dagger id. Ids 4 and 5 are priced in beer (20 and 40) and the rest in
            // apples, so changing the array's length or order also changes which ids use beer.
            int[] daggerCosts = { 0, 250, 500, 750, 20, 40 };
            for (int id = 0; id < daggerCosts.Length; id++)
            {
                // Tiles step 160 px to the right from x = -400, so ids 0 to 5 sit at -400, -240,
                // -80, 80, 240 and 400 in one row at y = 400.
                RectTransform tile = Tile("Dagger" + id, root, -400 + 160 * id, 400);
                DaggerElement dagger = tile.Add<DaggerElement>();
                dagger.Data = new DaggerClass { id = id };
                dagger.Currency = id >= 4 ? DaggerElement.CurrencyState.Beer : DaggerElement.CurrencyState.Apples;
                dagger.Cost = daggerCosts[id];
                // The unlocked art is looked up by id under "Textures/Pongs/Type", so dagger id 3
                // shows Type3.
                dagger.OpenCG = Ui.Image("Dagger" + id + "Open", tile, "Textures/Pongs/Type" + id).Group();
                dagger.CloseCG = Ui.Image("Dagger" + id + "Lock", tile, "Lock").Group();
                dagger.Highlight = Ui.Image("Dagger" + id + "Highlight", tile).transform;
                // The highlight is scaled to 1.2 so it shows as a border around the tile's 150×200
                // area.
                dagger.Highlight.localScale = new Vector3(1.2f, 1.2f, 1);
                dagger.CostBackground = Ui.Image("Dagger" + id + "CostBackground", tile, null, 0, -70, 140, 40);
                // The cost text is parented to its background, so moving or hiding the background
                // carries the text with it.
                dagger.CostText = Ui.Text("Dagger" + id + "Cost", dagger.CostBackground.transform);
                // GetComponent works here because Tile already added the Button. A tile made with
                // Ui.Rect alone would return null.
                tile.GetComponent<Button>().onClick.AddPersistent(dagger, "ClickElement");
            }

            // The same three costs serve both theme rows: ids 0 and 1 cost 0 and 300 apples, and
            // id 2 costs 30 beer.
            int[] themeCosts = { 0, 300, 30 };
            foreach (ThemeElement.TypeState type in new[] { ThemeElement.TypeState.Background, ThemeElement.TypeState.Target })
            {
                for (int id = 0; id < themeCosts.Length; id++)
                {
                    // Object names are "Background0..2" and "TargetSkin0..2", and the skin row is
                    // told apart only through Type.
                    string name = (type == ThemeElement.TypeState.Background ? "Background" : "TargetSkin") + id;
                    // Columns fall at x = -300, 0 and 300; background tiles sit at y = 0 and
                    // target skins at y = -400.
                    RectTransform tile = Tile(name, root, -300 + 300 * id, type == ThemeElement.TypeState.Background ? 0 : -400);
                    ThemeElement theme = tile.Add<ThemeElement>();
                    theme.Data = new ThemeClass { id = id };
                    theme.Type = type;
                    theme.Currency = id == 2 ? ThemeElement.CurrencyState.Beer : ThemeElement.CurrencyState.Apples;
                    theme.Cost = themeCosts[id];
                    // Unlike the daggers, theme tiles get only the lock group and no open-state
                    // group.
                    theme.CloseCG = Ui.Image(name + "Lock", tile, "Lock").Group();
                    theme.Highlight = Ui.Image(name + "Highlight", tile).transform;
                    theme.Highlight.localScale = new Vector3(1.2f, 1.2f, 1);
                    theme.CostBackground = Ui.Image(name + "CostBackground", tile, null, 0, -70, 140, 40);
                    theme.CostText = Ui.Text(name + "Cost", theme.CostBackground.transform);
                    tile.GetComponent<Button>().onClick.AddPersistent(theme, "ClickElement");
                }
            }
            return root.gameObject;
        }

        /// <summary>
        /// Every shop tile is a 150×200 rect with its own Button, which the callers then look up to
        /// attach ClickElement.
        /// </summary>
        static RectTransform Tile(string name, Transform parent, float x, float y)
        {
            RectTransform tile = Ui.Rect(name, parent, x, y, 150, 200);
            tile.Add<Button>();
            return tile;
        }

        static GameObject Challenges()
        {
            Animator anim;
            RectTransform root = Window("Challenges", out anim);
            // The challenges script takes its list from ui.Elements, which the loop below fills in
            // display order.
            ChallengesUI ui = root.Add<ChallengesUI>();
            ui.Anim = anim;
            ui.KeysCounter = Counter("Keys", root, 400, 850);
            ui.Content = Ui.Rect("ChallengeList", root, 0, 0, 1000, 1400);
            Ui.Button("ChallengesPrizeSpin", root, ui, "OpenPrizeSpin", null, -400, 850);
            Ui.Button("CloseChallenges", root, ui, "Hide", null, 0, -850);
            // Each kind is paired with its description, and the "%" is left in the text as
            // written.
            var kinds = new[]
            {
                (DataClass.ChellengesTypes.CollectApples, "COLLECT % APPLES"),
                (DataClass.ChellengesTypes.NiceShots, "MAKE % NICE SHOTS"),
                (DataClass.ChellengesTypes.Bounces, "MAKE % BOUNCES"),
                (DataClass.ChellengesTypes.Targets, "BREAK % TARGETS")
            };
            // One tile per kind, stacked 300 px apart inside ChallengeList: y = 450, 150, -150 and
            // -450 for i = 0 to 3.
            for (int i = 0; i < kinds.Length; i++)
            {
                string name = "Challenge" + kinds[i].Item1;
                RectTransform tile = Ui.Rect(name, ui.Content, 0, 450 - 300 * i, 900, 250);
                ChallengesUIElement e = tile.Add<ChallengesUIElement>();
                e.Type = kinds[i].Item1;
                e.Anim = tile.Add<Animator>();
                // The open contents and the timer panel start at alpha 0, and the loading image
                // starts inactive, so a fresh tile shows only its lock and text.
                e.OpenElements = Ui.Rect(name + "Open", tile, 0, 0, 900, 250).Group(0f);
                e.CloseElements = Ui.Image(name + "Lock", tile, "Lock").Group();
                // The play label and the timer panel share the same offset (300, 0), one inside
                // the other's parent group.
                e.CanPlay = Ui.Text(name + "Play", e.OpenElements.transform, "PLAY", 300, 0).Group();
                e.CloseByTimer = Ui.Rect(name + "Wait", e.OpenElements.transform, 300, 0).Group(0f);
                e.Timer = Ui.Text(name + "Timer", e.CloseByTimer.transform, "");
                e.VideoImage = Ui.Image(name + "Video", e.CloseByTimer.transform, "Video", 0, -40, 60, 60).gameObject;
                e.LoadingImage = Ui.Image(name + "Loading", e.CloseByTimer.transform, "Loading", 0, -40, 60, 60).gameObject;
                e.LoadingImage.SetActive(false);
                e.Description = Ui.Text(name + "Description", tile, kinds[i].Item2, -100, 40);
                e.Level = Ui.Text(name + "Level", tile, "LEVEL 1", -100, -40);
                // Fill starts at 0 and shows as empty until the element script sets it.
                e.Progress = Ui.Image(name + "Progress", tile, "Progress", -100, -90, 400, 20);
                e.Progress.fillAmount = 0;
                // Ui.Rect adds no Button, so the tile gets one here before ClickElement is wired
                // to it.
                tile.Add<Button>().onClick.AddPersistent(e, "ClickElement");
                ui.Elements.Add(e);
            }
            return root.gameObject;
        }

        /// <summary>
        /// Every window that shows a mini ad has its own MiniAd type. The factory lets all of them
        /// get the same one-entry list: the "MiniAd" placeholder sprite and one link.
        /// </summary>
        static List<T> MiniAds<T>(System.Func<Sprite, string, T> make)
        {
            return new List<T> { make(Ui.Sprite("MiniAd"), "https://example.com/our-other-game") };
        }

        static GameObject PrizeSpin()
        {
            Animator anim;
            RectTransform root = Window("PrizeSpin", out anim);
            PrizeSpinMain main = root.Add<PrizeSpinMain>();
            main.Anim = anim;
            main.ApplesCounter = Counter("PrizeSpinApples", root, 300, 850);
            main.BeerCounter = Counter("PrizeSpinBeer", root, 450, 850);
            // The spin button and the video button share the position (0, -500).
            main.SpinButton = Ui.Button("Spin", root, main, "Spin", null, 0, -500).gameObject;
            main.VideoButton = Ui.Button("SpinVideo", root, main, "ShowRewardedVideo", null, 0, -500).gameObject;
            Ui.Button("ClosePrizeSpin", root, main, "Hide", null, 0, -850);

            RectTransform wheel = Ui.Rect("Wheel", root, 0, 200, 600, 600);
            Ui.Image("WheelImage", wheel, "Wheel", 0, 0, 600, 600);
            main.SpinTrans = wheel;
            // Gravity 0 and frozen position leave the wheel able only to rotate. Low inertia lets
            // a push spin it quickly, and angular drag 1.5 brings it to rest.
            main.SpinRigid = wheel.Add<Rigidbody2D>();
            main.SpinRigid.gravityScale = 0;
            main.SpinRigid.constraints = RigidbodyConstraints2D.FreezePosition;
            main.SpinRigid.inertia = 0.03f;
            main.SpinRigid.angularDrag = 1.5f;
            // Eight pegs mark the borders between eight 45° sectors, at 22.5° + 45°·i measured
            // clockwise from the top.
            for (int i = 0; i < 8; i++)
            {
                double angle = (45 * i + 22.5) * System.Math.PI / 180;
                // A radius of 280 px with sin for x and cos for y puts peg 0 at about (107, 259)
                // relative to the wheel centre. That is 22.5° to the right of straight up.
                RectTransform peg = Ui.Rect("PointerCollider", wheel, (float)(280 * System.Math.Sin(angle)), (float)(280 * System.Math.Cos(angle)), 20, 20);
                peg.Add<CircleCollider2D>().radius = 10;
            }
            // The wheel centre is at y = 200, so a peg passing the top sits at root y = 480. That
            // is 10 px from the pointer at 490, which is less than the 12 + 10 px radii, so every
            // peg overlaps the pointer as it passes.
            RectTransform pointer = Ui.Rect("Pointer", root, 0, 490, 20, 40);
            pointer.Add<PointerCollider>();
            CircleCollider2D pointerCollider = pointer.Add<CircleCollider2D>();
            pointerCollider.radius = 12;
            // A trigger collider reports the pegs passing without pushing back on the wheel.
            pointerCollider.isTrigger = true;

            // There is one prize per sector, eight in all. Each tuple is type, amount and particle
            // index.
            var prizes = new[]
            {
                (PrizeSpinMain.PrizeType.Apples, 100, 0), (PrizeSpinMain.PrizeType.Beer, 5, 1), (PrizeSpinMain.PrizeType.Key, 1, 3),
                (PrizeSpinMain.PrizeType.None, 0, 0), (PrizeSpinMain.PrizeType.Apples, 50, 0), (PrizeSpinMain.PrizeType.Beer, 10, 1),
                (PrizeSpinMain.PrizeType.Apples, 200, 0), (PrizeSpinMain.PrizeType.None, 0, 0)
            };
            // The particle index points into main.Particles, filled in the order built below: 0
            // apples, 1 beer, 2 sparkles, 3 key. So beer entries use 1 and the key uses 3.
            foreach (var p in prizes)
                main.Prizes.Add(new PrizeSpinMain.PrizeClass { Type = p.Item1, PrizeCount = p.Item2, ParticleIndex = p.Item3 });
            // SpinParticleOne and BurstEnd must be on the same holder, because BurstEnd finds
            // SpinParticleOne with GetComponent. Holders start inactive, so their timers do not
            // run until shown.
            foreach (string burst in new[] { "ApplesBurst", "BeerBurst", "SpinSparkles", "KeyBurst" })
            {
                GameObject holder = Ui.Obj(burst, root);
                main.Particles.Add(Ui.Obj(burst + "Particles", holder.transform).Add<ParticleSystem>());
                holder.Add<Particles.SpinParticleOne>();
                holder.Add<BurstEnd>();
                holder.SetActive(false);
            }
            // The lambda builds PrizeSpinMain's own MiniAd type from the shared sprite and link.
            main.MiniADList = MiniAds((s, l) => new PrizeSpinMain.MiniAd { Icon = s, Link = l });
            main.MiniADIcon = Ui.Image("PrizeSpinMiniAD", root, null, -400, -850, 150, 150);
            main.MiniADIcon.Add<Button>().onClick.AddPersistent(main, "MiniADClick");
            return root.gameObject;
        }

        static GameObject BonusGame()
        {
            Animator anim;
            RectTransform root = Window("BonusGame", out anim);
            BonusGameUI ui = root.Add<BonusGameUI>();
            ui.Anim = anim;
            ui.ApplesCounter = Counter("BonusApples", root, 300, 850);
            ui.BeerCounter = Counter("BonusBeer", root, 450, 850);
            Ui.Button("BonusShot", root, ui, "Shot", null, 0, -300);

            ui.WheelTrans = Ui.Rect("BonusWheel", root, 0, 300, 300, 300);
            // The wheel is put on layer 8, and its collider radius of 150 matches half of its 300
            // px size.
            ui.WheelTrans.gameObject.layer = 8;
            ui.WheelTrans.Add<CircleCollider2D>().radius = 150;
            ui.WheelImage = Ui.Image("BonusWheelImage", ui.WheelTrans, "BonusWheel", 0, 0, 300, 300).rectTransform();
            ui.WheelParts = new List<Rigidbody2D>();
            // The two halves are 150 px wide at x = -75 and 75, so together they cover the 300 px
            // wheel image. They stay out of physics until simulation is turned on, and then fall
            // fast with gravity 15.
            for (int i = 0; i < 2; i++)
            {
                Rigidbody2D part = Ui.Image("WheelPart" + i, ui.WheelImage, "WheelPart" + i, i == 0 ? -75 : 75, 0, 150, 300).Add<Rigidbody2D>();
                part.simulated = false;
                part.gravityScale = 15;
                ui.WheelParts.Add(part);
            }
            foreach (string bonus in new[] { "Apple", "Beer" })
            {
                // Offsets of (±106, -106) place each bonus about 150 px from the centre, which is
                // √(106² + 106²) ≈ 150, right on the wheel's rim at its lower left and lower
                // right.
                RectTransform b = Ui.Image(bonus, ui.WheelTrans, bonus, bonus == "Apple" ? -106 : 106, -106, 40, 40).rectTransform();
                Rigidbody2D r = b.Add<Rigidbody2D>();
                r.simulated = false;
                ui.ExtraBonus.Add(b.gameObject);
                b.gameObject.SetActive(false);
            }
            for (int d = 0; d < 5; d++)
            {
                // Dagger 0 is at (0, -500). The rest step 60 px to the left one row lower, giving
                // (-60, -600), (-120, -600), (-180, -600) and (-240, -600).
                RectTransform t = Ui.Rect("BonusDagger" + d, root, -60 * d, -500 - (d == 0 ? 0 : 100), 40, 120);
                DaggerScript dagger = t.Add<DaggerScript>();
                dagger.ThisTrans = t;
                dagger.Image = t.Add<Image>();
                dagger.Image.sprite = Ui.Sprite("Textures/Pongs/Type0");
                dagger.Rigid = t.Add<Rigidbody2D>();
                // Each dagger starts with physics off and its collider disabled, so nothing
                // collides until the script turns them on.
                dagger.Rigid.simulated = false;
                dagger.Rigid.gravityScale = 0;
                dagger.Rigid.freezeRotation = true;
                CircleCollider2D c = t.Add<CircleCollider2D>();
                c.radius = 10;
                c.enabled = false;
                dagger.Collider = c;
                ui.Daggers.Add(dagger);
            }
            // These holders get ParticleLife, so once a holder is activated it destroys itself
            // after its Duration. They are stored as GameObjects in the order apples, beer, spark,
            // key.
            foreach (string burst in new[] { "BonusApplesBurst", "BonusBeerBurst", "BonusSpark", "BonusKeyBurst" })
            {
                GameObject holder = Ui.Obj(burst, root);
                Ui.Obj(burst + "Particles", holder.transform).Add<ParticleSystem>();
                holder.Add<ParticleLife>();
                holder.SetActive(false);
                ui.Particles.Add(holder);
            }
            // The results panel holds the three totals and the close button, and starts hidden.
            ui.Results = Ui.Rect("BonusResults", root, 0, 0, 800, 800).gameObject;
            ui.ApplesResults = Ui.Text("ResultApples", ui.Results.transform, "", 0, 100);
            ui.BeerResults = Ui.Text("ResultBeer", ui.Results.transform, "", 0, 0);
            ui.KeysResults = Ui.Text("ResultKeys", ui.Results.transform, "", 0, -100);
            // The close button sits inside the results panel, so it can be reached only once the
            // results are shown.
            Ui.Button("CloseBonusGame", ui.Results.transform, ui, "DestroyWindow", null, 0, -300);
            ui.Results.SetActive(false);
            ui.Tutor = Ui.Text("BonusTutorial", root, "TAP TO THROW", 0, -200).gameObject;
            ui.MiniADList = MiniAds((s, l) => new BonusGameUI.MiniAd { Icon = s, Link = l });
            RectTransform miniAd = Ui.Rect("BonusMiniADPanel", root, -400, -850, 150, 150);
            // The mini-ad panel starts at alpha 0 through its own CanvasGroup, and the icon inside
            // it is the click target.
            ui.MiniADCanvas = miniAd.Group(0f);
            ui.MiniADIcon = Ui.Image("BonusMiniAD", miniAd, null, 0, 0, 150, 150);
            ui.MiniADIcon.Add<Button>().onClick.AddPersistent(ui, "MiniADClick");
            return root.gameObject;
        }

        /// <summary>
        /// This is a direct cast, so it holds only for objects created with a RectTransform, as
        /// Ui.Rect and Ui.Image do. On an object with a plain Transform it throws
        /// InvalidCastException.
        /// </summary>
        static RectTransform rectTransform(this Component c) { return (RectTransform)c.transform; }

        static GameObject Settings()
        {
            Animator anim;
            RectTransform root = Window("Settings", out anim);
            SettingsUIMain main = root.Add<SettingsUIMain>();
            main.Anim = anim;
            // Each toggle's Animator goes on the button object itself, so the script can animate
            // the toggle it was clicked through.
            main.SoundToggleAnim = Ui.Button("SettingsSound", root, main, "SoundToggleClick", null, 0, 300).Add<Animator>();
            main.MusicToggleAnim = Ui.Button("SettingsMusic", root, main, "MusicToggleClick", null, 0, 150).Add<Animator>();
            main.NotifiToggleAnim = Ui.Button("SettingsNotifications", root, main, "NotifiToggleClick", null, 0, 0).Add<Animator>();
            // Both VK buttons sit at (-200, -200) and call the same handler.
            main.VKButton = Ui.Button("VK", root, main, "OpenVKLink", null, -200, -200).gameObject;
            main.VKButtonNoRew = Ui.Button("VKNoReward", root, main, "OpenVKLink", null, -200, -200).gameObject;
            main.MiniADList = MiniAds((s, l) => new SettingsUIMain.MiniAd { Icon = s, Link = l });
            main.MiniADIcon = Ui.Image("SettingsMiniAD", root, null, 200, -200, 150, 150);
            main.MiniADIcon.Add<Button>().onClick.AddPersistent(main, "MiniADClick");
            Ui.Button("CloseSettings", root, main, "Hide", null, 0, -850);
            return root.gameObject;
        }

        static GameObject RateApp()
        {
            Animator anim;
            RectTransform root = Window("RateApp", out anim);
            RateApp rate = root.Add<RateApp>();
            rate.Anim = anim;
            // Only the button's handler and Hide are wired, and the script gets no reference to
            // the text.
            Ui.Text("RateText", root, "ENJOYING THE GAME? RATE IT AND GET 150 APPLES", 0, 200);
            Ui.Button("Rate", root, rate, "OpenReview", null, 0, 0);
            Ui.Button("CloseRateApp", root, rate, "Hide", null, 0, -300);
            return root.gameObject;
        }

        static GameObject CustomAds()
        {
            Animator anim;
            RectTransform root = Window("CustomAds", out anim);
            CustomAds ads = root.Add<CustomAds>();
            ads.Anim = anim;
            // Alpha 1 leaves the window fully visible while giving the script a group it can fade.
            ads.CG = root.Group();
            ads.StaticImage = Ui.Image("PromoImage", root, null, 0, 200, 800, 450);
            // The static image and the video surface share the same 800×450 rect. The VideoPlayer
            // is on the RawImage's own object.
            ads.VideoImage = Ui.Rect("PromoVideo", root, 0, 200, 800, 450).Add<RawImage>();
            ads.ADVideoPlayer = ads.VideoImage.Add<VideoPlayer>();
            ads.ADVideoList.Add(new CustomAds.MiniAd { VideoURL = "https://example.com/promo1.mp4", StaticImage = "promo1", Link = "https://example.com/our-other-game" });
            // The click button covers the same rect as the promo, so a tap on either image reaches
            // ClickVideo.
            Ui.Button("PromoClick", root, ads, "ClickVideo", null, 0, 200);
            Ui.Button("CloseCustomAds", root, ads, "Hide", null, 0, -500);
            return root.gameObject;
        }

        static GameObject ApplesShop()
        {
            Animator anim;
            RectTransform root = Window("ApplesShop", out anim);
            ApplesShop shop = root.Add<ApplesShop>();
            shop.Anim = anim;
            // The product id is set on the script, and the price text under the buy button starts
            // empty.
            shop.ContentID = "apples_1000";
            Ui.Text("ApplesShopTitle", root, "1000 APPLES", 0, 300);
            Button buy = Ui.Button("ApplesShopBuy", root, shop, "BuyProduct", null, 0, 100);
            shop.CostText = Ui.Text("ApplesShopPrice", buy.transform, "");
            Button video = Ui.Button("ApplesShopVideo", root, shop, "ShowRewardedVideo", null, 0, -100);
            shop.VideoIcon = Ui.Image("ApplesShopVideoIcon", video.transform, "Video", 0, 0, 60, 60).gameObject;
            // The video and loading icons share one spot on the video button, and loading starts
            // hidden.
            shop.LoadingIcon = Ui.Image("ApplesShopLoading", video.transform, "Loading", 0, 0, 60, 60).gameObject;
            shop.LoadingIcon.SetActive(false);
            Ui.Button("CloseApplesShop", root, shop, "Hide", null, 0, -400);
            return root.gameObject;
        }

        static GameObject MoreBeer()
        {
            Animator anim;
            RectTransform root = Window("MoreBeer", out anim);
            MoreBeer more = root.Add<MoreBeer>();
            more.Anim = anim;
            Ui.Text("MoreBeerText", root, "NEED MORE BEER?", 0, 300);
            // The window has no counters: one button opens the prize spin and the other opens the
            // challenges.
            Ui.Button("MoreBeerPrizeSpin", root, more, "OpenPrizeSpin", null, -200, 0);
            Ui.Button("MoreBeerChallenges", root, more, "OpenChallenges", null, 200, 0);
            Ui.Button("CloseMoreBeer", root, more, "Hide", null, 0, -300);
            return root.gameObject;
        }
    }

    /// <summary>A particle burst that plays once and goes away, as a particle system set to destroy on stop.</summary>
    public class ParticleLife : MonoBehaviour
    {
        /// <summary>
        /// Seconds of active time before the object removes itself.
        /// </summary>
        public float Duration = 1f;
        float age;

        /// <summary>
        /// Age accumulates only while the object is active, so a holder kept inactive never
        /// expires.
        /// </summary>
        void Update()
        {
            age += Time.deltaTime;
            // This destroys the whole holder, children included. At 60 fps and a Duration of 1,
            // that happens after about 60 frames.
            if (age >= Duration) Destroy(gameObject);
        }
    }

    /// <summary>The prize burst's animation: its event at the end of the clip calls SpinParticleOne.Disable.</summary>
    public class BurstEnd : MonoBehaviour
    {
        public float Length = 1.5f;
        float elapsed;

        /// <summary>
        /// Resetting the timer on each enable means a burst shown again runs its full 1.5 s instead
        /// of ending at once.
        /// </summary>
        void OnEnable() { elapsed = 0; }

        void Update()
        {
            elapsed += Time.deltaTime;
            // At the default 1.5 s length, Disable is first called on the first frame where the
            // summed frame times reach 1.5.
            if (elapsed >= Length) GetComponent<Particles.SpinParticleOne>().Disable();
        }
    }
}

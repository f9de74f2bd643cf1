/*
 * Builds the main game scene in code: the camera, counters, the launcher with its pong and sparks
 * prefabs, ground and side walls, three target prefabs, the apple prefab and then the overlay
 * canvas. Prefabs come from Ui.Prefab and local builder methods. Each builder fills in the
 * component fields the game scripts read, such as transforms, rigidbodies, colliders and child
 * sprites. BuildCanvas receives the camera transform for the touch handler and wires the HUD,
 * pause, left-side and game-over buttons to their components by method name. CameraIntro stands in
 * for an animation clip's event by timing the intro itself.
 */
using System.Collections.Generic;
using Apples;
using Challenges.UI;
using ControllSystem;
using Counters;
using GameCamera;
using HelperScripts;
using TargetBehavior;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Build index 1, in world units: the launcher at y -28.45 with the Ground under it, side walls
    /// at x ±31, targets coming down to y 20; the HUD is an overlay canvas in screen pixels.
    /// A short downward drag throws straight up into the first (static) target.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            GameObject cameraObject = Ui.Obj("Main Camera");
            // The camera is set at z -10 so that it sits in front of the sprites at z 0.
            cameraObject.transform.localPosition = new Vector3(0, -33.58f, -10);
            cameraObject.Add<Camera>().orthographicSize = 23f;
            cameraObject.Add<GameCameraScript>();
            cameraObject.Add<CameraIntro>();

            Ui.Obj("Counters").Add<CountersMain>();

            GameObject launcher = Ui.Obj("Launcher", null, 0, -28.45f);
            PongScript pongs = launcher.Add<PongScript>();
            pongs.ThisTrans = launcher.transform;
            // The path line starts with no points, and the host's screen dump only lists lines
            // with more than one distinct point.
            pongs.Line = Ui.Obj("PathLine", launcher.transform).Add<LineRenderer>();
            pongs.Line.positionCount = 0;
            pongs.PongPrefab = Ui.Prefab(Pong);
            pongs.SparksPrefab = Ui.Prefab(Sparks);
            // Ground is a child of the launcher, so its world y is -28.45 - 3.5 = -31.95.
            GameObject ground = Ui.Obj("Ground", launcher.transform, 0, -3.5f);
            ground.Add<BoxCollider2D>().size = new Vector2(200, 4);
            // One loop builds both walls and names each by the sign of its x; each wall is 2 wide
            // and 300 tall, centred at y 20.
            foreach (float x in new[] { -31f, 31f })
                Ui.Obj(x < 0 ? "WallLeft" : "WallRight", null, x, 20).Add<BoxCollider2D>().size = new Vector2(2, 300);

            TargetsMain targets = Ui.Obj("Targets").Add<TargetsMain>();
            // Each prefab's place in this list matches the TargetType it is given (0, 1, 2), and
            // each pairs a score vector with a behaviour pattern.
            targets.TargetPrefab = new List<TargetScript>
            {
                Ui.Prefab(() => Target(0, new Vector2(0, 1), TargetScript.BehaviorPatterns.Static)).GetComponent<TargetScript>(),
                Ui.Prefab(() => Target(1, new Vector2(1, 0), TargetScript.BehaviorPatterns.Normal)).GetComponent<TargetScript>(),
                Ui.Prefab(() => Target(2, new Vector2(10, 0), TargetScript.BehaviorPatterns.StaticRandomPos)).GetComponent<TargetScript>()
            };

            Ui.Obj("Apples").Add<ApplesMain>().ApplePrefab = Ui.Prefab(Apple).GetComponent<AppleScript>();

            BuildCanvas(cameraObject.transform);
        }

        /// <summary>
        /// The pong prefab gets a Rigidbody2D with zero gravity and frozen rotation, so gravity
        /// never bends its flight and collisions do not spin it. It also gets a circle collider of
        /// radius 1.
        /// </summary>
        static GameObject Pong()
        {
            GameObject root = new GameObject("Pong");
            SinglePong pong = root.Add<SinglePong>();
            pong.ThisTrans = root.transform;
            pong.Rigid = root.Add<Rigidbody2D>();
            pong.Rigid.gravityScale = 0;
            pong.Rigid.angularDrag = 0;
            pong.Rigid.freezeRotation = true;
            pong.Collider = root.Add<CircleCollider2D>();
            pong.Collider.radius = 1f;
            GameObject sprite = Ui.Obj("Sprite", root.transform);
            pong.SpriteTrans = sprite.transform;
            pong.Sprite = sprite.Add<SpriteRenderer>();
            pong.Sprite.sprite = Ui.Sprite("Textures/Pongs/Type0");
            pong.TrailParticle = new List<ParticleSystem>();
            // Two trail particle systems sit under the sprite with emission off, and TrailParticle
            // holds them in the order Trail0, Trail1.
            for (int i = 0; i < 2; i++)
            {
                ParticleSystem trail = Ui.Obj("Trail" + i, sprite.transform).Add<ParticleSystem>();
                trail.emissionEnabled = false;
                pong.TrailParticle.Add(trail);
            }
            return root;
        }

        static GameObject Sparks()
        {
            GameObject root = new GameObject("Sparks");
            root.Add<ParticleSystem>();
            root.Add<SparksScript>().LifeTime = 0.5f;
            return root;
        }

        /// <summary>
        /// Builds one target prefab: type, score vector and pattern are copied straight into
        /// TargetScript, the root starts at y 60, and the body holds two halves, a hitbox and a
        /// wall marker.
        /// </summary>
        static GameObject Target(int type, Vector2 scores, TargetScript.BehaviorPatterns pattern)
        {
            GameObject root = new GameObject("Target" + type);
            root.transform.localPosition = new Vector3(0, 60, 0);
            TargetScript target = root.Add<TargetScript>();
            target.TargetType = type;
            target.MinMaxScore = scores;
            target.CurrentPattern = pattern;
            target.ThisTrans = root.transform;
            target.Anim = root.Add<Animator>();
            GameObject body = Ui.Obj("Body", root.transform);
            target.Shaker = body.Add<ObjectShake>();
            target.CenterTransform = Ui.Obj("Center", root.transform).transform;
            // The halves sit at x -3 and +3 with non-simulated rigidbodies of gravity 10 and are
            // added to Rigids left first; SpriteLeft and SpriteRight get the matching renderers.
            foreach (string side in new[] { "Left", "Right" })
            {
                GameObject piece = Ui.Obj(side, body.transform, side == "Left" ? -3f : 3f, 0);
                SpriteRenderer sr = piece.Add<SpriteRenderer>();
                sr.sprite = Ui.Sprite("Textures/Targets/Target0/Target0_" + (side == "Left" ? 0 : 1));
                Rigidbody2D rigid = piece.Add<Rigidbody2D>();
                rigid.simulated = false;
                rigid.gravityScale = 10;
                target.Rigids.Add(rigid);
                if (side == "Left") target.SpriteLeft = sr; else target.SpriteRight = sr;
            }
            GameObject hitbox = Ui.Obj("Hitbox", body.transform);
            hitbox.layer = 8;
            // The hitbox collider is 12 wide and 3 tall and is the only entry added to Colliders.
            hitbox.Add<BoxCollider2D>().size = new Vector2(12, 3);
            target.Colliders.Add(hitbox.GetComponent<BoxCollider2D>());
            target.Walls.Add(Ui.Obj("Wall", body.transform, 0, 2).transform);

            GameObject explosion = Ui.Obj("Explosion", root.transform);
            ExplosionLines lines = explosion.Add<ExplosionLines>();
            lines.Speed = 20;
            // The explosion has a single line whose current ends both start at the origin and
            // whose target ends are at x -8 and +8.
            var line = new ExplosionLines.LineClass { Line = explosion.Add<LineRenderer>(), Width = 2 };
            line.TargetPositions = new List<Vector3> { new Vector3(-8, 0), new Vector3(8, 0) };
            line.CurrentPositions = new List<Vector3> { Vector3.zero, Vector3.zero };
            lines.LineList.Add(line);
            explosion.SetActive(false);
            target.Particles = explosion;
            return root;
        }

        /// <summary>
        /// The apple prefab puts a trigger circle of radius 1.5 on the root, so it reports overlaps
        /// without blocking. Like the target, it has two halves with non-simulated rigidbodies of
        /// gravity 10.
        /// </summary>
        static GameObject Apple()
        {
            GameObject root = new GameObject("Apple");
            root.layer = 10;
            AppleScript apple = root.Add<AppleScript>();
            apple.ThisTrans = root.transform;
            CircleCollider2D collider = root.Add<CircleCollider2D>();
            collider.radius = 1.5f;
            collider.isTrigger = true;
            apple.Collider = collider;
            for (int i = 0; i < 2; i++)
            {
                GameObject half = Ui.Obj("AppleHalf" + i, root.transform);
                half.Add<SpriteRenderer>().sprite = Ui.Sprite("AppleHalf" + i);
                Rigidbody2D rigid = half.Add<Rigidbody2D>();
                rigid.simulated = false;
                rigid.gravityScale = 10;
                apple.Rigids.Add(rigid);
            }
            return root;
        }

        /// <summary>
        /// Builds the screen-space UI under one root sized 1080 by 1920 and centred at 540, 960.
        /// The pause panel and the game-over screen start hidden. Pause, resume and game-over
        /// buttons are wired by method name to the components built here.
        /// </summary>
        static void BuildCanvas(Transform cameraTransform)
        {
            RectTransform ui = Ui.Rect("UI", null, 540, 960, 1080, 1920);
            GameSceneUIMain main = ui.Add<GameSceneUIMain>();
            main.Rect = ui;
            main.UICanvases = ui.Group();
            main.MessagesObject = Ui.Rect("Messages", ui, 0, 0, 1080, 1920);
            // Each message starts with its canvas group created at alpha 0, which the host's
            // screen dump treats as invisible.
            main.MessagePrefab = Ui.Prefab(() =>
            {
                RectTransform r = Ui.Rect("Message", null, 0, 0, 400, 80);
                MessageScript m = r.Add<MessageScript>();
                m.ThisTrans = r;
                m.CG = r.Group(0f);
                m.TextElement = r.Add<Text>();
                return r.gameObject;
            });
            main.MessageColors.Add(new GameSceneUIMain.MessageColor { name = "blue", color = new Color(0.2f, 0.5f, 1f) });
            main.MessageColors.Add(new GameSceneUIMain.MessageColor { name = "orange", color = new Color(1f, 0.6f, 0f) });

            RectTransform touch = Ui.Rect("Touch", ui, 0, 0, 1080, 1920);
            // This area covers the whole UI. The host's drag command picks the last
            // handler-bearing object in the scene list under the start point, so the area is
            // reached only where nothing later covers that point.
            ToucherScript toucher = touch.Add<ToucherScript>();
            toucher.Cam = cameraTransform;
            toucher.Line = Ui.Obj("AimLine", touch).Add<LineRenderer>();
            toucher.StartTutor = Ui.Text("Tutorial", touch, "DRAG DOWN AND RELEASE TO THROW", 0, -300).gameObject;

            RectTransform hud = Ui.Rect("HUD", ui, 0, 0, 1080, 1920);
            TopUIMain top = hud.Add<TopUIMain>();
            top.CurrentScoreText = Ui.Text("Score", hud, "0", 0, 850);
            top.BestScoreText = Ui.Text("Best", hud, "0", 0, 780);
            top.ApplesTrans = Ui.Image("ApplesIcon", hud, "Apple", 350, 850, 60, 60).transform;
            // Each count text is a child of its icon, placed 80 units to the icon's right.
            top.ApplesCount = Ui.Text("ApplesCount", top.ApplesTrans, "0", 80, 0);
            top.BeerTrans = Ui.Image("BeerIcon", hud, "Beer", 350, 780, 60, 60).transform;
            top.BeerCount = Ui.Text("BeerCount", top.BeerTrans, "0", 80, 0);
            top.HealthSprites = new List<GameObject>();
            // Three life icons are placed 70 apart from x -450, at -450, -380 and -310.
            for (int i = 0; i < 3; i++) top.HealthSprites.Add(Ui.Image("Life" + i, hud, "Life", -450 + 70 * i, 850, 60, 60).gameObject);

            GameObject pausePanel = Ui.Rect("PausePanel", ui, 0, 0, 1080, 1920).gameObject;
            top.PauseDagger = Ui.Image("PauseDagger", pausePanel.transform, "Textures/Pongs/Type0", 0, 300, 200, 400);
            // Pause calls PauseGame and, through a second persistent listener, activates the
            // panel; Resume mirrors this with ResumeGame and deactivates it.
            Button pause = Ui.Button("Pause", hud, top, "PauseGame", null, 450, 850);
            pause.onClick.AddPersistent(pausePanel, "SetActive", true);
            Button resume = Ui.Button("Resume", pausePanel.transform, top, "ResumeGame", null, 0, 0);
            resume.onClick.AddPersistent(pausePanel, "SetActive", false);
            // Each toggle button gets an Animator that GameSceneUIMain keeps. The screen dump
            // prints (on) or (off) once that animator has an On flag.
            main.SoundToggleAnim = Ui.Button("Sound", pausePanel.transform, main, "SoundToggleClick", null, -150, -200).Add<Animator>();
            main.MusicToggleAnim = Ui.Button("Music", pausePanel.transform, main, "MusicToggleClick", null, 150, -200).Add<Animator>();

            RectTransform left = Ui.Rect("LeftSide", ui, -450, 0, 150, 600);
            LeftSideUIMain leftSide = left.Add<LeftSideUIMain>();
            RectTransform speed = Ui.Rect("SpeedButton", left, 0, 100, 120, 120);
            speed.Add<SpeedButton>();
            Ui.Image("SpeedIcon", speed, "Speed", 0, 0, 120, 120);
            leftSide.SpeedButton = speed.gameObject;
            leftSide.ReturnButton = Ui.Button("ReturnAll", left, leftSide, "ReturnAll", null, 0, -100).gameObject;

            RectTransform banner = Ui.Rect("ChallengeBanner", ui, 0, 650, 800, 120);
            IngameUI ingame = banner.Add<IngameUI>();
            ingame.Anim = banner.Add<Animator>();
            ingame.ChallengeLabel = Ui.Text("ChallengeLabel", banner, "", 0, 20);
            ingame.ChallengeProgress = Ui.Text("ChallengeProgress", banner, "", 0, -30);
            ingame.StarsParticle = Ui.Obj("Stars", banner);
            ingame.BeerParticle = Ui.Obj("BeerBurst", banner);
            ingame.StarsParticle.SetActive(false);
            ingame.BeerParticle.SetActive(false);

            // The panel is hidden only after all its children are built. It is then moved to the
            // end of the UI's children, so it renders above the other UI parts when shown.
            pausePanel.SetActive(false);
            pausePanel.transform.SetAsLastSibling();

            RectTransform over = Ui.Rect("GameOver", null, 540, 960, 1080, 1920);
            GameOverUI gameOver = over.Add<GameOverUI>();
            ReturnToStartScript back = over.Add<ReturnToStartScript>();
            // Game over starts at alpha 0, not interactable and not blocking raycasts. The host's
            // Interactable check therefore rejects every button under it until those flags change.
            gameOver.CG = over.Group(0f);
            gameOver.CG.interactable = false;
            gameOver.CG.blocksRaycasts = false;
            Ui.Text("GameOverTitle", over, "GAME OVER", 0, 400);
            gameOver.ButtonsBlock = Ui.Rect("Buttons", over, 0, 0, 1080, 800).gameObject;
            Button cont = Ui.Button("Continue", gameOver.ButtonsBlock.transform, gameOver, "ShowVideoForContinue", null, 0, 200);
            // The continue button has its own group at half alpha and is not interactable, and its
            // loading image starts hidden.
            gameOver.ADSButton = cont.Group(0.5f);
            gameOver.ADSButton.interactable = false;
            gameOver.Loading = Ui.Image("ContinueLoading", cont.transform, "Loading").gameObject;
            gameOver.Loading.SetActive(false);
            Ui.Button("Retry", gameOver.ButtonsBlock.transform, back, "Retry", null, 0, 0);
            Ui.Button("Home", gameOver.ButtonsBlock.transform, back, "Return", null, 0, -200);
            // The pause panel's home button reuses the game-over screen's ReturnToStartScript.
            Ui.Button("PauseHome", pausePanel.transform, back, "Return", null, 0, -400);
        }
    }

    /// <summary>
    /// The game camera's intro animation: its event at the end of the intro framing shakes the
    /// camera, as the clip's animation event would call GameCameraScript.ShakeCamera.
    /// </summary>
    public class CameraIntro : MonoBehaviour
    {
        /// <summary>
        /// This is the time in seconds from the first frame until the shake; at the host's 1/60 s
        /// frame it is about 90 frames.
        /// </summary>
        public float Length = 1.5f;
        float elapsed;

        void Update()
        {
            // Once elapsed reaches Length it stops growing, so the shake fires only on the frame
            // that crosses it.
            if (elapsed >= Length) return;
            elapsed += Time.deltaTime;
            if (elapsed >= Length) GetComponent<GameCameraScript>().ShakeCamera();
        }
    }
}

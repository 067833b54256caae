// The scenes, built in code in their plainest form: the objects src/ finds by name and tag, with the
// components and inspector wiring their scripts need. Screen 1024x768; screen points (x,y) from the bottom left.
//
// StartScreen: camera at (0,0,-5) looking +z; the camera group's animations do not move it, so the play
// button and the photos share one view. PlayButton (512,118), BackButton (951,51), home button (72,699).
// Free photo frames PhotoAnton (193,490), PhotoHavanna (512,490), PhotoMac (831,490); premium frames
// PhotoAnton/PhotoHavanna/PhotoMac at y 570 and PhotoAnton2/PhotoHavanna2/PhotoMac2 at y 317.
//
// Salon: the camera sits in CameraHolder at (page x, 1.6, 2.3) looking -z (world +x is screen left); the
// customer is parented to the holder (SetupScene) with the colliders and HUD that move with the camera:
// head (512,500), FaceCollider (512,494), HatsCollider (512,615), NeckCollider (512,355), UseToolCollider
// (layer 10) behind the customer over screen y 194..716, SelectCharacterButton (80,688). ToolsTable pages
// (ToolGroup; the page's x is the camera's x there), screen left to right: WashPage +3.6 (Shampoo, Towel,
// Blowdryer; the Shower hangs at (80,351)), CutPage 0, the start (Comb, Scissors, Shaver, Grow), PhotoPage
// -3.6 (Wallpaper, Camera), StylePage -7.2 (Curler, Straightener, Crimper), AccessoryPage -10.8 (AccessoryBox
// with Clip, Glasses, Hat), and premium only PaintPage -14.4 (PaintRed .. PaintPurple) and ExtraPage -18
// (Razor). Tools lie at y 118 (four at x 113, 379, 645, 911; three at 246, 512, 778); a swipe on the table
// below them (y 30) turns the page.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class Scenes
    {
        public static void RegisterAll()
        {
            Engine.RegisterScene("StartScreen", StartScreen);
            Engine.RegisterScene("LoaderScene", LoaderScene);
            Engine.RegisterScene("Salon", () => Salon(false));
            Engine.RegisterScene("TestLoad", () => TestLoad(true));
            Engine.RegisterScene("TestLoadStart", () => TestLoad(false));
            Engine.RegisterScene("CharacterSelection", CharacterSelectionScene);
            Engine.RegisterScene("CharacterInstanceTest", () => Salon(true));
        }

        static readonly Color Wood = new Color(0.6f, 0.4f, 0.2f), Gray = Color.gray, White = Color.white;

        // A visible box: a quad of w x h (its scale) with a collider of the same size.
        static GameObject Solid(this GameObject g, float w, float h, Color c)
        {
            g.transform.localScale = new Vector3(w, h, 1);
            return g.Look(c).Box(1, 1);
        }

        static Camera MainCamera(GameObject parent = null) =>
            Obj("Main Camera", parent).Tag("MainCamera").With<Camera>(c => c.gameObject.AddComponent<AudioListener>());

        static void ButtonClips(GameObject g) => g.Clips(false, ("button_highlighted", 0.2f), ("button_normal", 0.2f), ("button_select", 0.3f));

        public static void StartScreen()
        {
            var group = Obj("CameraGroup");
            group.Clips(false, ("StartScreenCameraToCharacters", 1f), ("StartScreenCameraToPlayButton", 1f));
            var cam = MainCamera(group).gameObject.At(0, 0, -5);
            cam.With<iPhoneResumeHandler>();
            cam.With<MultitouchDisabler>();

            Obj("HS2_logo").At(0, 2.3f, 0).Look(White).Clips(false, ("logo_enter", 1.5f));
            Obj("CoverPlane").At(0, 0, -1).Look(White).transform.localScale = new Vector3(8, 6, 1);
            var play = Obj("PlayButton").At(0, -2f, 0).Solid(2f, 0.8f, Color.green);
            ButtonClips(play);
            play.With<PlayButton>();
            var back = Obj("BackButton").At(3.3f, -2.5f, 0).Solid(0.6f, 0.6f, Gray);
            ButtonClips(back);

            // the photos are rendered far away, one by one, by a camera of their own
            var node = Obj("RenderNode").At(100, 0, 0);
            var renderCamera = Obj("RenderCamera", node).Local(0, 2f, 1.6f).Turn(0, 180, 0).With<Camera>(c => c.enabled = false);
            renderCamera.gameObject.With<PhotoLog>();
            var frames = new List<GameObject>();
            void Frame(string name, string model, string haircut, FreemiumState state, float x, float y, float size)
            {
                var f = Obj(name).At(x, y, 0).Box(size, size);
                var photo = Obj("Photo", f).Look(White);
                photo.transform.localScale = new Vector3(size * 0.9f, size * 0.9f, 1);
                f.With<CharacterPhoto>(p =>
                {
                    p.model = model; p.haircut = p.haircutLow = haircut; p.freemiumState = state; p.photo = photo;
                    p.selectSoundName = Prefabs.SelectSound(model);
                });
                frames.Add(f);
            }
            for (int i = 0; i < Prefabs.ModelNames.Length; i++)
            {
                string m = Prefabs.ModelNames[i], cut = m.ToLowerInvariant();
                Frame("Photo" + m, m, cut + "1", FreemiumState.Free, -2.4f + 2.4f * i, 0.8f, 1.8f);
                Frame("Photo" + m, m, cut + "1", FreemiumState.Premium, -2.4f + 2.4f * i, 1.4f, 1.5f);
                Frame("Photo" + m + "2", m, cut + "2", FreemiumState.Premium, -2.4f + 2.4f * i, -0.5f, 1.5f);
            }
            var render = Obj("RenderCharacters");
            render.With<FadeInStartScene>();
            render.With<PhotoRenderer>(p => { p.photoFrames = frames.ToArray(); p.renderCamera = renderCamera; p.renderNode = node; });

            var shop = BuildShop(null, "ShopHeadAnton", "ShopHeadHavanna", "ShopHeadMac");
            var high = Obj("HomeButtonHigh").Gui(0.07f, 0.91f, 80, 80);
            var low = Obj("HomeButtonLow").Gui(0.07f, 0.91f, 50, 50);
            var controller = Obj("StartScreenController").With<StartScreenController>(c =>
            {
                c.playButton = play; c.homeButtonLow = low; c.homeButtonHigh = high; c.camerGroup = group; c.renderCharacters = render; c.shop = shop;
            });
            back.With<BackButton>(b => b.startScreenController = controller);

            var title = Obj("LocalizedTitle").Gui(0.5f, 0.96f, 200, 40);
            title.gameObject.With<LocalizedGUITexture>(l =>
            {
                l.languages = new[] { "English", "German" };
                l.textures = new[] { new Texture2D(200, 40) { name = "title_en" }, new Texture2D(200, 40) { name = "title_de" } };
                l.defaultTexture = l.textures[0];
            });
            var fps = Obj("FPS");
            fps.With<FPSScript>(f => f.fpsLabel = fps.AddComponent<GUIText>());
        }

        // The shop: its event system (UI clicks go through it), the button that opens it (with heads that peek
        // out, or a cardboard box), the panel, the message panel and the parental gate.
        static Shop BuildShop(string box, params string[] heads)
        {
            var root = Obj("Shop");
            var events = Obj("EventSystem", root);
            events.With<EventSystem>();
            events.With<PhyscalDragThreshold>();
            Text T(string name, GameObject parent) => Obj(name, parent).With<Text>();
            Button B(string name, GameObject parent, UnityAction onClick)
            {
                var b = Obj(name, parent).With<Button>();
                b.gameObject.With<Image>();
                b.gameObject.With<ButtonScaleFx>();
                b.gameObject.With<ButtonSoundFx>(s => { s.TouchDownClipPath = "Sounds/ui_button_down"; s.TouchUpClipPath = "Sounds/ui_button_pressed"; });
                if (onClick != null) b.onClick.AddListener(onClick);
                return b;
            }

            var button = B("ShopButton", root, null).gameObject;
            var peekParent = box == null ? button : Obj(box, button).With<Image>().gameObject;
            foreach (var h in heads) Obj(h, peekParent).With<Image>().gameObject.With<HeadPeek>();

            var panelObject = Obj("ShopPanel", root);
            panelObject.With<Image>();
            var panel = panelObject.With<ShopPanel>();
            panel.BoxText = T("BoxText", panelObject);
            panel.CharactersHeaderText = T("CharactersHeaderText", panelObject);
            panel.ToolsHeaderText = T("ToolsHeaderText", panelObject);
            panel.ColorsHeaderText = T("ColorsHeaderText", panelObject);
            panel.AccessoriesHeaderText = T("AccessoriesHeaderText", panelObject);
            var buy = B("BuyButton", panelObject, panel.BuyButtonTap).gameObject;
            panel.BuyButtonTopText = T("BuyButtonTopText", buy);
            panel.BuyButtonBottomText = T("BuyButtonBottomText", buy);
            panel.RestoreButtonText = T("RestoreButtonText", B("RestoreButton", panelObject, panel.BuyButtonTap).gameObject);
            B("CloseButton", panelObject, panel.CloseButtonTap);

            var messageObject = Obj("MessagePanel", root);
            var message = messageObject.With<MessagePanel>();
            message.Title = T("MessageTitle", messageObject);
            message.Body = T("MessageBody", messageObject);
            message.LaunchTelvelixSalonButton = B("LaunchTelvelixSalonButton", messageObject, null);

            var gateObject = Obj("ParentalLock", root);
            var gate = gateObject.With<ParentalLockUnity>();
            T("ParentalLockText", gateObject);
            for (int d = 0; d < 10; d++) { int digit = d; B("Digit" + d, gateObject, () => gate.EnterDigit(digit)); }
            B("ParentalLockClose", gateObject, gate.Close);

            var shop = root.With<Shop>(s => { s.ShopPanel = panelObject; s.ShopButton = button; s.MessagePanel = message; s.ParentalLock = gate; });
            root.With<ShopAnimations>();
            panel.OnBuy = new UnityEvent();
            panel.OnBuy.AddListener(shop.Buy);
            panel.OnClose = new UnityEvent();
            panel.OnClose.AddListener(() => shop.Hide());
            return shop;
        }

        static void LoaderScene()
        {
            MainCamera().gameObject.At(0, 0, -5);
            Obj("SceneLoader").With<SceneLoader>();
        }

        static void TestLoad(bool startMenu)
        {
            MainCamera().gameObject.At(0, 0, -5);
            Obj("TestLoad").With<TestLoad>(t => t.startMenu = startMenu);
            Obj("ColliderButton").At(0, -2f, 0).Solid(1, 0.5f, Gray).With<ColliderButton>(b => b.sceneToLoad = "StartScreen");
        }

        // Four photos side by side that a swipe pages through; a tap turns the photo and loads CharacterInstanceTest.
        static void CharacterSelectionScene()
        {
            MainCamera().gameObject.At(0, 0, 5).Turn(0, 180, 0);
            var selection = Obj("CharacterSelection");
            string[] models = { "Anton", "Havanna", "Mac", "Anton" }, cuts = { "anton1", "havanna1", "mac1", "anton2" };
            for (int i = 0; i < 4; i++)
            {
                int n = i;
                Obj("Selection" + (n + 1), selection).Look(White).Box(1, 1).With<CharacterPhoto>(p => { p.model = models[n]; p.haircut = p.haircutLow = cuts[n]; });
            }
            selection.With<CharacterSelection>();
            selection.With<NewCharacterSelection>();
            // the older way to render a customer into a texture, and the author's strand prototype
            var renderCamera = Obj("RenderTextureCamera").At(100, 2, 1.6f).Turn(0, 180, 0).With<Camera>(c => c.enabled = false);
            renderCamera.gameObject.With<RenderTextureCamera>();
            Obj("RenderCharacter").At(100, 0, 0).With<RenderCharacter>(r => { r.characterName = "Anton"; r.haircutName = r.lowHaircutName = "anton1"; r.renderCamera = renderCamera; });
            var jiggle = Obj("Jiggle").At(0, -2.5f, 0);
            jiggle.With<LineRenderer>(l => l.sharedMaterial = Mat(White));
            jiggle.With<Jiggle>();
        }

        public static void Salon(bool ignoreHaircut)
        {
            var holder = Obj("CameraHolder").At(0, 1.6f, 2.3f);
            var cam = MainCamera(holder).gameObject.Turn(0, 180, 0);
            cam.With<AntiAliasingPostEffect>(a => a.ssaa = Mat(White, "SSAA"));
            cam.With<MultitouchDisabler>();

            // what belongs to the customer and the screen moves with the camera
            Obj("UseToolCollider", holder).At(0, 1.9f, -0.5f).Tag("Untagged", 10).Box(6, 2.2f);
            Obj("HeadCollider", holder).At(0, 2f, 0).Box(0.7f, 0.7f);
            Obj("FaceCollider", holder).At(0, 1.98f, 0).Box(0.45f, 0.4f);
            Obj("HatsCollider", holder).At(0, 2.4f, 0).Box(0.7f, 0.3f);
            Obj("NeckCollider", holder).At(0, 1.5f, 0).Box(0.3f, 0.3f);
            var markers = new GameObject[7];
            for (int i = 0; i < markers.Length; i++)
            {
                markers[i] = Obj("PageMarker" + (i + 1), holder).At(0.24f - 0.08f * i, 1.05f, 1.2f).Look(Gray);
                markers[i].transform.localScale = new Vector3(0.03f, 0.03f, 1);
            }
            var pageMarker = Obj("PaginationMarker", holder).At(0, 1.05f, 1.19f).Look(White);
            pageMarker.transform.localScale = new Vector3(0.04f, 0.04f, 1);
            var selectHolder = Obj("SelectCharacterButtonHolder", holder).At(0, 1.6f, 1f);
            selectHolder.With<ShowHideRenderer>();
            selectHolder.With<AutoPlacement>(a => a.padding = new Vector2(25, 25));
            var select = Obj("SelectCharacterButton", selectHolder).Tag("GUI").Solid(0.15f, 0.15f, White);
            ButtonClips(select);
            select.With<LoadSceneButton>(b => b.sceneToLoad = "StartScreen");
            var selectGui = Obj("SelectCharacterButtonGUI").Gui(80 / 1024f, 688 / 768f, 80, 80);
            selectGui.gameObject.With<HomeButton>(h => h.homeButton = selectGui);

            Obj("SetupScene").With<SetupScene>(s => { s.cameraHolder = holder; s.IgnoreHaircut = ignoreHaircut; });
            Obj("Debug").With<SaveButtonShown>();
            Obj("BubbleParticlesHolder");

            var sounds = Obj("Sounds");
            AudioSource S(string name) => sounds.With<AudioSource>(a => { a.clip = Clip("Sounds/" + name); a.loop = true; a.playOnAwake = false; });
            sounds.With<ToolSounds>(t =>
            {
                t.razor = S("razor_action"); t.blowDry = S("hairdry_action"); t.shower = S("shower_action"); t.grow = S("grow_action");
                t.spray = S("spray_action"); t.curl = S("curl_action"); t.straighten = S("straightener_action"); t.frizz = S("frizz_action");
                t.shampoo = S("shampoo_loop"); t.showerHitsHead = S("shower_hits_head");
            });

            // the tools table and its pages
            var table = Obj("ToolsTable");
            var planes = new List<GameObject>();
            GameObject Page(string name, float x, int free, int premium, bool premiumOnly = false)
            {
                var p = Obj(name, table).At(x, 0, 0);
                p.With<ToolGroup>(g => { g.cameraPosition.freeState = free; g.cameraPosition.premiumState = premium; g.premiumOnly = premiumOnly; });
                planes.Add(Obj(name + "Table", p).At(x, 0.65f, 0).Tag("ToolsTable").Solid(3.6f, 0.7f, Wood));
                return p;
            }
            Tool T(string name, GameObject page, float dx, ActiveTool id, Color c, float w = 0.5f) =>
                Obj(name, page).At(page.transform.position.x + dx, 0.8f, 0.3f).Solid(w, 0.4f, c).With<Tool>(t => { t.toolId = id; t.paintColor = c; });

            var wash = Page("WashPage", 3.6f, 4, 6);
            T("Shampoo", wash, 0.8f, ActiveTool.kShampoo, White);
            T("Towel", wash, 0, ActiveTool.kTowel, White);
            T("Blowdryer", wash, -0.8f, ActiveTool.kBlowDry, Gray);
            var cut = Page("CutPage", 0, 3, 5);
            T("Comb", cut, 1.2f, ActiveTool.kComb, Gray);
            T("Scissors", cut, 0.4f, ActiveTool.kCut, Gray);
            T("Shaver", cut, -0.4f, ActiveTool.kShave, Gray);
            T("Grow", cut, -1.2f, ActiveTool.kGrow, Color.green);
            var photoPage = Page("PhotoPage", -3.6f, 2, 4);
            var camera = T("Camera", photoPage, 0, ActiveTool.kCamera, Gray);
            camera.hideToolMarker = true;
            camera.gameObject.With<CameraButton>();
            var animatedWallpaper = Obj("AnimatedWallpaper").At(-3.6f, 3.2f, -0.85f).Look(White);
            animatedWallpaper.Clips(false, ("wallpaper_up", 1f), ("wallpaper_down", 1f));
            var wallpaper = Obj("Wallpaper", photoPage).At(-3.6f + 1f, 0.8f, 0.3f).Tag("GUI").Solid(0.4f, 0.4f, Color.blue);
            wallpaper.With<WallpaperManager>(w => w.animatedWallpaper = animatedWallpaper);
            wallpaper.With<WallpaperButton>(w => w.animatedWallpaper = animatedWallpaper);
            Obj("Webcam", photoPage).At(-3.6f - 1f, 0.8f, 0.3f).Tag("GUI").Solid(0.4f, 0.4f, Gray).With<WebcamButton>(w => w.wallpaperManagerHolder = wallpaper);
            Obj("PhotoBoothWallpaper").At(-3.6f, 1.9f, -0.9f).Look(White).transform.localScale = new Vector3(3.6f, 2.6f, 1);
            var photo = Obj("photobooth_photo").At(-4.8f, 1.3f, 0.6f).Look(White);
            photo.transform.localScale = new Vector3(0.5f, 0.4f, 1);
            photo.Clips(false, ("photo_slide", 1.5f), ("photo_idle", 1f));
            Obj("CameraPhoto").At(-3.6f, 1.6f, 2.3f).Turn(0, 180, 0).With<Camera>(c => { c.enabled = false; c.targetTexture = new RenderTexture(512, 512, 16); });
            var style = Page("StylePage", -7.2f, 1, 3);
            T("Curler", style, 0.8f, ActiveTool.kCurl, Color.red);
            T("Straightener", style, 0, ActiveTool.kStraighten, Gray);
            T("Crimper", style, -0.8f, ActiveTool.kFrizz, Color.yellow);
            var accessoryPage = Page("AccessoryPage", -10.8f, 0, 2);
            var box = Obj("AccessoryBox", accessoryPage).At(-10.8f, 0.75f, 0.15f).Tag("ToolsTable").Look(Wood).Box(2.8f, 0.5f);
            box.With<Accessories>();
            box.With<AccessoryGroup>();
            foreach (var (name, dx, w, hat, glasses) in new[] { ("Clip", 0.8f, 0.3f, false, false), ("Glasses", 0f, 0.4f, false, true), ("Hat", -0.8f, 0.5f, true, false) })
                Obj(name, box).At(-10.8f + dx, 0.8f, 0.35f).Tag("Accessory").Solid(w, 0.2f, new Color(1f, 0f, 1f))
                    .With<AccessoryHolder>(a => { a.accessoryName = name.ToLowerInvariant(); a.isHat = hat; a.isGlasses = glasses; });
            var paint = Page("PaintPage", -14.4f, -2, 1, true);
            var buckets = Obj("PaintBuckets", paint);
            var paints = new (string, Color)[] { ("Red", new Color(0.9f, 0.1f, 0.1f)), ("Orange", new Color(1f, 0.5f, 0f)), ("Yellow", new Color(1f, 0.9f, 0.1f)),
                ("Green", new Color(0.1f, 0.7f, 0.2f)), ("Blue", new Color(0.1f, 0.3f, 0.9f)), ("Purple", new Color(0.6f, 0.2f, 0.8f)) };
            for (int i = 0; i < paints.Length; i++) T("Paint" + paints[i].Item1, buckets, 1.25f - 0.5f * i, ActiveTool.kColor, paints[i].Item2, 0.4f);
            var extra = Page("ExtraPage", -18f, -1, 0, true);
            T("Razor", extra, 0, ActiveTool.kRazor, Gray);
            var toolMarker = Obj("SelectedToolMarker").At(0, 0.55f, 0.3f).Look(Color.yellow);
            toolMarker.transform.localScale = new Vector3(0.4f, 0.05f, 1);
            table.With<ToolsTable>(t =>
            {
                t.tablePlanes = planes.ToArray(); t.paginationMarkers = markers; t.paginationMarker = pageMarker; t.selectedToolMarker = toolMarker;
                t.paintBucketsHolder = buckets; t.cameraHolder = holder; t.cameraPage = 2;
            });

            // the shower hangs beside the wash page; its handle follows the finger
            var shower = Obj("Shower").At(4.9f, 1.5f, 0.3f).Tag("InteractiveTools").Look(Gray).Box(0.3f, 0.5f);
            var handle = Obj("ShowerHandle", shower).Local(0, 0.1f, 0);
            handle.Clips(false, ("shower_active", 0.3f), ("shower_inactive", 0.3f));
            Obj("ShowerWater", handle).With<ParticleSystem>(p => p.playOnAwake = false);
            Obj("ShowerParticleCollider_Left", handle).Local(0.1f, -0.3f, 0);
            Obj("ShowerParticleCollider_Right", handle).Local(-0.1f, -0.3f, 0);
            handle.With<ShowerHandle>();
            shower.With<Tool>(t => t.toolId = ActiveTool.kShower);
            shower.With<InteractiveTool>(i => { i.mainModel = handle; i.activeAnimationName = "shower_active"; i.inactiveAnimationName = "shower_inactive"; });

            // the clock on the wall, and the street outside the window that it tints
            var clock = Obj("Clock").At(1.3f, 2.75f, -1f).Look(White);
            var outside = new[] { "OutdoorWalls", "OutsideObjects", "OutsideSign" };
            var parts = new GameObject[outside.Length];
            for (int i = 0; i < outside.Length; i++) parts[i] = Obj(outside[i]).At(-1.3f + 0.3f * i, 2.6f, -1.2f).Look(White);
            clock.With<Clock>(c =>
            {
                c.hoursArm = Obj("HoursArm", clock); c.minutesArm = Obj("MinutesArm", clock);
                c.outdoorWalls = parts[0]; c.outsideObjects = parts[1]; c.outsideSign = parts[2];
                c.colors = new[] { new Color(0.2f, 0.2f, 0.4f), new Color(0.4f, 0.4f, 0.6f), new Color(0.9f, 0.8f, 0.7f), White,
                    White, new Color(1f, 0.9f, 0.8f), new Color(0.9f, 0.6f, 0.4f), new Color(0.3f, 0.3f, 0.5f) };
            });

            BuildShop("CardboardBox", "BoxHead");
        }
    }

    // The developer's inspector tick: the SaveHair that SetupScene adds to Debug shows its Save button.
    public class SaveButtonShown : MonoBehaviour
    {
        void Update() { if (GetComponent<SaveHair>() is SaveHair s) s.showSaveButton = true; }
    }
}

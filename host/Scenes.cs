using System;
using System.Collections.Generic;
using System.Linq;
using Controller;
using Entities;
using Graphics;
using Localization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;

namespace Host
{
    /// <summary>
    /// The two scenes of the game, built as the editor would have laid them out. Each builder makes
    /// only what the engine's fill cannot: objects that must carry components or children, panels
    /// that start hidden, prefabs, list sizes and the numbers an inspector holds. Every other
    /// serialized field is filled when the scene is built (an object named like the field, the
    /// scene's instance of the type, or a blank placeholder).
    /// </summary>
    public static class Scenes
    {
        /// <summary>Cells are 8 world units apart (interval 4 in the board's doubled coordinates).</summary>
        const float PixelsPerUnit = 10f;

        /// <summary>Holds the prefabs of the scene being built: inactive, so they neither run nor are found.</summary>
        static Transform prefabs;

        /// <summary>Scene 0: the splash, the consent panel and the services that outlive it.</summary>
        public static void BuildSplash()
        {
            Obj("LocalizationManager", null, typeof(LocalizationManager));
            // Both keep themselves across the scene load (DontDestroyOnLoad); the remote values
            // are fetched here so scene 1's RemoteConfigSetter finds them.
            Obj("InitializeFirebase", null, typeof(InitializeFirebase));
            Obj("GameServicesInitializer", null, typeof(GameServicesInitializer));
            // InitializeFirebase starts its download once the remote values are in.
            Obj("CrossPromoManager", null, typeof(CrossPromoManager));
            SplashLoader loader = Obj("SplashLoader", null, typeof(SplashLoader)).GetComponent<SplashLoader>();
            Obj("SplashAnimation", null, typeof(SplashAnimation));

            Transform canvas = Obj("Canvas", null, typeof(Canvas), typeof(RectTransform)).transform;
            // The headphone hint the splash fades in; right-to-left languages move its two children.
            Transform headphonePanel = Obj("headphonePanel", canvas, typeof(RectTransform)).transform;
            Obj("headphone", headphonePanel, typeof(RectTransform), typeof(SpriteRenderer));
            Obj("useHeadphone", headphonePanel, typeof(Text));
            GameObject consent = Panel("consentPanel", canvas, typeof(GDPR_Harmony));
            GameObject mainPanel = Obj("mainPanel", consent.transform, typeof(Image));
            Obj("txtConsent", mainPanel.transform, typeof(Text)).GetComponent<Text>().text =
                "We and our partners use your data to show ads that match your interests. Do you agree?";
            Obj("txtYesMainText", Panel("yesPanel", consent.transform, typeof(Image)).transform, typeof(Text), typeof(ChangeRtlFont));
            Panel("noPanel", consent.transform, typeof(Image));
            GameObject loading = Panel("loadingPanel", consent.transform);
            Obj("loadingImage", loading.transform, typeof(Image));
            consent.GetComponent<GDPR_Harmony>().loadingPanel = loading;
            loader.consentPanel = consent;
        }

        /// <summary>Scene 1: the home map, the board and every controller of the game.</summary>
        public static void BuildMain()
        {
            prefabs = Obj("Prefabs", null).transform;
            prefabs.gameObject.SetActive(false);

            // Cameras: the board of up to 8 cells (interval 4) and the backgrounds (particles at
            // x ±30, light beams from y 68) fit a view 120 units high.
            GameObject main = Obj("Main Camera", null, typeof(Camera), typeof(LensAberrations), typeof(CameraEffects));
            main.tag = "MainCamera";
            main.transform.position = new Vector3(0f, 0f, -10f);
            main.GetComponent<Camera>().orthographicSize = 60f;
            main.GetComponent<CameraEffects>().isPrimary = true;
            GameObject special = Obj("cameraSpecial", null, typeof(Camera), typeof(ViewportHandlerUnityObject), typeof(LensAberrations), typeof(CameraEffects));
            special.transform.position = new Vector3(0f, 0f, -10f);
            special.GetComponent<Camera>().orthographicSize = 60f;

            // Controllers, in the order they wake: the bank and the note banks before the map and
            // the sounds that read them.
            Obj("LocalizationManager", null, typeof(LocalizationManager));
            Obj("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));
            Controller.ErrorController error = Obj("ErrorController", null, typeof(Controller.ErrorController)).GetComponent<Controller.ErrorController>();
            MusicController music = Obj("MusicController", null, typeof(MusicController)).GetComponent<MusicController>();
            music.NoteListPiano = Bank("Piano");
            music.NoteListSantur = Bank("Santur");
            music.NoteListPanFlute = Bank("PanFlute");
            music.NoteListBells = Bank("Bells");
            music.NoteListHangDrum = Bank("HangDrum");
            music.NoteListHangDrum_Clap = Bank("HangDrumClap");
            music.NoteListWhistle = Bank("Whistle");
            music.NoteListWhistleChord = Bank("WhistleChord");
            music.NoteListGuitar = Bank("Guitar");
            foreach (System.Reflection.FieldInfo f in typeof(MusicController).GetFields().Where(f => f.FieldType == typeof(float) && f.Name.EndsWith("Vol")))
                f.SetValue(music, 1f);
            SFXController sfx = Obj("SFXController", null, typeof(SFXController), typeof(AudioSource)).GetComponent<SFXController>();
            sfx.audioSourcesCount = 4;
            sfx.Sfxs = new[] { Clip("Refresh"), Clip("FastModeCorrectBlock"), Clip("FastModeWrongBlock"), Clip("AddedTime") };
            sfx.Mixers = Enumerable.Range(0, 10).Select(i => new AudioMixerGroup { name = "SFX" + i }).ToArray();
            GameObject bgMusic = Obj("BGMusicController", null, typeof(BGMusicController), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
            AudioSource[] tracks = bgMusic.GetComponents<AudioSource>();
            tracks[0].clip = Clip("BGMusic");
            tracks[1].clip = Clip("Combo1Music");
            tracks[2].clip = Clip("Combo2Music");
            foreach (AudioSource track in tracks)
                track.loop = true;

            WorldController world = Obj("WorldController", null, typeof(WorldController)).GetComponent<WorldController>();
            world.WorldBank = Resources.Load<WorldBank>("ScriptableObjects/WorldBank");
            // The win effect runs before the board each frame, so the tap that wins a level does not also count as a tap that skips the effect.
            GameObject animObject = Obj("AnimationController", null, typeof(WinAnimations));
            InGameController game = Obj("InGameController", null, typeof(InGameController)).GetComponent<InGameController>();
            AnimationController anim = animObject.AddComponent<AnimationController>();
            MenuUIGlobalController menu = Obj("MenuUIGlobalController", null, typeof(MenuUIGlobalController)).GetComponent<MenuUIGlobalController>();
            ShopUIController shop = Obj("ShopUIController", null, typeof(ShopUIController)).GetComponent<ShopUIController>();
            InstrumentController instruments = Obj("InstrumentController", null, typeof(InstrumentController)).GetComponent<InstrumentController>();
            // The instrument tiles' colours: chosen, at hand, locked (a locked tile is told by its colour).
            instruments.selectedColor = Color.white;
            instruments.notSelectedColor = new Color(1f, 1f, 1f, 0.6f);
            instruments.lockColor = new Color(0.4f, 0.4f, 0.4f, 0.6f);
            FastModeController fast = Obj("FastModeController", null, typeof(FastModeController)).GetComponent<FastModeController>();
            FastMode.TimerController timer = Obj("TimerController", null, typeof(FastMode.TimerController)).GetComponent<FastMode.TimerController>();
            timer.ITEM_TIME_MIN_TIME = 3f;
            timer.ITEM_TIME_MAX_TIME = 6f;
            Obj("ScoreManager", null, typeof(ScoreManager));
            Obj("AppodealManager", null, typeof(AppodealManager));
            Obj("Purchaser", null, typeof(IAP.Purchaser));
            Obj("PlayStore", null, typeof(PlayStore));
            Obj("LocalNotificationController", null, typeof(LocalNotificationController));
            Obj("ShareManager", null, typeof(Common.ShareManager));
            Obj("DragManager", null, typeof(DragManager));
            Obj("RemoteConfigSetter", null, typeof(RemoteConfigSetter));
            Obj("ABTestController", null, typeof(ABTestController));
            Obj("CrashlyticsInit", null, typeof(CrashlyticsInit));
            RemoteImage remoteImage = Obj("RemoteImage", null, typeof(RemoteImage)).GetComponent<RemoteImage>();

            // Backgrounds behind the board: a material on layer 1, light beams on layer 2,
            // particles on layer 4, and the fast mode's own background.
            anim.BGLayer1 = Obj("BGLayer1", null, typeof(SpriteRenderer));
            anim.BGLayer2 = Obj("BGLayer2", null, typeof(LightGenerator));
            anim.BGLayer3 = Obj("BGLayer3", null, typeof(SpriteRenderer));
            anim.BGLayer4 = Obj("BGLayer4", null, typeof(ParticleGenerator));
            anim.BGFast = Panel("BGFast", null, typeof(FastColors));
            Obj("FastLayer0", anim.BGFast.transform, typeof(SpriteRenderer));
            for (int i = 1; i <= 6; i++)
                Obj("FastLayer" + i, anim.BGFast.transform, typeof(SpriteRenderer), typeof(WavySprite));
            FastColors colors = anim.BGFast.GetComponent<FastColors>();
            colors.level1Colors = Palette(1);
            colors.level2Colors = Palette(2);
            colors.level3Colors = Palette(3);
            colors.level4Colors = Palette(4);
            colors.level5Colors = Palette(5);
            colors.level6Colors = Palette(6);
            colors.level7Colors = Palette(7);
            colors.level18Colors = Palette(8);
            colors.level9Colors = Palette(9);
            LightGenerator lights = anim.BGLayer2.GetComponent<LightGenerator>();
            lights.lightBeamPrefab = Prefab("LightBeam", typeof(SpriteRenderer), typeof(LightBeam));
            BuildParticles(anim.BGLayer4.GetComponent<ParticleGenerator>());

            // The board: its parent, the mirror prefab (MirrorShade and its shade child) and the
            // sprites. A mirror is a thin sprite along local y; its collider must reach the slots
            // of its 2, 3 or 4 cells (4, 8 or 12 units from its centre) and no slot further.
            Obj("boardParent", null);
            GameObject mirror = Prefab("Mirror", typeof(MirrorShade));
            Obj("Shade", mirror.transform, typeof(SpriteRenderer));
            game.MirrorPrefab = fast.mirrorPrefab = mirror;
            game.SprtBlock = game.PSprtBlock = fast.sprtBlock = Sprite.CreatePlaceholder("Block", 70f, 70f, PixelsPerUnit);
            game.SprtMirror2 = fast.sprtMirror2 = Sprite.CreatePlaceholder("Mirror2", 10f, 150f, PixelsPerUnit);
            game.SprtMirror3 = fast.sprtMirror3 = Sprite.CreatePlaceholder("Mirror3", 10f, 214f, PixelsPerUnit);
            game.SprtMirror4 = fast.sprtMirror4 = Sprite.CreatePlaceholder("Mirror4", 10f, 310f, PixelsPerUnit);
            game.VoidColor = fast.voidColor = new Color(1f, 1f, 1f, 0.1f);
            fast.blockColor = Color.white;
            fast.highlightColor = new Color(1f, 1f, 1f, 0.6f);
            game.blockWinPrefab = Prefab("BlockWin", typeof(SpriteRenderer));
            fast.fastCorrectCombo1 = Bubble("FastCorrectCombo1");
            fast.fastCorrectCombo2 = Bubble("FastCorrectCombo2");
            fast.fastCorrectCombo3 = Bubble("FastCorrectCombo3");
            fast.fastWrongPrefab = Bubble("FastWrong");
            fast.ItemTimePrefab = Prefab("ItemTime", typeof(SpriteRenderer));
            fast.ItemTimePowerUpPrefab = Prefab("ItemTimePowerUp", typeof(SpriteRenderer));
            fast.shadowParticleEffect = Prefab("BoxShadowingParticle", typeof(ParticleSystem));
            fast.shadowParticleEffectWrong = Prefab("BoxShadowingParticleWrong", typeof(ParticleSystem));
            fast.fastModeCombo = Obj("fastModeCombo", null, typeof(FastComboParticle));
            Obj("Combo1", fast.fastModeCombo.transform, typeof(ParticleSystem));
            Obj("Combo2", fast.fastModeCombo.transform, typeof(ParticleSystem));

            // The interface.
            Transform canvas = Obj("canvas", null, typeof(Canvas), typeof(RectTransform)).transform;
            BuildHome(canvas, anim, world, remoteImage, instruments);
            BuildInGame(canvas, anim, game, shop);
            BuildPanels(canvas, anim, menu, shop, fast);
            error.pnlError = Panel("pnlError", canvas);
            Obj("txtErrorMessage", error.pnlError.transform, typeof(Text));
            // No headphone hint here: the localization's panel is a hidden one with the two children
            // right-to-left languages move.
            Transform headphonePanel = Panel("headphonePanel", canvas, typeof(RectTransform)).transform;
            Obj("headphone", headphonePanel, typeof(RectTransform));
            Obj("useHeadphone", headphonePanel, typeof(Text));
        }

        /// <summary>The home map: the worlds strip (NewHomeController on "WorldsBG") with its tile prefabs, and the home buttons.</summary>
        static void BuildHome(Transform canvas, AnimationController anim, WorldController world, RemoteImage remoteImage, InstrumentController instruments)
        {
            // The home screen (hidden while a level plays): the scrolling strip of worlds and the fast mode button.
            world.canvas_ZenButtons = Obj("canvas_ZenButtons", canvas, typeof(RectTransform));
            Transform zen = world.canvas_ZenButtons.transform;
            Obj("worldsUIPanel", Obj("pnlWorld", zen, typeof(ScrollRect), typeof(WorldsScroll)).transform, typeof(RectTransform));
            GameObject fastButton = Obj("FastModeButton", zen, typeof(FastModeButton), typeof(FastFocus), typeof(Button));
            fastButton.GetComponent<Button>().onClick.AddListener(world.OnBtn_FastMode_Clicked);
            fastButton.GetComponent<FastFocus>().enabled = false;
            Obj("buttonMain", fastButton.transform, typeof(Image));
            Obj("buttonProgress", fastButton.transform, typeof(Image));
            // The finger that shows the instruments, until one is chosen.
            instruments.GuidePanel = Obj("GuidePanel", zen, typeof(RectTransform), typeof(FingerGuide));

            NewHomeController home = Obj("WorldsBG", null, typeof(NewHomeController)).GetComponent<NewHomeController>();
            home.worldsUIFirstPrefab = WorldTile("WorldUIFirst");
            home.worldsUIPrefab = WorldTile("WorldUI");
            home.worldsUILastPrefab = WorldTile("WorldUILast");
            home.worldLinesPrefab = Prefab("WorldLine", typeof(Image));
            anim.unlockParticlePrefab = Prefab("UnlockParticle", typeof(ParticleSystem));

            GameObject crossPromo = Panel("canvasCrossPromo", canvas);
            anim.canvasCrossPromo = crossPromo;
            remoteImage.imgCrossPromo = Obj("crossPromoImage", crossPromo.transform, typeof(Image));
            anim.swipeGuide = Panel("swipeGuide", canvas);
        }

        /// <summary>
        /// A world tile: WorldUI reads its children by index (2 name, 3 play, 4 lock, 5 progress,
        /// 6 and 7 progress bars, 8 percent, 9 preview button with two children, 10 continue).
        /// </summary>
        static GameObject WorldTile(string name)
        {
            GameObject tile = Prefab(name, typeof(RectTransform), typeof(WorldUI));
            Transform t = tile.transform;
            Obj("WorldBG", t, typeof(Image));
            Obj("WorldFrame", t, typeof(Image));
            Obj("WorldName", t, typeof(Text));
            Obj("PlayImage", t, typeof(Image));
            Obj("LockImage", t, typeof(Image));
            Obj("WorldProgress", t, typeof(Text));
            // The progress bars start empty.
            Obj("ProgressLineTop", t, typeof(Image)).GetComponent<Image>().fillAmount = 0f;
            Obj("ProgressLineDown", t, typeof(Image)).GetComponent<Image>().fillAmount = 0f;
            Obj("WorldPercent", t, typeof(Text));
            GameObject preview = Obj("Preview", t, typeof(Image), typeof(Button));
            Obj("PreviewIcon", preview.transform, typeof(Image));
            Obj("PreviewText", preview.transform, typeof(Text));
            Obj("Continue", t, typeof(Text));
            WorldUI ui = tile.GetComponent<WorldUI>();
            ui.worldBtnImgPlay = t.GetChild(3).GetComponent<Image>();
            ui.worldBtnImgLock = t.GetChild(4).GetComponent<Image>();
            ui.worldPercentText = t.GetChild(8).GetComponent<Text>();
            ui.worldPreview = preview;
            return tile;
        }

        /// <summary>The in-game header (remaining blocks, hints) and the tutorial texts.</summary>
        static void BuildInGame(Transform canvas, AnimationController anim, InGameController game, ShopUIController shop)
        {
            game.canvasHeader = Obj("canvasHeader", canvas, typeof(RectTransform));
            // The header sits at the top of the screen and the tutorial lines at the bottom, off the
            // board, so a tap on the board is not a tap on them (EventSystem).
            Transform header = Obj("InGameHeader", game.canvasHeader.transform, typeof(RectTransform)).transform;
            header.localPosition = new Vector3(0f, 800f, 0f);
            Transform count = Obj("blockCount", header, typeof(RectTransform)).transform;
            Obj("imageBlockRemainCount", count, typeof(Image));
            Obj("txtBlockRemainCount", count, typeof(Text));
            // World 1 counts the remaining blocks with icons, one a block: at least as many as a
            // level of world 1 asks for (6), the rest stay hidden.
            Transform icons = Obj("blockCountNew", header, typeof(RectTransform)).transform;
            game.newBlockCountList = Enumerable.Range(1, 10).Select(i => Obj("BlockIcon" + i, icons, typeof(Image)).GetComponent<Image>()).ToList();
            GameObject hintButton = Obj("HintButton", header, typeof(Image), typeof(Button));
            game.BtnHintUse = hintButton;
            anim.HintButton = (RectTransform)hintButton.transform;
            game.btnHintShop = Obj("btnHintShop", header, typeof(Image), typeof(Button));
            Text hintCount = Obj("txtHintCount", hintButton.transform, typeof(Text)).GetComponent<Text>();
            anim.hintCountText = shop.txtHintcountInGame = hintCount;

            game.canvasTutorial = Obj("canvasTutorial", canvas, typeof(RectTransform));
            game.canvasTutorial.transform.localPosition = new Vector3(0f, -700f, 0f);
            Obj("txtTutorial", game.canvasTutorial.transform, typeof(Text));
            anim.txtHint = Obj("txtHintText", game.canvasTutorial.transform, typeof(Text)).GetComponent<Text>();
            anim.ahsantObject = Panel("ahsantObject", canvas, typeof(Text), typeof(Ahsant));
        }

        /// <summary>The panels that open over the map or the board: all hidden at the start.</summary>
        static void BuildPanels(Transform canvas, AnimationController anim, MenuUIGlobalController menu, ShopUIController shop, FastModeController fast)
        {
            anim.canvasMessageBox = Panel("canvasMessageBox", canvas);
            Obj("txtMessageBox", Obj("pnlMessageBoxBG", anim.canvasMessageBox.transform, typeof(RectTransform)).transform, typeof(Text));
            anim.canvasExit = Panel("canvasExit", canvas);
            Obj("pnlExitBG", anim.canvasExit.transform, typeof(RectTransform));
            anim.canvasRate = Panel("canvasRate", canvas);
            Obj("pnlRateBG", anim.canvasRate.transform, typeof(RectTransform));
            // The floating offers: the hot deal button's child images are hidden during the hint tutorial.
            anim.canvasSpecialOffer = Panel("canvasSpecialOffer", canvas);
            GameObject hotDeal = Panel("HotDealButton", anim.canvasSpecialOffer.transform, typeof(Image), typeof(Button));
            Obj("HotDealIcon", hotDeal.transform, typeof(Image));
            anim.HotDealButton = (RectTransform)hotDeal.transform;
            anim.VIPButton = (RectTransform)Panel("VIPButton", anim.canvasSpecialOffer.transform, typeof(Image), typeof(Button)).transform;
            anim.canvasUnlockThis = Panel("canvasUnlockThis", canvas);
            anim.canvasUnlockAll = Panel("canvasUnlockAll", canvas);
            anim.canvasUnlockDesc = Panel("canvasUnlockDesc", canvas);
            Texts(anim.canvasUnlockDesc.transform, typeof(LocalizedText), "unlockDescText");
            anim.canvasUnlockInstrumentDetailSmall = Panel("canvasUnlockInstrumentDetailSmall", canvas);
            Texts(anim.canvasUnlockInstrumentDetailSmall.transform, null, "txtUnlockInstrumentSmallTitle", "txtUnlockInstrumentSmallCondition");
            Texts(anim.canvasUnlockInstrumentDetailSmall.transform, typeof(LocalizedText), "instrumentUnlockDescTextSmall", "instrumentUnlockConditionTextSmall");
            anim.canvasUnlockInstrumentDetailLarge = Panel("canvasUnlockInstrumentDetailLarge", canvas);
            Texts(anim.canvasUnlockInstrumentDetailLarge.transform, null, "txtUnlockInstrumentLargeTitle", "txtUnlockInstrumentLargeCondition", "txtUnlockInstrumentLargePrice");
            Texts(anim.canvasUnlockInstrumentDetailLarge.transform, typeof(LocalizedText), "instrumentUnlockDescTextLarge", "instrumentUnlockConditionTextLarge");
            Obj("btnlockInstrumentLargeOnBuy", anim.canvasUnlockInstrumentDetailLarge.transform, typeof(Image), typeof(Button));
            anim.canvasHintSpecialOfferLarge = Panel("canvasHintSpecialOfferLarge", canvas);
            anim.canvasHintSpecialOfferSmall = Panel("canvasHintSpecialOfferSmall", canvas);
            anim.canvasPowerUpSpecialOffer = Panel("canvasPowerUpSpecialOffer", canvas);
            anim.canvasVIP = Panel("canvasVIP", canvas);
            anim.canvasLoading = Panel("canvasLoading", canvas);
            anim.canvasTransitionImage = Panel("canvasTransitionImage", canvas);
            Obj("TransitionImage", anim.canvasTransitionImage.transform, typeof(Image));
            anim.canvasTransitionImageWtW = Panel("canvasTransitionImageWtW", canvas);
            Obj("TransitionImageWtW", anim.canvasTransitionImageWtW.transform, typeof(Image));
            anim.UnlockWorldPanel = Panel("UnlockWorldPanel", canvas, typeof(Image));
            anim.hintTutPanel = Panel("hintTutPanel", canvas);
            anim.hintTutPanel.transform.localPosition = new Vector3(0f, 600f, 0f);
            anim.hintTutText1 = Panel("hintTutText1", anim.hintTutPanel.transform, typeof(Text), typeof(LocalizedText));
            anim.hintTutText1.GetComponent<LocalizedText>().Key = "HINT_TUTORIAL_TXT1";
            anim.hintTutText2 = Panel("hintTutText2", anim.hintTutPanel.transform, typeof(Text));
            // Fast mode's interface, shown while fast mode is on: its menu, its game header, the
            // count down (a text under its first child, looked up while it is shown), the revive offer.
            fast.canvas_MainFastMode = Panel("canvas_MainFastMode", canvas);
            Transform fastCanvas = fast.canvas_MainFastMode.transform;
            anim.CanvasFastModeEffect = Panel("CanvasFastModeEffect", fastCanvas);
            Transform fastMenu = Panel("CanvasFastMode", fastCanvas, typeof(RectTransform)).transform;
            Texts(fastMenu, null, "TextHighScore", "txtDailyRank");
            Transform fastGame = Panel("CanvasFastModeInGame", fastCanvas, typeof(RectTransform)).transform;
            Texts(fastGame, null, "scoreText", "levelText", "fastLevelUpText");
            Transform countDown = Panel("CanvasFastModeCountDown", fastCanvas, typeof(RectTransform)).transform;
            Obj("CountDownText", Obj("CountDown", countDown, typeof(RectTransform)).transform, typeof(Text));
            Panel("CanvasFastModeCalibrations", fastCanvas, typeof(RectTransform));
            Transform revive = Panel("CanvasRevive", fastCanvas, typeof(RectTransform)).transform;
            Obj("ImgReviveYesBtn", revive, typeof(Image), typeof(Button));
            Obj("ImgReviveNoBtn", revive, typeof(Image), typeof(Button));

            // The shop, its tabs and its price labels.
            GameObject shopCanvas = Panel("CanvasShop", canvas);
            anim.CanvasShop = shop.CanvasMainShop = shopCanvas;
            shop.Canvas_Hints = Obj("Canvas_Hints", shopCanvas.transform, typeof(RectTransform));
            shop.Canvas_NoAds = Obj("Canvas_NoAds", shopCanvas.transform, typeof(RectTransform));
            shop.Canvas_Bundles = Obj("Canvas_Bundles", shopCanvas.transform, typeof(RectTransform));
            shop.Canvas_VIP = Obj("Canvas_VIP", shopCanvas.transform, typeof(RectTransform));
            Image Tab(string name) => Obj(name, shopCanvas.transform, typeof(Image), typeof(Button)).GetComponent<Image>();
            shop.VIPButton = Tab("TabVIP");
            shop.NoAdsButton = Tab("TabNoAds");
            shop.HintButton = Tab("TabHints");
            shop.HotDealButton = Tab("TabHotDeals");
            shop.VIPButtonTransform = (RectTransform)shop.VIPButton.transform;
            shop.NoAdsButtonTransform = (RectTransform)shop.NoAdsButton.transform;
            shop.HintButtonTransform = (RectTransform)shop.HintButton.transform;
            shop.HotDealButtonTransform = (RectTransform)shop.HotDealButton.transform;
            // Each tab's labels are on its own canvas, so only the open tab's prices show; the
            // full-screen VIP prices are on the VIP offer and the next world's price on its unlock panel.
            foreach (string name in typeof(ShopUIController).GetFields().Where(f => f.FieldType == typeof(Text) && f.GetValue(shop) == null).Select(f => f.Name))
                Obj(name, (name.Contains("Bundle") ? shop.Canvas_Bundles : name.Contains("NoAds") ? shop.Canvas_NoAds : name.Contains("Hint") ? shop.Canvas_Hints
                    : name.EndsWith("VIPShop") ? shop.Canvas_VIP : name.EndsWith("VIPFullScreen") ? anim.canvasVIP : anim.canvasUnlockThis).transform, typeof(Text));

            // The menu: its buttons are the children of menuButtonsParent, spread on a circle.
            anim.canvasMenu = Panel("canvasMenu", canvas);
            Transform buttons = Obj("menuButtonsParent", anim.canvasMenu.transform, typeof(RectTransform)).transform;
            menu.btnSound_MusicOn = Obj("btnSound_MusicOn", buttons, typeof(Image), typeof(Button));
            menu.btnSound_SoundOn = Obj("btnSound_SoundOn", buttons, typeof(Image), typeof(Button));
            menu.btnSound_SoundOff = Obj("btnSound_SoundOff", buttons, typeof(Image), typeof(Button));
            menu.btnSound_SoundMusicOn = Obj("btnSound_SoundMusicOn", buttons, typeof(Image), typeof(Button));
            menu.btnGooglePlayOn = Obj("btnGooglePlayOn", buttons, typeof(Image), typeof(Button));
            menu.btnGooglePlayOff = Obj("btnGooglePlayOff", buttons, typeof(Image), typeof(Button));
            menu.btnLeaderBoard = Obj("btnLeaderBoard", buttons, typeof(Image), typeof(Button));
            menu.btnAchievements = Obj("btnAchievements", buttons, typeof(Image), typeof(Button));
            menu.btnBacktoMenu = Obj("btnBacktoMenu", buttons, typeof(Image), typeof(Button));
            menu.btnResetBlocks = Obj("btnResetBlocks", buttons, typeof(Image), typeof(Button));
            menu.btnShop = Obj("btnShop", buttons, typeof(Image), typeof(Button));
            menu.btnRestorePurchase = Obj("btnRestorePurchase", buttons, typeof(Image), typeof(Button));
            anim.shopButton = menu.btnShop;
        }

        /// <summary>The particle prefabs ParticleGenerator spawns, with the components and children it takes from them.</summary>
        static void BuildParticles(ParticleGenerator particles)
        {
            particles.partObject1 = Prefab("PartNightMars", typeof(SpriteRenderer), typeof(ParticleNightMars));
            particles.partObject2 = Prefab("PartSmilingPond", typeof(LineRenderer), typeof(ParticleSmilingPond));
            particles.partObject4 = Prefab("PartOrangeRiver", typeof(SpriteRenderer), typeof(WavySprite));
            particles.partObjectAurora = Prefab("PartAurora", typeof(SpriteRenderer), typeof(WavySprite));
            particles.partDust = Prefab("PartDust", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            particles.partJelly = Prefab("PartJelly", typeof(SpriteRenderer), typeof(TrailRenderer), typeof(SwimSim));
            particles.partJellyNewHome = Prefab("PartJellyNewHome", typeof(SpriteRenderer), typeof(TrailRenderer), typeof(SwimSim));
            particles.partPeach = Prefab("PartPeach", typeof(Fractal));
            particles.partPeach.GetComponent<Fractal>().line = Prefab("FractalLine", typeof(LineRenderer));
            particles.partPeach.GetComponent<Fractal>().line.tag = "line";
            particles.partBird = Prefab("PartBird");
            Obj("BirdLeft", particles.partBird.transform, typeof(LineRenderer), typeof(BirdFlying));
            Obj("BirdRight", particles.partBird.transform, typeof(LineRenderer), typeof(BirdFlying));
            particles.partFish = Prefab("PartFish", typeof(ParticleSystem));
            particles.partBalls = Prefab("PartBalls", typeof(DancingBalls));
            for (int i = 1; i <= 3; i++)
                Obj("Ball" + i, particles.partBalls.transform, typeof(SpriteRenderer));
            particles.partNazona1 = Prefab("PartNazona1", typeof(LineRenderer), typeof(Nazona1));
        }

        // ---- helpers ----

        /// <summary>A GameObject with these components under parent; a UI object (RectTransform) when any of them is a UI type.</summary>
        static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            bool ui = components.Any(t => t == typeof(RectTransform) || (t.Namespace ?? "").StartsWith("UnityEngine.UI"));
            GameObject go = new GameObject(name, ui ? components.Append(typeof(RectTransform)).ToArray() : components);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>An object that starts hidden (a panel shown later with SetActive).</summary>
        static GameObject Panel(string name, Transform parent, params Type[] components)
        {
            GameObject go = Obj(name, parent, components);
            go.SetActive(false);
            return go;
        }

        /// <summary>A prefab: kept under the inactive holder, copied by Instantiate.</summary>
        static GameObject Prefab(string name, params Type[] components)
        {
            return Obj(name, prefabs, components);
        }

        /// <summary>Texts under parent named after the fields that show them (the fill wires them by name), with another component if given.</summary>
        static void Texts(Transform parent, Type other, params string[] names)
        {
            foreach (string name in names)
                Obj(name, parent, other == null ? new[] { typeof(Text) } : new[] { typeof(Text), other });
        }

        /// <summary>A bubble effect of fast mode: a particle system with a child one, gone once both have played (BubbleKiller).</summary>
        static GameObject Bubble(string name)
        {
            GameObject bubble = Prefab(name, typeof(ParticleSystem), typeof(BubbleKiller));
            Obj(name, bubble.transform, typeof(ParticleSystem));
            foreach (ParticleSystem ps in bubble.GetComponentsInChildren<ParticleSystem>(true))
            {
                ParticleSystem.MainModule main = ps.main;
                main.loop = false;
                main.duration = 1f;
                main.startLifetime = 1f;
            }
            return bubble;
        }

        static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        /// <summary>
        /// A bank of an instrument: every note of octaves 3 to 5 (all the melodies, chords and
        /// sounds ask for), normal and reversed, each with its clip ("Piano_4CSharp", "Piano_4CSharp_Reversed").
        /// </summary>
        static NoteBank Bank(string instrument)
        {
            NoteBank bank = ScriptableObject.CreateInstance<NoteBank>();
            bank.name = instrument;
            bank.NoteList = new List<Note>();
            for (int octave = 3; octave <= 5; octave++)
                foreach (NoteName name in Enum.GetValues(typeof(NoteName)))
                    foreach (NoteType type in Enum.GetValues(typeof(NoteType)))
                        bank.NoteList.Add(new Note
                        {
                            Name = name,
                            Octave = octave,
                            NoteType = type,
                            AudioClip = Clip(instrument + "_" + octave + name + (type == NoteType.Reversed ? "_Reversed" : ""))
                        });
            return bank;
        }

        /// <summary>The seven colours of a fast mode background theme: the back sprite, then the six wavy layers.</summary>
        static List<Color> Palette(int theme)
        {
            return Enumerable.Range(0, 7).Select(i => new Color(theme / 9f, i / 6f, 1f - theme / 9f, i == 0 ? 1f : 0.3f)).ToList();
        }
    }
}

/*
 * Runs most of the game's UI and board animations from one MonoBehaviour, using pairs of flags and
 * counters instead of Unity animators. Public Show/Hide methods set a flag and reset its counter,
 * and Update advances every active flag once per frame, skipping all of them on frames slower than
 * 0.1 s. Panels slide in from y = 2320, overshoot and settle. Full-screen transitions fade an
 * image to opaque, hand control to the world, game or fast-mode controller at the peak, then fade
 * back out. Fields such as panelIsOpen, isAnimating and transitionSign are shared across many of
 * these paths, so the fade transitions step one common sign. Hint markers, the radial menu,
 * tutorial resets and fast-mode countdowns follow the same start-method-plus-Update-branch
 * pattern, with coroutines for timed delays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

using Utility = Common.Utility;

using Entities;

/// <summary>
/// Scene references come in through the inspector fields below. Almost all animation state lives in
/// private flag-and-counter pairs, and each pair is read by exactly one region of Update. Because
/// there is no queue, starting an animation that is already running usually just resets its
/// counter.
/// </summary>
public class AnimationController : MonoBehaviour
{
	#region Inspector Fields
	[Header ("UnlockWorldArt")]
	public Image ImgReviveYesBtn;
	public Image ImgReviveNoBtn;
	public NewHomeController newHomeController;
	public BGMusicController bgMusicController;
	public Controller.WorldController WorldController;
	public Controller.InGameController GameController;
	public PlayStore playStore;
	public Controller.ErrorController errorController;
	public Controller.SFXController SFXController;
	public ShopUIController shopController;
	public MenuUIGlobalController menuUIGlobalController;
	public GameObject BGLayer1;
	public GameObject BGLayer2;
	public GameObject BGLayer3;
	public GameObject BGLayer4;
	public GameObject BGFast;
	public Material NightMarsMaterial;
	public Material NightMarsEffectMaterial;
	public Material SmilingPondMaterial;
	public Material OrangeRiverMat;
	public Material AuroraMat;
	public Material LonelyWindMat;
	public Material JungleMat;
	public Material CandyCloudMat;
	public Material YellowOceanMat;
	public Material AlgeriaHillsMat;
	public Material AstronomyNightMat;
	public Material SmokingGrassMat;
	public Material TornadoMat;
	public Material PeachMat;
	public Material IceCityMat;
	public Material SunsetMat;
	/// <summary>
	/// Although it is named like a material, this is a Color. LoadWorldArt uses it for art 16 to
	/// tint a plain default sprite material instead of assigning a prepared material.
	/// </summary>
	public Color WavesMat;
	public Material DancingBallsMat;
	public Material FireflyMat;
	public Material PapelMat;
	public Material AutumnMat;
	public Material GeoMat;
	public Material GrainMat;
	public Material StrawMat;
	public Material EclipseMat;
	public Sprite ChapterLockSprite;
	public Sprite ChapterUnlLockSprite;
	public Sprite ChapterPlaySprite;
	public Sprite ChapterFinishedSprite;
	public Sprite ChapterLockTempSprite;
	public Sprite ChapterPlayTempSprite;
	public Sprite ChapterFinishedTempSprite;
	public List<Transform> ChaptersMaskList;
	public GameObject ChapterTempPrefab;
	public GameObject ChapterPlayEffectPrefab;
	/// <summary>
	/// When this object exists, its Image is re-enabled at the end of both the chapter-unlock and
	/// the world-unlock animation, so the play effect appears only after the slide or fade has
	/// finished.
	/// </summary>
	GameObject chapterPlayEffect;
	public GameObject ToggleButton;
	public GameObject CameraButton;
	public RectTransform InGameHeader;

	[Header ("FloatingButtons")]
	public GameObject canvasSpecialOffer;
	public RectTransform HotDealButton;
	public RectTransform VIPButton;

	[Header ("Exit")]
	public GameObject canvasExit;
	public RectTransform pnlExitBG;

	[Header ("MessageBox")]
	public GameObject canvasMessageBox;
	public RectTransform pnlMessageBoxBG;
	public Text txtMessageBox;
	public Color textErrorColor;
	public Color textNonErrorColor;

	[Header ("Rate")]
	public GameObject canvasRate;
	public RectTransform pnlRateBG;

	[Header ("Menu")]
	public Image pnlMenuImage;
	public GameObject canvasMenu;
	public Transform imgBadge;

	[Header ("shop")]
	public GameObject CanvasShop;
	public RectTransform pnlShopBG;

	[Header ("UnlockThis")]
	public GameObject canvasUnlockThis;
	public RectTransform pnlUnlockThisBG;

	[Header ("UnlockAll")]
	public GameObject canvasUnlockAll;
	public RectTransform pnlUnlockAllBG;

	[Header ("UnlockDesc")]
	public GameObject canvasUnlockDesc;
	public RectTransform pnlUnlockDescBG;

	[Header ("UnlockInstrument")]
	public GameObject canvasUnlockInstrumentDetailSmall;
	public RectTransform pnlUnlockInstrumentDetailSmallBG;
	public GameObject canvasUnlockInstrumentDetailLarge;
	public RectTransform pnlUnlockInstrumentDetailLargeBG;

	[Header ("HintSpecialOffer")]
	public GameObject canvasHintSpecialOfferLarge;
	public RectTransform pnlHintSpecialOfferLargeBG;
	public GameObject canvasHintSpecialOfferSmall;
	public RectTransform HintSpecialOfferSmallButton;
	public Image HintSpecialOfferSmallProgressImage;

	[Header ("UnlockInstrumentSmall")]
	public Text txtUnlockInstrumentSmallTitle;
	public Text txtUnlockInstrumentSmallCondition;

	[Header ("UnlockInstrumentLarge")]
	public Text txtUnlockInstrumentLargeTitle;
	public Text txtUnlockInstrumentLargeCondition;
	public Text txtUnlockInstrumentLargePrice;
	public Button btnlockInstrumentLargeOnBuy;

	[Header ("PowerUpSpecialOffer")]
	public GameObject canvasPowerUpSpecialOffer;
	public RectTransform pnlPowerUpSpecialOfferBG;

	[Header ("VIP")]
	public GameObject canvasVIP;
	public RectTransform pnlVIPBG;

	[Header ("UnlockInstrumentDescText")]
	public Localization.LocalizedText unlockDescText;
	public Localization.LocalizedText instrumentUnlockDescTextSmall;
	public Localization.LocalizedText instrumentUnlockConditionTextSmall;
	public Localization.LocalizedText instrumentUnlockDescTextLarge;
	public Localization.LocalizedText instrumentUnlockConditionTextLarge;

	[Header ("InGame FastMode")]
	public RectTransform pnlFastMode;
	public Sprite winHaleSprite;
	public Sprite WrongHintSprite;
	public RectTransform blockCount;
	public RectTransform blockCountNew;
	#endregion

	#region Field Declarations
	/// <summary>
	/// Scale step added to the block counter every frame. Its sign flips every 0.2 s during the
	/// shake and every 0.4 s during the tutorial pulse. ShowBlockCountAnim and
	/// ShowBlockCountTutorial overwrite it with a smaller value for world 1 and 0.06 elsewhere.
	/// </summary>
	float blockCountAnimSclaeFactor = 0.06f;
	/// <summary>
	/// Total time the shake has run; the shake ends once this passes 0.4 s.
	/// </summary>
	float blockCountAnimTime;
	/// <summary>
	/// Time since the last sign flip of the scale step, shared by the shake and the tutorial pulse.
	/// </summary>
	float blockCountAnimTimeTemp;
	/// <summary>
	/// Camera roll added each frame during the shake. Its sign flips every 0.1 s, so the camera
	/// wobbles back and forth, and the final reset to identity removes any drift left over.
	/// </summary>
	float cameraAnimRotationFactor = 0.4f;
	/// <summary>
	/// Gates the shake branch. While it is true, ShowBlockCountAnim ignores new requests, so
	/// repeated taps do not stack shakes.
	/// </summary>
	bool blockCountAnim;

	public bool panelIsOpen; // is off only when no panels is open
	public bool messageBoxIsOpen;
	/// <summary>
	/// Set by every fade transition and cleared when the fade-out ends. The chapter and world
	/// unlock animations also clear it. Other code can read it to block input while the screen is
	/// changing.
	/// </summary>
	public bool isAnimating;
	/// <summary>
	/// Cleared together with isAnimating at the end of the second stage of a chapter or world
	/// unlock.
	/// </summary>
	public bool isUnlocking;

	public Transform cameraSpecial;
	/// <summary>
	/// The transform the block-count shake rotates. Start points it at the special camera on tall
	/// screens and at the main camera otherwise, so the shake always moves the camera that is
	/// active.
	/// </summary>
	Transform cameraMain;
	float cameraAnimTimeTemp;
	public bool specialCamActive;
	/// <summary>
	/// Set by HideAllHintNotPlaced(true) and cleared whenever hints are requested again. Delayed
	/// hint coroutines check it after their wait, so a hide issued during the wait cancels the
	/// pending show.
	/// </summary>
	bool isHideHint = false;
	/// <summary>
	/// Read by the win-fade branch and by WinAnimationEnd to choose between continuing to the next
	/// step and finishing the level.
	/// </summary>
	bool winHasNextStep;
	bool winIsP;
	/// <summary>
	/// Wrong-move markers that are currently rocking. Entries are added by ShowHintWrong and
	/// removed by Update once HideHintWrong flags them with IsRemoved.
	/// </summary>
	List<WrongHint> wrongHintObjects = new List<WrongHint> ();
	/// <summary>
	/// Correct-move hints currently shown. Each entry pairs a placed block with the not-placed
	/// block it relates to.
	/// </summary>
	public List<NotPlacedHint> notPlacedHintObjects = new List<NotPlacedHint> ();
	bool winAnim;
	/// <summary>
	/// Grows by winAnimScaleFactor every frame of the win fade. The fade ends once this reaches
	/// winAnimMaxTime or both the mirror and block fades report done.
	/// </summary>
	float winAnimTime;
	float winAnimMaxTime = 0.4f;
	/// <summary>
	/// 1 for a normal win fade. It becomes 3 after a tap, which triples the fade and grow steps and
	/// makes WinAnimationEnd report a fast click to LevelFinished.
	/// </summary>
	float winAnimScaleFactor = 1;
	Color newColorWinAnim;
	Color newColorBlock1WinAnim;
	Color newColorBlock2WinAnim;
	Color newColorBlock3WinAnim;
	Vector3 newTransformWinAnim;
	List<SpriteRenderer> winAnimSpriteRendererList = new List<SpriteRenderer> ();
	List<Transform> winAnimTransformList = new List<Transform> ();
	bool isMirrorsInvivsible = false;
	bool isBAnimsInvivsible = false;
	/// <summary>
	/// Chooses which of the three per-frame alpha steps the win fade applies to blocks: 1 is the
	/// slowest and 3 the fastest. Any other value falls back to the slowest.
	/// </summary>
	int currentWorldIntesity = 2;
	/// <summary>
	/// Fully transparent black. It is also used to hide radial-menu buttons that swing below the
	/// menu's lower edge.
	/// </summary>
	Color transparentWinAnim = new Color (0, 0, 0, 0);
	/// <summary>
	/// The mirror whose current alpha every mirror fades from, so all mirrors stay in step even if
	/// they started at different alphas.
	/// </summary>
	Controller.InGame.Mirror mirrorIndexWinAnim;
	public RectTransform HintButton;
	bool stuckAnim;
	/// <summary>
	/// Frame count within one half-cycle of the hint-button pulse.
	/// </summary>
	int stuckAnimTime;
	int stuckAnimSign = 1;
	public bool isMenuOpen;
	public List<RectTransform> menuChilds;
	bool menuOpeningAnim;
	int menuOpeningTime;
	bool menuClosingAnim;
	int menuClosingTime;
	/// <summary>
	/// Radius of the circle, around local point (0, -70), on which the radial-menu buttons are
	/// placed.
	/// </summary>
	int menuRadius = 300;
	/// <summary>
	/// Each slide-in panel uses this same set of four fields: a showing flag and counter, and a
	/// hiding flag and counter. The counters step by 100 per frame, so a full show or hide lasts
	/// about 20 frames.
	/// </summary>
	bool exitPanelShowing;
	int exitPanelShowingTime;
	bool exitPanelHiding;
	float exitPanelHidingTime;
	bool noAdsPanelShowing;
	int noAdsPanelShowingTime;
	bool noAdsPanelHiding;
	float noAdsPanelHidingTime;
	bool hintsPanelShowing;
	int hintsPanelShowingTime;
	bool hintsPanelHiding;
	float hintsPanelHidingTime;
	bool messageBoxPanelShowing;
	int messageBoxPanelShowingTime;
	bool messageBoxPanelHiding;
	float messageBoxPanelHidingTime;
	bool ratePanelShowing;
	int ratePanelShowingTime;
	bool ratePanelHiding;
	float ratePanelHidingTime;
	public RectTransform crossPromoImage;
	public GameObject canvasCrossPromo;
	bool crossPromoPanelShowing;
	int crossPromoPanelShowingTime;
	bool crossPromoPanelHiding;
	float crossPromoPanelHidingTime;
	bool winAnimationProcessTestComplete;
	bool unlockChapterAnimFirst;
	bool unlockChapterAnimSecond;
	GameObject chapterTempDone;
	GameObject chapterTempPlay;
	GameObject chapterDone;
	GameObject chapterPlay;
	Image chapterDoneImage;
	Image chapterPlayImage;
	RectTransform chapterDoneRect;
	RectTransform chapterPlayRect;
	public GameObject UnlockWorldPanel;
	public Image UnlockWorldPanelLock;
	bool unlockWorldAnimFirst;
	bool unlockWorldAnimSecond;
	bool toggleToCamAnim;
	int toggleToCamTime;
	bool camToToggleAnim;
	int camToToggleTime;
	/// <summary>
	/// While true, the loading image spins 10 per frame.
	/// </summary>
	bool loadingAnim;
	public GameObject canvasLoading;
	public RectTransform LoadingImage;
	public Image TransitionImage;
	public GameObject canvasTransitionImage;
	bool isTransitionWtG;
	bool isPreviewWorldTransitionWTG;
	/// <summary>
	/// +1 while a transition fades towards opaque and -1 while it fades back out. Every fade
	/// transition shares this one field, so two started together would flip each other's direction.
	/// </summary>
	int transitionSign = 1;
	bool isShowingFloatingBtns;
	bool isHidingFloatingBtns;
	/// <summary>
	/// Progress of the floating-button slide. It steps by 0.06 per frame, so a full slide takes 17
	/// frames. Transitions set it to 1, which makes any slide still running finish on its next
	/// step.
	/// </summary>
	float floatingButtonsTimer;
	/// <summary>
	/// Chapter handed to StartChapter when the world-to-game fade reaches full opacity.
	/// </summary>
	int transitionWtGChapterNo = 0;
	bool isTransitionGtW;
	/// <summary>
	/// The game-to-world arguments are stored here when the fade starts and used at its peak and at
	/// its end, because the actual switch happens frames later.
	/// </summary>
	bool isTransisionGTW_Preview;
	int worldIDGtW;
	bool isWorldChangingGtW;
	bool isChapterChangingGtW;
	int currentLevelGtW;
	bool unlockNextWorldGtW;
	public Image TransitionImageWtW;
	public GameObject canvasTransitionImageWtW;
	bool isTransitionWtW;
	/// <summary>
	/// True while the world-to-world fade holds at full opacity for 0.15 s before fading back out.
	/// </summary>
	bool transitionWtWInDelay;
	float transitionWtWDelayTime;
	bool isTransition_WorldToFastMenu;
	bool isTransition_FastToWorld;
	public RectTransform LeaderboardTransform;
	bool leaderboardAnim;
	public RectTransform AchievementTransform;
	bool achievementAnim;
	public bool googleSignInAnim;
	public bool shopPanelShowing;
	int shopPanelShowingTime;
	public bool shopPanelHiding;
	int shopPanelHidingTime;
	bool instrumentPanelShowing;
	int instrumentPanelShowingTime;
	bool instrumentPanelHiding;
	int instrumentPanelHidingTime;
	bool unlockThisPanelShowing;
	int unlockThisPanelShowingTime;
	bool unlockThisPanelHiding;
	float unlockThisPanelHidingTime;
	bool unlockAllPanelShowing;
	int unlockAllPanelShowingTime;
	bool unlockAllPanelHiding;
	float unlockAllPanelHidingTime;
	bool unlockDescPanelShowing;
	int unlockDescPanelShowingTime;
	bool unlockDescPanelHiding;
	float unlockDescPanelHidingTime;
	bool unlockInstrumentSmallPanelShowing;
	int unlockInstrumentSmallPanelShowingTime;
	bool unlockInstrumentSmallPanelHiding;
	float unlockInstrumentSmallPanelHidingTime;
	bool unlockInstrumentLargePanelShowing;
	int unlockInstrumentLargePanelShowingTime;
	bool unlockInstrumentLargePanelHiding;
	float unlockInstrumentLargePanelHidingTime;
	bool hintSpecialOfferLargePanelShowing;
	int hintSpecialOfferLargePanelShowingTime;
	bool hintSpecialOfferLargePanelHiding;
	float hintSpecialOfferLargePanelHidingTime;
	/// <summary>
	/// Decides whether the small hint offer slides in once the large one has finished hiding.
	/// </summary>
	bool hintSpecialShouldShowSmallPanel;
	bool hintSpecialOfferSmallPanelShowing;
	float hintSpecialOfferSmallPanelShowingTime;
	bool hintSpecialOfferSmallPanelHiding;
	float hintSpecialOfferSmallPanelHidingTime;
	bool hintSpecialOfferSmallPanelGoToMinimize;
	float hintSpecialOfferSmallPanelGoToMinimizeTime;
	bool hintSpecialOfferSmallPanelBackFromMinimize;
	float hintSpecialOfferSmallPanelBackFromMinimizeTime;
	bool hintSpecialOfferSmallCountDown;
	float hintSpecialOfferSmallCountDownTime;
	/// <summary>
	/// The small offer's countdown, in seconds of Time.deltaTime. Its progress image drains from
	/// full to empty over this time.
	/// </summary>
	float hintSpecialOfferSmallCountDownTimeMax = 20;
	bool powerUpSpecialOfferPanelShowing;
	int powerUpSpecialOfferPanelShowingTime;
	bool powerUpSpecialOfferPanelHiding;
	int powerUpSpecialOfferPanelHidingTime;
	bool vipPanelShowing;
	int vipPanelShowingTime;
	bool vipPanelHiding;
	float vipPanelHidingTime;
	[HideInInspector]
	public bool unlockWorldIsOpen;
	[HideInInspector]
	public bool unlockInstrumentsIsOpen;
	public bool hintTutorialAnim;
	int hintTutorialTime;
	public GameObject hintTutPanel;
	public Text hintCountText;
	public GameObject shopButton;
	public GameObject hintTutText1;
	public GameObject hintTutText2;
	/// <summary>
	/// Current step of the hint tutorial, from -1 to 5. Public so other code can read how far the
	/// tutorial has gone.
	/// </summary>
	public int hintAnimStepCounter;
	List<Button> menuChildren;
	/// <summary>
	/// Resting local positions of the hint button and its count, captured in Start. The hidden pose
	/// is this position plus 400, and every show or hide animation moves exactly 400 between the
	/// two.
	/// </summary>
	Vector3 hintButtonInitial;
	Vector3 hintTextInitial;
	public GameObject hintLinePrefab;
	public RectTransform canvas;

	/// <summary>
	/// One entry per board block while a tutorial reset runs. Each entry carries its own shrink and
	/// grow flags.
	/// </summary>
	List<TutorialBlock> tutorialBlocks = new List<TutorialBlock>();
	float tutorialResetDelay = 0.12f;
	/// <summary>
	/// Scale change per frame during a tutorial reset, so a block shrinks from 1 to 0 in 10 frames
	/// and grows back in 10.
	/// </summary>
	float tutorialResetSpeed = 0.1f;
	/// <summary>
	/// Whether the hint button is at its resting pose or moving there. The four show/hide
	/// hint-button methods use it to skip calls that would repeat the current state.
	/// </summary>
	bool hintIsVisible = true;

	public GameObject CanvasFastModeEffect;
	public RectTransform CanvasFastMode;
	public RectTransform FastModePlayBtn;
	public RectTransform FastModePowerUpBtn;
	public RectTransform CanvasFastModeCalibrations;
	public RectTransform CanvasFastModeCountDown;
	public RectTransform CanvasFastModeInGame;
	public RectTransform CanvasRevive;
	/// <summary>
	/// Found again at the start of each countdown, under the countdown canvas's first child.
	/// </summary>
	Text CountDownText;

	public FastModeController fastModeController;

	public RectTransform pnlWorld;
	public bool isTutorialReseting = false;
	public Text txtTutorial;
	public Text txtHint;
	/// <summary>
	/// Resting y of the try-again hint text, restored before each tutorial reset plays the text
	/// again.
	/// </summary>
	float txtHintInitialY;
	public bool blockCountTutorial;
	public Image blockCountTutorialShadowImage;
	bool blockCountTutorialEnd;
	bool hintButtonShowing;
	int hintButtonShowTime;
	bool hintButtonHiding;
	int hintButtonHideTime;

	bool countDownAnim = false;

	public Text fastLevelUpText;
    bool fastLevelUpAnim = true;
    /// <summary>
    /// Elapsed seconds of the level-up text effect. The effect lasts fastLevelUpMaxTime, and
    /// position is lerped by elapsed over max.
    /// </summary>
    float fastLevelUpTime = 0;
	float fastLevelUpMaxTime = 1f;
	Vector2 fastLevelUpTextDestination = new Vector2(0, 50);
	Vector2 fastLevelUpTextSource = new Vector2(0, 0);

	bool fastBoardEntranceAnim = false;
    /// <summary>
    /// The fast-board entrance accumulates deltaTime into this multiplier and then adds the
    /// multiplier to the time, so progress speeds up roughly quadratically instead of moving
    /// linearly.
    /// </summary>
    float fastBoardEntranceTimeMultiplier = 0;
    float fastBoardEntranceTime = 0;
	float fastBoardEntranceMaxTime = 3.2f;
	Transform fastBoardTransform;
    Vector2 fastBoardInitialPosition;
    Vector2 fastBoardTargetPosition;

    bool hideWithScaleAnim;
    /// <summary>
    /// Same accelerating scheme as the board entrance. At 30 fps the time after n frames is about
    /// n(n+1)/60, so reaching 2.1 takes about 11 frames.
    /// </summary>
    float hideWithScaleTimeMultiplier = 0;
    float hideWithScaleAnimTime = 0;
	float hideWithScaleAnimMaxTime = 2.1f;
    /// <summary>
    /// Only one target can hide at a time. A second HideWithScaleAnim call redirects the running
    /// animation to the new target.
    /// </summary>
    RectTransform hideWithScaleTargetTransform;

    bool showWithScaleAnim;
    float showWithScaleTimeMultiplier = 0;
    float showWithScaleAnimTime = 0;
	float showWithScaleAnimMaxTime = 2.1f;
    /// <summary>
    /// As with hiding, a new ShowWithScaleAnim call replaces the target that is being scaled up.
    /// </summary>
    RectTransform showWithScaleTargetTransform;

    bool YesReviveBtnTimerAnimation = false;
	public bool NoReviveBtnTimerAnimation = false;

	public GameObject unlockParticlePrefab;
	public Sprite WorldBtnLockImage;
	public Sprite WorldBtnPlayImage;
	public GameObject swipeGuide;
	public GameObject ahsantObject;
	/// <summary>
	/// Which description ShowUnlockDescPanel last showed. The value 2 makes the panel open the
	/// instrument guide once it has finished hiding.
	/// </summary>
	int descShown;
	public bool panFluteIsUnlocking;
	#endregion

	/// <summary>
	/// Fetched in Start. WinAnimationStart delegates entirely to this component.
	/// </summary>
	WinAnimations winAnimations;

	#region UnityMethods
    // Use this for initialization
    void Start()
    {
        // Any exception stops the rest of Start and is reported, so a failed world lookup below
        // also skips the swipe guide, the exit canvas reset and the winAnimations lookup.
        try
        {
			// Many animations below count frames rather than seconds, so their durations depend on
			// this cap. At 30 fps, 20 frames is about 0.67 s.
			Application.targetFrameRate = 30;
			// Captured before any animation moves these objects, so later resets have fixed
			// resting positions to return to.
			txtHintInitialY = txtHint.transform.localPosition.y;
			hintTextInitial = hintCountText.GetComponent<RectTransform>().localPosition;
			hintButtonInitial = HintButton.GetComponent<RectTransform>().localPosition;
			// One over aspect is height over width. A 1080 x 2340 portrait screen gives about 2.17
			// and takes this branch, while 1080 x 1920 gives about 1.78 and does not.
			if (1f / Utility.Get_CameraMain().aspect > 1.8f)
			{
				cameraSpecial.gameObject.SetActive(true);
				// For aspect 0.4615 this gives 120 / (1.8 * 0.4615), about 144.4. The size grows
				// as the screen gets relatively taller.
				cameraSpecial.GetComponent<ViewportHandlerUnityObject>().UnitsSize = 120 / (1.8f * Utility.Get_CameraMain().aspect);
				// The two cameras split the layers through their culling bitmasks. The values are
				// used as given, and the main camera gets a different mask in each branch.
				cameraSpecial.GetComponent<Camera>().cullingMask = 288;
				Utility.Get_CameraMain().cullingMask = 535;

				// Makes the block-count shake rotate the special camera, the one that is enabled
				// on tall screens.
				cameraMain = cameraSpecial;

				// The UI canvas renders through the same camera as the scene, so it follows the
				// special camera when that camera is in use.
				canvas.GetComponent<Canvas>().worldCamera = cameraSpecial.GetComponent<Camera>();
				specialCamActive = true;
			}
			else
			{
				cameraSpecial.gameObject.SetActive(false);
				Utility.Get_CameraMain().cullingMask = 823;
				cameraMain = Utility.Get_CameraMain().gameObject.transform;

				specialCamActive = false;
			}
			// If no world matches the saved progress, Find returns null and reading ArtID throws.
			// The catch below then reports the error.
			int wprogress = DataStoredOnDevice.GameData.WorldProgress;
			this.LoadWorldArt(wprogress, WorldController.WorldBank.Worlds.Find(
				delegate(Entities.World w)
				{
					return w.ID == wprogress;
				}
			).ArtID);
			// The swipe guide shows only in world 1, once more than 15 of its levels are done, and
			// while the saved preference key is still at its default of 1.
			if (Common.Progress.GetProgressInWorld(1) > 15 && PlayerPrefs.GetInt("SwipeGuideShow", 1) == 1 && WorldController.currentWorld.ID == 1)
			{
				ShowSwipeGuide();

			}
			canvasExit.SetActive(false);
			winAnimations = GetComponent<WinAnimations>();
        }
        catch (Exception iex)
        {
            // Each catch sends its own coded prefix with the exception message, so a report shows
            // which block failed.
            errorController.SubmitError("AC120:" + iex.Message, false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each region below is an independent state machine gated by its own flag. Almost all of
        // them also require Time.deltaTime < 0.1, so on a frame slower than 10 fps they pause
        // instead of jumping ahead. Step sizes are per frame, so speeds follow the frame rate.
        try
        {
			#region blockCountAnim

			// Shake used when the block count runs out. The counter scales by plus or minus the
			// step every frame, flipping every 0.2 s, while the camera rolls and flips every 0.1
			// s. With a step of 0.06 at 30 fps, the counter grows by about 0.36 over six frames
			// and then shrinks back. After 0.4 s everything is reset.
			if (blockCountAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					blockCountAnimTime += Time.deltaTime;
					blockCountAnimTimeTemp += Time.deltaTime;
					cameraAnimTimeTemp += Time.deltaTime;
					if (blockCountAnimTimeTemp > 0.2f)
					{
						blockCountAnimSclaeFactor *= -1;
						blockCountAnimTimeTemp = 0f;
					}
					if (cameraAnimTimeTemp > 0.1f)
					{
						cameraAnimRotationFactor *= -1;
						cameraAnimTimeTemp = 0f;
					}
					if (blockCountAnimTime < 0.4f)
					{
						// World 1 uses a different block-count widget, so every block-count
						// animation picks blockCountNew there and blockCount elsewhere.
						if (GameController.currentWorldID == 1)
						{
							if (blockCountNew)
							{
								blockCountNew.localScale = new Vector3(blockCountNew.localScale.x + blockCountAnimSclaeFactor, blockCountNew.localScale.y + blockCountAnimSclaeFactor, blockCountNew.localScale.z);
								cameraMain.Rotate(new Vector3(0f, 0f, cameraAnimRotationFactor));
							}
						}
						else
						{
							if (blockCount)
							{
								blockCount.localScale = new Vector3(blockCount.localScale.x + blockCountAnimSclaeFactor, blockCount.localScale.y + blockCountAnimSclaeFactor, blockCount.localScale.z);
								cameraMain.Rotate(new Vector3(0f, 0f, cameraAnimRotationFactor));
							}
						}
					}
					else
					{
						// Setting rotation and scale back exactly removes any drift left by the
						// frame-count-based oscillation.
						blockCountAnim = false;
						cameraMain.rotation = Quaternion.identity;

						if (GameController.currentWorldID == 1)
							blockCountNew.localScale = Vector3.one;
						else
							blockCount.localScale = Vector3.one;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC503:" + iex.Message, false);
				}
			}

			#endregion

			#region WrongHint
			// Each shown wrong-move marker rocks its block's layers by 1 degree per frame,
			// reversing every 20 frames. Because ShowHintWrong starts hintTime at 10, the first
			// reversal comes after 10 frames, so the block swings about 10 degrees either side of
			// rest.
			if (wrongHintObjects != null)
            {
                if (wrongHintObjects.Count > 0)
                {
                    try
                    {
                        for (var i = 0; i < wrongHintObjects.Count; i++)
                        {
                            if (wrongHintObjects[i].hintShowing)
                            {
                                wrongHintObjects[i].hintTime++;
                                if (wrongHintObjects[i].hintTime % 20 == 0)
                                {
                                    wrongHintObjects[i].Sign = !wrongHintObjects[i].Sign;
                                }
                                if (wrongHintObjects[i].Sign)
                                {
                                    if (wrongHintObjects[i].attachedObject.layer1GameObject)
                                    {
                                        wrongHintObjects[i].attachedObject.layer1GameObject.transform.Rotate(Vector3.forward);
                                    }

                                    if (wrongHintObjects[i].attachedObject.layer2GameObject)
                                    {
                                        wrongHintObjects[i].attachedObject.layer2GameObject.transform.Rotate(Vector3.forward);
                                    }

                                    if (wrongHintObjects[i].attachedObject.layer3GameObject)
                                    {
                                        wrongHintObjects[i].attachedObject.layer3GameObject.transform.Rotate(Vector3.forward);
                                    }
                                }
                                else
                                {
                                    if (wrongHintObjects[i].attachedObject.layer1GameObject)
                                    {
                                        wrongHintObjects[i].attachedObject.layer1GameObject.transform.Rotate(Vector3.back);
                                    }

                                    if (wrongHintObjects[i].attachedObject.layer2GameObject)
                                    {
                                        wrongHintObjects[i].attachedObject.layer2GameObject.transform.Rotate(Vector3.back);
                                    }

                                    if (wrongHintObjects[i].attachedObject.layer3GameObject)
                                    {
                                        wrongHintObjects[i].attachedObject.layer3GameObject.transform.Rotate(Vector3.back);
                                    }
                                }
                            }
                        }

                        // Entries flagged by HideHintWrong are straightened back to rest rotation
                        // here and then dropped from the list.
                        for (var i = 0; i < wrongHintObjects.Count; i++)
                        {
                            if (wrongHintObjects[i].IsRemoved)
                            {
                                wrongHintObjects[i].hintShowing = false;
                                wrongHintObjects[i].hintTime = 10;
                                wrongHintObjects[i].attachedObject.layer1GameObject.transform.rotation = Quaternion.identity;
                                if (wrongHintObjects[i].attachedObject.layer2GameObject != null)
                                {
                                    wrongHintObjects[i].attachedObject.layer2GameObject.transform.rotation = Quaternion.identity;
                                }

                                if (wrongHintObjects[i].attachedObject.layer3GameObject != null)
                                {
                                    wrongHintObjects[i].attachedObject.layer3GameObject.transform.rotation = Quaternion.identity;
                                }

                                wrongHintObjects.RemoveAt(i);
                            }
                        }

                    }
                    catch (Exception iex)
                    {
                        errorController.SubmitError("AC557:" + iex.Message, false);
                    }
                }
            }
			#endregion

			#region Hints not placed

			// Rocks the placed block's layers together with the not-placed block's base layer, so
			// the pair visibly moves as one. The direction flips every 20 frames, and the counter
			// wraps from 80 back to 0. Nothing moves unless the placed block has a second layer
			// and the not-placed block has a base layer.
			if (notPlacedHintObjects != null)
			{
				if (notPlacedHintObjects.Count > 0)
				{
					try
					{
						for (var i = 0; i < notPlacedHintObjects.Count; i++)
						{
							if (notPlacedHintObjects[i].notPlacedHintShowing)
							{
								notPlacedHintObjects[i].notPlacedHintTime++;

								if (notPlacedHintObjects[i].notPlacedHintTime % 20 == 0)
								{
									notPlacedHintObjects[i].Sign = !notPlacedHintObjects[i].Sign;
									if (notPlacedHintObjects[i].notPlacedHintTime == 80)
									{
										notPlacedHintObjects[i].notPlacedHintTime = 0;
									}
								}
								if (notPlacedHintObjects[i].Sign)
								{
									if (notPlacedHintObjects[i].hintBlockPlaced.layer2GameObject && notPlacedHintObjects[i].hintBlockNotPlaced.layer1GameObject)
									{
										notPlacedHintObjects[i].hintBlockPlaced.layer1GameObject.transform.Rotate(Vector3.forward);
										notPlacedHintObjects[i].hintBlockPlaced.layer2GameObject.transform.Rotate(Vector3.forward);
										if (notPlacedHintObjects[i].hintBlockPlaced.layer3GameObject)
										{
											notPlacedHintObjects[i].hintBlockPlaced.layer3GameObject.transform.Rotate(Vector3.forward);
										}
										notPlacedHintObjects[i].hintBlockNotPlaced.layer1GameObject.transform.Rotate(Vector3.forward);
									}
								}
								else
								{
									if (notPlacedHintObjects[i].hintBlockPlaced.layer2GameObject && notPlacedHintObjects[i].hintBlockNotPlaced.layer1GameObject)
									{
										notPlacedHintObjects[i].hintBlockPlaced.layer1GameObject.transform.Rotate(Vector3.back);
										notPlacedHintObjects[i].hintBlockPlaced.layer2GameObject.transform.Rotate(Vector3.back);
                                        if (notPlacedHintObjects[i].hintBlockPlaced.layer3GameObject)
                                        {
                                            notPlacedHintObjects[i].hintBlockPlaced.layer3GameObject.transform.Rotate(Vector3.back);
                                        }
										notPlacedHintObjects[i].hintBlockNotPlaced.layer1GameObject.transform.Rotate(Vector3.back);
									}
								}
							}
						}
					}
					catch (Exception iex)
					{
						errorController.SubmitError("AC630:" + iex.Message, false);
					}

				}
			}
			#endregion

			#region winAnim
			// End-of-level fade. The mirrors fade by 0.035 alpha per frame, and the win sprites
			// fade and grow at rates chosen by level type, instrument and world intensity. A tap
			// triples the rates.
			if (winAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					winAnimTime += winAnimScaleFactor;
					if (Input.GetMouseButtonDown(0))
					{
						winAnimScaleFactor = 3;
					}

					// The fade finishes either when its time runs out or when both the mirrors and
					// the blocks have reached zero alpha, whichever comes first.
					if (winAnimTime >= winAnimMaxTime || (isBAnimsInvivsible && isMirrorsInvivsible))
					{
						for (var i = 0; i < GameController.board.MirrorList.Count; i++) // Mirros becoming transparent 
						{
							if (GameController.board.MirrorList[i].gameObject.activeSelf)
							{
								GameController.board.MirrorList[i].spriteRenderer.color = transparentWinAnim;
							}
						}

						// With no next step the level is over: the win sprites are made invisible
						// at once and their objects are destroyed over the following frames.
						if (!winHasNextStep)
						{
							for (int i = 0; i < winAnimSpriteRendererList.Count; i++)
							{
								winAnimSpriteRendererList[i].color = transparentWinAnim;
							}

							StartCoroutine(WinAnimaionEndPerformance());
						}

						// A factor other than 1 means the player tapped during the fade, and that
						// is passed on as the fast-click flag.
						if (winAnimScaleFactor != 1)
						{
							WinAnimationEnd(true);
						}
						else
						{
							WinAnimationEnd(false);
						}
					}
					else
					{

						// Every active mirror gets the reference mirror's alpha minus 0.035.
						// Starting from 1, they reach zero after about 29 frames.
						newColorWinAnim = new Color(1, 1, 1, mirrorIndexWinAnim.spriteRenderer.color.a - 0.035f);
						for (var i = 0; i < GameController.board.MirrorList.Count; i++)
						{ // Mirros becoming transparent 
							if (GameController.board.MirrorList[i].gameObject.activeSelf)
							{
								GameController.board.MirrorList[i].spriteRenderer.color = newColorWinAnim;
							}
						}

						if (mirrorIndexWinAnim.spriteRenderer.color.a <= 0f && !winHasNextStep)
						{
							isMirrorsInvivsible = true;
						}
						// The block fade only runs on a final step. Intermediate steps fade just
						// the mirrors.
						if (!winHasNextStep)
						{
							// Every sprite gets the first sprite's alpha minus one step, scaled by
							// the tap factor. For example, a non-P level on an instrument other
							// than 2 at intensity 2 loses 0.015 per frame, about 67 frames at
							// factor 1 and 23 at factor 3. Its scale grows 0.08 per frame.
							if (winIsP)
							{
								if (DataStoredOnDevice.GameData.Instrument == 2)
								{
									newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.003f * winAnimScaleFactor);
									newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.005f * winAnimScaleFactor);
									newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.012f * winAnimScaleFactor);

									newTransformWinAnim = new Vector3(winAnimTransformList[0].transform.localScale.x + 0.06f * winAnimScaleFactor, winAnimTransformList[0].transform.localScale.y + 0.06f * winAnimScaleFactor, 1f);
								}
								else
								{
									newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.005f * winAnimScaleFactor);
									newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.008f * winAnimScaleFactor);
									newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.02f * winAnimScaleFactor);

									newTransformWinAnim = new Vector3(winAnimTransformList[0].transform.localScale.x + 0.08f * winAnimScaleFactor, winAnimTransformList[0].transform.localScale.y + 0.08f * winAnimScaleFactor, 1f);
								}

								for (var i = 0; i < winAnimSpriteRendererList.Count; i++)
								{
									// Intensity 1 to 3 selects the slowest to fastest alpha step
									// computed above. Any other value uses the slowest.
									switch (currentWorldIntesity)
									{
										case 1:
											winAnimSpriteRendererList[i].color = newColorBlock1WinAnim;
											break;
										case 2:
											winAnimSpriteRendererList[i].color = newColorBlock2WinAnim;
											break;
										case 3:
											winAnimSpriteRendererList[i].color = newColorBlock3WinAnim;
											break;
										default:
											winAnimSpriteRendererList[i].color = newColorBlock1WinAnim;
											break;
									}

									winAnimTransformList[i].transform.localScale = newTransformWinAnim;
								}
							}
							else
							{
								if (DataStoredOnDevice.GameData.Instrument == 2)
								{
									newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.007f * winAnimScaleFactor);
									newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.011f * winAnimScaleFactor);
									newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.015f * winAnimScaleFactor);

									newTransformWinAnim = new Vector3(winAnimTransformList[0].transform.localScale.x + 0.06f * winAnimScaleFactor, winAnimTransformList[0].transform.localScale.y + 0.06f * winAnimScaleFactor, 1f);
								}
								else
								{
									newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.011f * winAnimScaleFactor);
									newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.015f * winAnimScaleFactor);
									newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, winAnimSpriteRendererList[0].color.a - 0.019f * winAnimScaleFactor);

									newTransformWinAnim = new Vector3(winAnimTransformList[0].transform.localScale.x + 0.08f * winAnimScaleFactor, winAnimTransformList[0].transform.localScale.y + 0.08f * winAnimScaleFactor, 1f);
								}

								for (var i = 0; i < winAnimSpriteRendererList.Count; i++)
								{
									switch (currentWorldIntesity)
									{
										case 1:
											winAnimSpriteRendererList[i].color = newColorBlock1WinAnim;
											break;
										case 2:
											winAnimSpriteRendererList[i].color = newColorBlock2WinAnim;
											break;
										case 3:
											winAnimSpriteRendererList[i].color = newColorBlock3WinAnim;
											break;
										default:
											winAnimSpriteRendererList[i].color = newColorBlock1WinAnim;
											break;
									}

									winAnimTransformList[i].transform.localScale = newTransformWinAnim;
								}
							}
							// Only the first sprite is checked, since all sprites share its alpha.
							// An empty list makes the index throw, and the catch below reports it.
							if (winAnimSpriteRendererList[0].color.a <= 0f)
							{
								isBAnimsInvivsible = true;
							}
						}
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC678:" + iex.Message, false);
				}
			}

			#endregion

			#region UserStuck
			// Pulses the hint button while the player is stuck. It grows by 0.01 on each of 19
			// frames, then on the 20th frame the direction flips with no scaling. Starting from 1,
			// the scale therefore swings between 1.00 and 1.19 over 40 frames. The two-argument
			// Vector3 sets z to 0.
			if (stuckAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					stuckAnimTime++;
					if (stuckAnimTime > 19)
					{
						stuckAnimTime = 0;
						stuckAnimSign *= -1;
					}
					else
					{
						HintButton.localScale = new Vector3(HintButton.localScale.x + 0.01f * stuckAnimSign, HintButton.localScale.y + 0.01f * stuckAnimSign);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC826:" + iex.Message, false);
				}

			}
			#endregion

			#region Menu
			// Opening swings the buttons around the circle. The angle argument falls by 10 per
			// frame until the counter passes 180, so opening takes 19 frames.
			if (menuOpeningAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					menuOpeningTime += 10;
					if (menuOpeningTime > 180)
					{
						isMenuOpen = true;
						menuOpeningAnim = false;
					}
					else
					{
						for (var i = 0; i < menuChilds.Count; i++)
						{
							// (i + 1) * 210 / (n + 1) is integer arithmetic. With 4 buttons the
							// offsets are 42, 84, 126 and 168, so the first button starts at 207
							// and ends at 27.
							menuChilds[i].localPosition = Graphics.UtilitiesCurves.GetCircle(0, -70, menuRadius, 165 + (i + 1) * (210) / (menuChilds.Count + 1) - menuOpeningTime);
							// Buttons that swing below y = -100 are made transparent, so they
							// appear only on the visible arc.
							if (menuChilds[i].localPosition.y < -100f)
							{
								menuChilds[i].gameObject.GetComponent<Image>().color = transparentWinAnim;
							}
							else
							{
								menuChilds[i].gameObject.GetComponent<Image>().color = Color.white;
							}
						}
						if (WorldController.enabled)
						{
							// The final step runs at a counter of 180, so the world panel ends at
							// scale 0 and the board ends at 1 - 180/1000 = 0.82. The closing
							// branch starts from those values.
							float scale = (1f - (float)menuOpeningTime / 180f);
							pnlWorld.localScale = new Vector3(scale, scale);
						}
						if (GameController.enabled)
						{
							float scale = (1f - (float)menuOpeningTime / 1000f);
							GameController.boardParent.localScale = new Vector3(scale, scale);
						}
						if (fastModeController.enabled && fastModeController.FastModeState == FastMode.FastModeState.TutScreen)
						{
							float scale = (1f - (float)menuOpeningTime / 1000);
							pnlFastMode.localScale = new Vector3(scale, scale);
						}
						// The hint tutorial keeps its own backdrop, so the menu does not darken
						// the screen while it runs.
						if (!hintTutorialAnim)
						{
							if (fastModeController.enabled && fastModeController.FastModeState == FastMode.FastModeState.InGame)
							{
								// The dim backdrop reaches alpha 1 during fast-mode play and
								// 180/500 = 0.36 everywhere else. The closing branch fades from
								// these same two values.
								pnlMenuImage.color = new Color(0, 0, 0, (float)menuOpeningTime / 180);
							}
							else
							{
								pnlMenuImage.color = new Color(0, 0, 0, (float)menuOpeningTime / 500);
							}
						}
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC841:" + iex.Message, false);
				}

			}
			// Closing continues around the circle from where opening stopped, since 165 - 180 =
			// -15, and the scales and dimming run backwards over the same 19 frames.
			if (menuClosingAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					menuClosingTime += 10;
					if (menuClosingTime > 180)
					{
						menuClosingAnim = false;
						isMenuOpen = false;
						// Deactivating every menu button here means the next OpenMenu only
						// collects buttons that have been re-enabled since.
						canvasMenu.SetActive(false);

						for (int i = 0; i < menuUIGlobalController.menuButtonsParent.childCount; i++)
						{
							menuUIGlobalController.menuButtonsParent.GetChild(i).gameObject.SetActive(false);
						}
					}
					else
					{
						for (var i = 0; i < menuChilds.Count; i++)
						{
							menuChilds[i].localPosition = Graphics.UtilitiesCurves.GetCircle(0, -70, menuRadius, -15 + (i + 1) * (210) / (menuChilds.Count + 1) - menuClosingTime);
							if (menuChilds[i].localPosition.y < -100f)
							{
								menuChilds[i].gameObject.GetComponent<Image>().color = transparentWinAnim;
							}
							else
							{
								menuChilds[i].gameObject.GetComponent<Image>().color = Color.white;
							}
						}
						if (WorldController.enabled)
						{
							float scale = (0 + (float)menuClosingTime / 180f);
							pnlWorld.localScale = new Vector3(scale, scale);
						}
						// The board is rescaled only if it is not already at exactly 1, so closing
						// does not disturb a board that the menu never shrank.
						if (GameController.enabled && GameController.boardParent.localScale.x != 1)
						{
							float scale = (0.82f + ((float)menuClosingTime / 1000));
							GameController.boardParent.localScale = new Vector3(scale, scale);
						}
						if (fastModeController.enabled && fastModeController.FastModeState == FastMode.FastModeState.TutScreen)
						{
							float scale = (0.82f + (float)menuClosingTime / 1000);
							pnlFastMode.localScale = new Vector3(scale, scale);
						}
						if (fastModeController.enabled && fastModeController.FastModeState == FastMode.FastModeState.InGame)
						{
							pnlMenuImage.color = new Color(0, 0, 0, 1f - (float)menuClosingTime / 180);
						}
						else
						{
							pnlMenuImage.color = new Color(0, 0, 0, 0.36f - (float)menuClosingTime / 500);
						}
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC900:" + iex.Message, false);
				}

			}
			#endregion

			#region ExitPanel
			// Every slide-in panel follows this pattern. ShowExitPanel starts it at y = 2320.
			// Sixteen frames move it down 150 each, 2400 in total, to y = -80. Four frames then
			// move it up 20 each, back to y = 0. The counter passes 2000 on the 21st frame, which
			// ends the show.
			if (exitPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					exitPanelShowingTime += moveX;
					if (exitPanelShowingTime > 2000)
					{
						exitPanelShowing = false;
					}
					else if (exitPanelShowingTime > 1600)
					{
						pnlExitBG.localPosition = new Vector3(0, pnlExitBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlExitBG.localPosition = new Vector3(0, pnlExitBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC964:" + iex.Message, false);
				}

			}
			// Hiding mirrors the show. Four frames lift the panel by 20 each to y = 80, then
			// sixteen frames drop it by 150 each to y = -2320, off the bottom of the screen. Only
			// after that is the canvas deactivated and the open flag cleared.
			if (exitPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					exitPanelHidingTime += moveX;
					if (exitPanelHidingTime > 2000)
					{
						exitPanelHiding = false;
						canvasExit.SetActive(false);
						panelIsOpen = false;
					}
					else if (exitPanelHidingTime > 400)
					{
						pnlExitBG.localPosition = new Vector3(0, pnlExitBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlExitBG.localPosition = new Vector3(0, pnlExitBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC983:" + iex.Message, false);
				}

			}
			#endregion

			#region MessageBox
			// The message box tracks messageBoxIsOpen instead of panelIsOpen, so showing or hiding
			// it leaves the shared panel flag as it is.
			if (messageBoxPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					messageBoxPanelShowingTime += moveX;
					if (messageBoxPanelShowingTime > 2000)
					{
						messageBoxPanelShowing = false;
					}
					else if (messageBoxPanelShowingTime > 1600)
					{
						pnlMessageBoxBG.localPosition = new Vector3(0, pnlMessageBoxBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlMessageBoxBG.localPosition = new Vector3(0, pnlMessageBoxBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1004:" + iex.Message, false);
				}

			}
			if (messageBoxPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					messageBoxPanelHidingTime += moveX;
					if (messageBoxPanelHidingTime > 2000)
					{
						messageBoxPanelHiding = false;
						canvasMessageBox.SetActive(false);
						messageBoxIsOpen = false;
					}
					else if (messageBoxPanelHidingTime > 400)
					{
						pnlMessageBoxBG.localPosition = new Vector3(0, pnlMessageBoxBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlMessageBoxBG.localPosition = new Vector3(0, pnlMessageBoxBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1023:" + iex.Message, false);
				}

			}
			#endregion

			#region RatePanel
			// Same slide as the exit panel, applied to the rate panel.
			if (ratePanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					ratePanelShowingTime += moveX;
					if (ratePanelShowingTime > 2000)
					{
						ratePanelShowing = false;
					}
					else if (ratePanelShowingTime > 1600)
					{
						pnlRateBG.localPosition = new Vector3(0, pnlRateBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlRateBG.localPosition = new Vector3(0, pnlRateBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1045:" + iex.Message, false);
				}

			}
			if (ratePanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					ratePanelHidingTime += moveX;
					if (ratePanelHidingTime > 2000)
					{
						ratePanelHiding = false;
						canvasRate.SetActive(false);
						panelIsOpen = false;
					}
					else if (ratePanelHidingTime > 400)
					{
						pnlRateBG.localPosition = new Vector3(0, pnlRateBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlRateBG.localPosition = new Vector3(0, pnlRateBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1064:" + iex.Message, false);
				}

			}
			#endregion

			#region UnlockThis
			// Same slide, applied to the unlock-this-world panel. Finishing the hide also clears
			// unlockWorldIsOpen.
			if (unlockThisPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockThisPanelShowingTime += moveX;
					if (unlockThisPanelShowingTime > 2000)
					{
						unlockThisPanelShowing = false;
					}
					else if (unlockThisPanelShowingTime > 1600)
					{
						pnlUnlockThisBG.localPosition = new Vector3(0, pnlUnlockThisBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlUnlockThisBG.localPosition = new Vector3(0, pnlUnlockThisBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1085:" + iex.Message, false);
				}

			}
			if (unlockThisPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockThisPanelHidingTime += moveX;
					if (unlockThisPanelHidingTime > 2000)
					{
						unlockThisPanelHiding = false;
						canvasUnlockThis.SetActive(false);
						panelIsOpen = false;
						unlockWorldIsOpen = false;
					}
					else if (unlockThisPanelHidingTime > 400)
					{
						pnlUnlockThisBG.localPosition = new Vector3(0, pnlUnlockThisBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlUnlockThisBG.localPosition = new Vector3(0, pnlUnlockThisBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1104:" + iex.Message, false);
				}

			}
			#endregion

			#region UnlockAll
			// Same slide, applied to the unlock-all-worlds panel. Its hide clears
			// unlockWorldIsOpen as well.
			if (unlockAllPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockAllPanelShowingTime += moveX;
					if (unlockAllPanelShowingTime > 2000)
					{
						unlockAllPanelShowing = false;
					}
					else if (unlockAllPanelShowingTime > 1600)
					{
						pnlUnlockAllBG.localPosition = new Vector3(0, pnlUnlockAllBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlUnlockAllBG.localPosition = new Vector3(0, pnlUnlockAllBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1125:" + iex.Message, false);
				}

			}
			if (unlockAllPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockAllPanelHidingTime += moveX;
					if (unlockAllPanelHidingTime > 2000)
					{
						unlockAllPanelHiding = false;
						canvasUnlockAll.SetActive(false);
						panelIsOpen = false;
						unlockWorldIsOpen = false;
					}
					else if (unlockAllPanelHidingTime > 400)
					{
						pnlUnlockAllBG.localPosition = new Vector3(0, pnlUnlockAllBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlUnlockAllBG.localPosition = new Vector3(0, pnlUnlockAllBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1146:" + iex.Message, false);
				}

			}
			#endregion

			#region UnlockDesc
			// Same slide, applied to the unlock-description panel.
			if (unlockDescPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockDescPanelShowingTime += moveX;
					if (unlockDescPanelShowingTime > 2000)
					{
						unlockDescPanelShowing = false;
					}
					else if (unlockDescPanelShowingTime > 1600)
					{
						pnlUnlockDescBG.localPosition = new Vector3(0, pnlUnlockDescBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlUnlockDescBG.localPosition = new Vector3(0, pnlUnlockDescBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1167:" + iex.Message, false);
				}

			}
			if (unlockDescPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockDescPanelHidingTime += moveX;
					if (unlockDescPanelHidingTime > 2000)
					{
						unlockDescPanelHiding = false;
						canvasUnlockDesc.SetActive(false);
						panelIsOpen = false;
						// Description 2 is followed by the instrument guide panel, which opens
						// only after this panel has fully left the screen.
						if (descShown == 2)
						{
							GameController.instrumentController.GuidePanel.SetActive(true);
						}
					}
					else if (unlockDescPanelHidingTime > 400)
					{
						pnlUnlockDescBG.localPosition = new Vector3(0, pnlUnlockDescBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlUnlockDescBG.localPosition = new Vector3(0, pnlUnlockDescBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1186:" + iex.Message, false);
				}

			}
			#endregion

			#region UnlockInstrumentLargePanel

			// Same slide, applied to the large instrument-details panel. Its hide clears
			// unlockInstrumentsIsOpen.
			if (unlockInstrumentLargePanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockInstrumentLargePanelShowingTime += moveX;
					if (unlockInstrumentLargePanelShowingTime > 2000)
					{
						unlockInstrumentLargePanelShowing = false;
					}
					else if (unlockInstrumentLargePanelShowingTime > 1600)
					{
						pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailLargeBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailLargeBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2167:" + iex.Message, false);
				}

			}
			if (unlockInstrumentLargePanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockInstrumentLargePanelHidingTime += moveX;
					if (unlockInstrumentLargePanelHidingTime > 2000)
					{
						unlockInstrumentLargePanelHiding = false;
						canvasUnlockInstrumentDetailLarge.SetActive(false);
						panelIsOpen = false;
						unlockInstrumentsIsOpen = false;
					}
					else if (unlockInstrumentLargePanelHidingTime > 400)
					{
						pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailLargeBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailLargeBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2186:" + iex.Message, false);
				}

			}
			#endregion

			#region UnlockInstrumentSmallPanel

			// Same slide, applied to the small instrument-details panel. Its hide clears
			// unlockInstrumentsIsOpen as well.
			if (unlockInstrumentSmallPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockInstrumentSmallPanelShowingTime += moveX;
					if (unlockInstrumentSmallPanelShowingTime > 2000)
					{
						unlockInstrumentSmallPanelShowing = false;
					}
					else if (unlockInstrumentSmallPanelShowingTime > 1600)
					{
						pnlUnlockInstrumentDetailSmallBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailSmallBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlUnlockInstrumentDetailSmallBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailSmallBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2168:" + iex.Message, false);
				}

			}
			if (unlockInstrumentSmallPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					unlockInstrumentSmallPanelHidingTime += moveX;
					if (unlockInstrumentSmallPanelHidingTime > 2000)
					{
						unlockInstrumentSmallPanelHiding = false;
						canvasUnlockInstrumentDetailSmall.SetActive(false);
						panelIsOpen = false;
						unlockInstrumentsIsOpen = false;
					}
					else if (unlockInstrumentSmallPanelHidingTime > 400)
					{
						pnlUnlockInstrumentDetailSmallBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailSmallBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlUnlockInstrumentDetailSmallBG.localPosition = new Vector3(0, pnlUnlockInstrumentDetailSmallBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2187:" + iex.Message, false);
				}

			}
			#endregion

			#region HintSpecialOfferLargePanel

			// Same slide, applied to the large hint special offer.
			if (hintSpecialOfferLargePanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					hintSpecialOfferLargePanelShowingTime += moveX;
					if (hintSpecialOfferLargePanelShowingTime > 2000)
					{
						hintSpecialOfferLargePanelShowing = false;
					}
					else if (hintSpecialOfferLargePanelShowingTime > 1600)
					{
						pnlHintSpecialOfferLargeBG.localPosition = new Vector3(0, pnlHintSpecialOfferLargeBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlHintSpecialOfferLargeBG.localPosition = new Vector3(0, pnlHintSpecialOfferLargeBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2167:" + iex.Message, false);
				}

			}
			if (hintSpecialOfferLargePanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					hintSpecialOfferLargePanelHidingTime += moveX;
					if (hintSpecialOfferLargePanelHidingTime > 2000)
					{
						hintSpecialOfferLargePanelHiding = false;
						canvasHintSpecialOfferLarge.SetActive(false);
						panelIsOpen = false;

						// The small offer starts sliding in only after the large one has gone, if
						// the caller asked for it when hiding.
						if (hintSpecialShouldShowSmallPanel)
						{
							ShowHintSpecialOfferSmall();
						}
					}
					else if (hintSpecialOfferLargePanelHidingTime > 400)
					{
						pnlHintSpecialOfferLargeBG.localPosition = new Vector3(0, pnlHintSpecialOfferLargeBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlHintSpecialOfferLargeBG.localPosition = new Vector3(0, pnlHintSpecialOfferLargeBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC3186:" + iex.Message, false);
				}

			}
			#endregion

			#region PowerUp Special Offer 

			// Same slide, applied to the power-up offer panel.
			if (powerUpSpecialOfferPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					powerUpSpecialOfferPanelShowingTime += moveX;
					if (powerUpSpecialOfferPanelShowingTime > 2000)
					{
						powerUpSpecialOfferPanelShowing = false;
					}
					else if (powerUpSpecialOfferPanelShowingTime > 1600)
					{
						pnlPowerUpSpecialOfferBG.localPosition = new Vector3(0, pnlPowerUpSpecialOfferBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlPowerUpSpecialOfferBG.localPosition = new Vector3(0, pnlPowerUpSpecialOfferBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2162317:" + iex.Message, false);
				}
			}
			if (powerUpSpecialOfferPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					powerUpSpecialOfferPanelHidingTime += moveX;
					if (powerUpSpecialOfferPanelHidingTime > 2000)
					{
						powerUpSpecialOfferPanelHiding = false;
						canvasPowerUpSpecialOffer.SetActive(false);
						panelIsOpen = false;
					}
					else if (powerUpSpecialOfferPanelHidingTime > 400)
					{
						pnlPowerUpSpecialOfferBG.localPosition = new Vector3(0, pnlPowerUpSpecialOfferBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlPowerUpSpecialOfferBG.localPosition = new Vector3(0, pnlPowerUpSpecialOfferBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC3181236:" + iex.Message, false);
				}

			}
			#endregion

			#region VIP Special Offer

			// Same slide, applied to the VIP panel.
			if (vipPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					vipPanelShowingTime += moveX;
					if (vipPanelShowingTime > 2000)
					{
						vipPanelShowing = false;
					}
					else if (vipPanelShowingTime > 1600)
					{
						pnlVIPBG.localPosition = new Vector3(0, pnlVIPBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlVIPBG.localPosition = new Vector3(0, pnlVIPBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC216231722:" + iex.Message, false);
				}

			}
			if (vipPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					vipPanelHidingTime += moveX;
					if (vipPanelHidingTime > 2000)
					{
						vipPanelHiding = false;
						canvasVIP.SetActive(false);
						panelIsOpen = false;
					}
					else if (vipPanelHidingTime > 400)
					{
						pnlVIPBG.localPosition = new Vector3(0, pnlVIPBG.localPosition.y - moveX * 1.5f);
					}
					else
					{
						pnlVIPBG.localPosition = new Vector3(0, pnlVIPBG.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC318123622:" + iex.Message, false);
				}

			}
			#endregion

			#region Cross Promo
			// Same slide, but it moves the cross-promotion image itself rather than a background
			// panel.
			if (crossPromoPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					crossPromoPanelShowingTime += moveX;
					if (crossPromoPanelShowingTime > 2000)
					{
						crossPromoPanelShowing = false;
					}
					else if (crossPromoPanelShowingTime > 1600)
					{
						crossPromoImage.localPosition = new Vector3(0, crossPromoImage.localPosition.y + moveX / 5);
					}
					else
					{
						crossPromoImage.localPosition = new Vector3(0, crossPromoImage.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1207:" + iex.Message, false);
				}
			}
			if (crossPromoPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					crossPromoPanelHidingTime += moveX;
					if (crossPromoPanelHidingTime > 2000)
					{
						crossPromoPanelHiding = false;
						canvasCrossPromo.SetActive(false);
						panelIsOpen = false;
					}
					else if (crossPromoPanelHidingTime > 400)
					{
						crossPromoImage.localPosition = new Vector3(0, crossPromoImage.localPosition.y - moveX * 1.5f);
					}
					else
					{
						crossPromoImage.localPosition = new Vector3(0, crossPromoImage.localPosition.y + moveX / 5);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1226:" + iex.Message, false);
				}
			}
			#endregion

			#region unlockChapterAnim
			// First stage of a chapter unlock. The finished chapter and its temporary copy slide
			// right by 7 per frame until the chapter reaches x = 0. The chapter is then snapped to
			// 0, given the finished sprite and the copy is destroyed. A 0.2 s delay starts the
			// second stage.
			if (unlockChapterAnimFirst && Time.deltaTime < 0.1f)
			{
				try
				{
					chapterDoneRect.localPosition = new Vector3(chapterDoneRect.localPosition.x + 7f, 0, 0);
					chapterTempDone.GetComponent<RectTransform>().localPosition = new Vector3(chapterTempDone.GetComponent<RectTransform>().localPosition.x + 7f, 0, 0);

					if (chapterDoneRect.localPosition.x >= 0)
					{
						chapterDoneRect.localPosition = Vector3.zero;
						chapterDoneImage.sprite = ChapterFinishedSprite;
						Destroy(chapterTempDone);
						unlockChapterAnimFirst = false;
						StartCoroutine(UnlockChpaterDelay());
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1247:" + iex.Message, false);
				}

			}
			// Second stage: the next chapter slides in the same way and gets the play sprite. This
			// is where the unlock sequence releases isAnimating and isUnlocking.
			if (unlockChapterAnimSecond && Time.deltaTime < 0.1f)
			{
				try
				{
					chapterPlayRect.localPosition = new Vector3(chapterPlayRect.localPosition.x + 7f, 0, 0);
					chapterTempPlay.GetComponent<RectTransform>().localPosition = new Vector3(chapterTempPlay.GetComponent<RectTransform>().localPosition.x + 7f, 0, 0);

					if (chapterPlayRect.localPosition.x >= 0)
					{
						chapterPlayRect.localPosition = Vector3.zero;
						chapterPlayImage.sprite = ChapterPlaySprite;
						Destroy(chapterTempPlay);
						unlockChapterAnimSecond = false;
						if (chapterPlayEffect)
						{
							chapterPlayEffect.GetComponent<Image>().enabled = true;
						}
						isAnimating = false;
						isUnlocking = false;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1263:" + iex.Message, false);
				}

			}
			#endregion

			#region unlockWorldAnim
			// The world unlock reuses the chapter-slide first stage, then hands off to
			// UnlockWorldDelay instead of the chapter delay.
			if (unlockWorldAnimFirst && Time.deltaTime < 0.1f)
			{
				try
				{
					chapterDoneRect.localPosition = new Vector3(chapterDoneRect.localPosition.x + 7f, 0, 0);
					chapterTempDone.GetComponent<RectTransform>().localPosition = new Vector3(chapterTempDone.GetComponent<RectTransform>().localPosition.x + 7f, 0, 0);

					if (chapterDoneRect.localPosition.x >= 0)
					{
						chapterDoneRect.localPosition = Vector3.zero;
						chapterDoneImage.sprite = ChapterFinishedSprite;
						Destroy(chapterTempDone);
						unlockWorldAnimFirst = false;
						StartCoroutine(UnlockWorldDelay());
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1287:" + iex.Message, false);
				}

			}
			// The lock panel fades by 0.01 per frame and its lock icon by 0.015. The branch ends
			// when the icon is invisible. If both start opaque, that takes about 67 frames,
			// leaving the panel at about 0.33 alpha when it is deactivated.
			if (unlockWorldAnimSecond && Time.deltaTime < 0.1f)
			{
				try
				{
					UnlockWorldPanel.GetComponent<Image>().color = new Color(UnlockWorldPanel.GetComponent<Image>().color.r, UnlockWorldPanel.GetComponent<Image>().color.g, UnlockWorldPanel.GetComponent<Image>().color.b, UnlockWorldPanel.GetComponent<Image>().color.a - 0.01f);
					UnlockWorldPanelLock.color = new Color(UnlockWorldPanelLock.color.r, UnlockWorldPanelLock.color.g, UnlockWorldPanelLock.color.b, UnlockWorldPanelLock.color.a - 0.015f);

					if (UnlockWorldPanelLock.color.a <= 0)
					{
						UnlockWorldPanel.SetActive(false);
						unlockWorldAnimSecond = false;
						isAnimating = false;
						isUnlocking = false;
						if (chapterPlayEffect)
						{
							chapterPlayEffect.GetComponent<Image>().enabled = true;
						}
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1302:" + iex.Message, false);
				}

			}

			#endregion

			#region toggleToCam Anim
			// Over 39 frames the header and camera button rise 10 each and the toggle button drops
			// 10 each, 390 units in total. On frame 40 the camera button is snapped to anchored
			// (0, 120) and the toggle is hidden.
			if (toggleToCamAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					toggleToCamTime++;
					if (toggleToCamTime >= 40)
					{
						toggleToCamAnim = false;
						CameraButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 120, 0);
						ToggleButton.SetActive(false);
					}
					else
					{
						InGameHeader.GetComponent<RectTransform>().localPosition = new Vector3(0, InGameHeader.GetComponent<RectTransform>().localPosition.y + 10, 0);
						CameraButton.GetComponent<RectTransform>().localPosition = new Vector3(0, CameraButton.GetComponent<RectTransform>().localPosition.y + 10, 0);
						ToggleButton.GetComponent<RectTransform>().localPosition = new Vector3(0, ToggleButton.GetComponent<RectTransform>().localPosition.y - 10, 0);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1324:" + iex.Message, false);
				}
			}
			#endregion

			#region camToToggle Anim
			// The reverse swap, ending with the toggle at anchored (0, 120) and the camera button
			// hidden.
			if (camToToggleAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					camToToggleTime++;
					if (camToToggleTime >= 40)
					{
						camToToggleAnim = false;
						ToggleButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 120, 0);
						CameraButton.SetActive(false);
					}
					else
					{
						InGameHeader.GetComponent<RectTransform>().localPosition = new Vector3(0, InGameHeader.GetComponent<RectTransform>().localPosition.y - 10, 0);
						ToggleButton.GetComponent<RectTransform>().localPosition = new Vector3(0, ToggleButton.GetComponent<RectTransform>().localPosition.y + 10, 0);
						CameraButton.GetComponent<RectTransform>().localPosition = new Vector3(0, CameraButton.GetComponent<RectTransform>().localPosition.y - 10, 0);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1342:" + iex.Message, false);
				}
			}
			#endregion

			#region loadingAnim
			if (loadingAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					LoadingImage.Rotate(new Vector3(0f, 0f, -10f));
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1360:" + iex.Message, false);
				}
			}
			#endregion

			#region transitionWtGAnim
			// The overlay's alpha rises 0.06 per frame and first reaches 1 on about frame 17. At
			// that peak the sign flips, the world controller is switched off and the chapter or
			// preview starts while the screen is covered. The overlay then takes about as long to
			// fade out.
			if (isTransitionWtG && Time.deltaTime < 0.1f)
			{
				try
				{
					TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, TransitionImage.color.a + 0.06f * transitionSign);

					if (transitionSign == 1)
					{
						// Called on every fade-in frame, but HideFloatingBtns only acts while both
						// buttons are active, so the slide starts once.
						HideFloatingBtns();
					}

					// Checking the sign along with the alpha makes the peak work run exactly once.
					// After the flip the sign is -1, so this test fails on later frames.
					if (TransitionImage.color.a >= 1 && transitionSign == 1)
					{
						transitionSign *= -1;
						WorldController.DisableWorldController();

						if (isPreviewWorldTransitionWTG)
						{
							isPreviewWorldTransitionWTG = false;
							WorldController.StartChapter_Preview();
						}
						else
						{
							WorldController.StartChapter(transitionWtGChapterNo);
						}

						floatingButtonsTimer = 1f;
					}

					if (TransitionImage.color.a <= 0 && transitionSign == -1)
					{
						canvasTransitionImage.SetActive(false);
						isTransitionWtG = false;
						isAnimating = false;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1359:" + iex.Message, false);
				}
			}
			#endregion

			#region transitionGtWAnim
			// Mirrors world-to-game: while the overlay is opaque the game controller is switched
			// off and the world menu is rebuilt from the stored arguments. Once the overlay has
			// cleared, the progress animation plays, except in preview.
			if (isTransitionGtW && Time.deltaTime < 0.1f)
			{
				try
				{
					TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, TransitionImage.color.a + 0.06f * transitionSign);

					if (transitionSign == -1)
					{
						ShowFloatingBtns();
					}

					if (TransitionImage.color.a >= 1 && transitionSign == 1)
					{
						transitionSign *= -1;
						GameController.DisableGameController();
						if (isTransisionGTW_Preview)
						{
							GameController.BacktoMenuFinal_Preview(worldIDGtW);
						}
						else
						{
							GameController.BacktoMenuFinal(worldIDGtW, isWorldChangingGtW, isChapterChangingGtW, currentLevelGtW, unlockNextWorldGtW);
						}
					}

					if (TransitionImage.color.a <= 0 && transitionSign == -1)
					{
						floatingButtonsTimer = 1f;
						canvasTransitionImage.SetActive(false);
						isTransitionGtW = false;
						isAnimating = false;

						if (isTransisionGTW_Preview)
						{
							isTransisionGTW_Preview = false;
						}
						else
						{
							newHomeController.StartWorldProgressAnimation(worldIDGtW, isWorldChangingGtW, unlockNextWorldGtW);
						}
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1388:" + iex.Message, false);
				}
			}
			#endregion
			#region transitionWtW
			// A quicker fade of 0.17 per frame reaches full opacity in about 6 frames. At the peak
			// it calls BackfromWorldChanging and then holds for 0.15 s. The sign flips only when
			// the hold ends, which is why the peak test cannot fire again.
			if (isTransitionWtW && Time.deltaTime < 0.1f)
			{
				try
				{
					if (transitionWtWInDelay)
					{
						transitionWtWDelayTime += Time.deltaTime;
						if (transitionWtWDelayTime >= 0.15f)
						{
							transitionWtWInDelay = false;
							transitionWtWDelayTime = 0f;
							transitionSign *= -1;
						}
					}
					else
					{
						if (transitionSign == 1)
						{
							// Both branches apply the same expression. Alpha moves by 0.17 in the
							// direction of transitionSign.
							TransitionImageWtW.color = new Color(TransitionImageWtW.color.r, TransitionImageWtW.color.g, TransitionImageWtW.color.b, TransitionImageWtW.color.a + 0.17f * transitionSign);
						}

						if (transitionSign == -1)
						{
							TransitionImageWtW.color = new Color(TransitionImageWtW.color.r, TransitionImageWtW.color.g, TransitionImageWtW.color.b, TransitionImageWtW.color.a + 0.17f * transitionSign);
						}

						if (TransitionImageWtW.color.a >= 1 && transitionSign == 1)
						{
							transitionWtWInDelay = true;
							WorldController.BackfromWorldChanging();

						}

						if (TransitionImageWtW.color.a <= 0 && transitionSign == -1)
						{
							canvasTransitionImageWtW.SetActive(false);
							isTransitionWtW = false;
							isAnimating = false;
						}
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1426:" + iex.Message, false);
				}
			}
			#endregion

			#region isShowingFloatingBtns
			// Slides the hot-deal button left and the VIP button right by 15 per frame for 17
			// frames, 255 units each. The hide branch below reverses this and then deactivates
			// both buttons and their canvas.
			if (isShowingFloatingBtns && Time.deltaTime < 0.1f)
			{
				try
				{
					floatingButtonsTimer += 0.06f;
					HotDealButton.localPosition = new Vector3(HotDealButton.localPosition.x - 15f, HotDealButton.localPosition.y, HotDealButton.localPosition.z);
					VIPButton.localPosition = new Vector3(VIPButton.localPosition.x + 15f, VIPButton.localPosition.y, VIPButton.localPosition.z);

					if (floatingButtonsTimer >= 1f)
					{
						floatingButtonsTimer = 0f;
						isShowingFloatingBtns = false;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1471:" + iex.Message, false);
				}
			}
			#endregion

			#region isHidingFloatingBtns
			if (isHidingFloatingBtns && Time.deltaTime < 0.1f)
			{
				try
				{
					floatingButtonsTimer += 0.06f;
					HotDealButton.localPosition = new Vector3(HotDealButton.localPosition.x + 15f, HotDealButton.localPosition.y, HotDealButton.localPosition.z);
					VIPButton.localPosition = new Vector3(VIPButton.localPosition.x - 15f, VIPButton.localPosition.y, VIPButton.localPosition.z);

					if (floatingButtonsTimer >= 1f)
					{
						floatingButtonsTimer = 0f;
						isHidingFloatingBtns = false;
						canvasSpecialOffer.SetActive(false);
						HotDealButton.gameObject.SetActive(false);
						VIPButton.gameObject.SetActive(false);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1484:" + iex.Message, false);
				}
			}
			#endregion

			#region hintSpecialOfferSmallPanelShowing

			// Slides the small offer button in by 15 per frame for about 20 frames. The countdown
			// starts only once it has arrived.
			if (hintSpecialOfferSmallPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					hintSpecialOfferSmallPanelShowingTime += 0.05f;
					HintSpecialOfferSmallButton.localPosition = new Vector3(HintSpecialOfferSmallButton.localPosition.x + 15f, HintSpecialOfferSmallButton.localPosition.y, HintSpecialOfferSmallButton.localPosition.z);

					if (hintSpecialOfferSmallPanelShowingTime >= 1f)
					{
						hintSpecialOfferSmallPanelShowingTime = 0f;
						hintSpecialOfferSmallPanelShowing = false;

						CountDownHintSpecialOfferSmall();
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC14711:" + iex.Message, false);
				}
			}

			#endregion

			#region hintSpecialOfferSmallPanelHiding

			if (hintSpecialOfferSmallPanelHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					hintSpecialOfferSmallPanelHidingTime += 0.05f;
					HintSpecialOfferSmallButton.localPosition = new Vector3(HintSpecialOfferSmallButton.localPosition.x - 15f, HintSpecialOfferSmallButton.localPosition.y, HintSpecialOfferSmallButton.localPosition.z);

					if (hintSpecialOfferSmallPanelHidingTime >= 1f)
					{
						hintSpecialOfferSmallPanelHidingTime = 0f;
						hintSpecialOfferSmallPanelHiding = false;
						canvasHintSpecialOfferSmall.SetActive(false);
						HintSpecialOfferSmallButton.gameObject.SetActive(false);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC14844:" + iex.Message, false);
				}

			}

			#endregion

			#region hintSpecialOfferSmallPanelGoToMinimize

			// Moves the small offer button 18 per frame for 9 frames, 162 units. This tucks it
			// aside while the menu is open, and the branch below moves it back by the same amount.
			if (hintSpecialOfferSmallPanelGoToMinimize && Time.deltaTime < 0.1f)
			{
				try
				{
					hintSpecialOfferSmallPanelGoToMinimizeTime += 0.12f;
					HintSpecialOfferSmallButton.localPosition = new Vector3(HintSpecialOfferSmallButton.localPosition.x - 18f, HintSpecialOfferSmallButton.localPosition.y, HintSpecialOfferSmallButton.localPosition.z);

					if (hintSpecialOfferSmallPanelGoToMinimizeTime >= 1f)
					{
						hintSpecialOfferSmallPanelGoToMinimizeTime = 0f;
						hintSpecialOfferSmallPanelGoToMinimize = false;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1484411:" + iex.Message, false);
				}

			}

			#endregion

			#region hintSpecialOfferSmallPanelBackFromMinimize

			if (hintSpecialOfferSmallPanelBackFromMinimize && Time.deltaTime < 0.1f)
			{
				try
				{
					hintSpecialOfferSmallPanelBackFromMinimizeTime += 0.12f;
					HintSpecialOfferSmallButton.localPosition = new Vector3(HintSpecialOfferSmallButton.localPosition.x + 18f, HintSpecialOfferSmallButton.localPosition.y, HintSpecialOfferSmallButton.localPosition.z);

					if (hintSpecialOfferSmallPanelBackFromMinimizeTime >= 1f)
					{
						hintSpecialOfferSmallPanelGoToMinimizeTime = 0f;
						hintSpecialOfferSmallPanelBackFromMinimize = false;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1484412:" + iex.Message, false);
				}

			}

			#endregion

			#region hintSpecialOfferSmallCountDown

			// Drains the small offer's progress image over 20 s of real frame time. When it is
			// empty, the fill is pinned to 0 and the button slides out.
			if (hintSpecialOfferSmallCountDown && Time.deltaTime < 0.1f)
			{
				try
				{
					hintSpecialOfferSmallCountDownTime += Time.deltaTime;

					if (hintSpecialOfferSmallCountDownTime >= hintSpecialOfferSmallCountDownTimeMax)
					{
						hintSpecialOfferSmallCountDownTime = hintSpecialOfferSmallCountDownTimeMax;
						hintSpecialOfferSmallCountDown = false;
						HideHintSpecialOfferSmall();
					}

					HintSpecialOfferSmallProgressImage.fillAmount = 1f - (hintSpecialOfferSmallCountDownTime / hintSpecialOfferSmallCountDownTimeMax);
				}

				catch (Exception iex)
				{
					errorController.SubmitError("AC148412:" + iex.Message, false);
				}

			}

			#endregion

			#region isTransition_WorldToFastMenu
			// Same fade as world-to-game, but at the peak it switches on the fast-mode controller
			// instead of starting a chapter.
			if (isTransition_WorldToFastMenu && Time.deltaTime < 0.1f)
			{
				try
				{
					TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, TransitionImage.color.a + 0.06f * transitionSign);

					if (transitionSign == 1)
					{
						HideFloatingBtns();
					}

					if (TransitionImage.color.a >= 1 && transitionSign == 1)
					{
						transitionSign *= -1;
						WorldController.DisableWorldController();

						floatingButtonsTimer = 1f;
						fastModeController.EnableFastController();
					}

					if (TransitionImage.color.a <= 0 && transitionSign == -1)
					{
						canvasTransitionImage.SetActive(false);
						isTransition_WorldToFastMenu = false;
						isAnimating = false;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1500:" + iex.Message, false);
				}
			}
			#endregion

			#region isTransition_FastToWorld
			// At the peak the fast-mode controller is switched off and the world controller is
			// switched back on. The floating buttons slide back in during the fade-out.
			if (isTransition_FastToWorld && Time.deltaTime < 0.1f)
			{
				try
				{
					TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, TransitionImage.color.a + 0.06f * transitionSign);

					if (transitionSign == -1)
					{
						ShowFloatingBtns();
					}

					if (TransitionImage.color.a >= 1 && transitionSign == 1)
					{
						transitionSign *= -1;
						fastModeController.DisableFastController();
						WorldController.EnableWorldController();

					}

					if (TransitionImage.color.a <= 0 && transitionSign == -1)
					{
						floatingButtonsTimer = 1f;
						canvasTransitionImage.SetActive(false);
						isTransition_FastToWorld = false;
						isAnimating = false;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1523:" + iex.Message, false);
				}
			}
			#endregion

			#region leaderboardAnim

			// Spins the leaderboard icon 10 per frame until HideLeaderboardAnim resets it.
			if (leaderboardAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					LeaderboardTransform.Rotate(new Vector3(0, 0, -10));
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1558:" + iex.Message, false);
				}
			}
			#endregion
			#region achievmentsAnim

			if (achievementAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					AchievementTransform.Rotate(new Vector3(0, 0, -10));
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1562:" + iex.Message, false);
				}

			}
			#endregion
			#region googleSignInAnim

			// Spins whichever of the two sign-in buttons is active.
			if (googleSignInAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					if (menuUIGlobalController.btnGooglePlayOff.activeSelf)
						menuUIGlobalController.btnGooglePlayOff.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, -10));

					if (menuUIGlobalController.btnGooglePlayOn.activeSelf)
						menuUIGlobalController.btnGooglePlayOn.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, -10));

				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1561:" + iex.Message, false);
				}

			}
			#endregion
			#region hintTutorial
			// Timed hint tutorial. Step -1 waits 20 frames. Step 0 drops the hint button and count
			// by 12 on each of 35 frames, then raises them 4 on each of 5 frames, a net fall of
			// 400 that brings them from the raised start back to rest. Steps 1 and 2 show the two
			// texts for 120 and 90 frames.
			if (hintTutorialAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					hintTutorialTime++;
					if (hintAnimStepCounter == -1 && hintTutorialTime >= 20)
					{
						hintTutorialTime = 0;
						hintAnimStepCounter++;
					}
					else if (hintAnimStepCounter == 0)
					{
						if (hintTutorialTime > 40)
						{
							hintTutorialTime = 0;
							hintAnimStepCounter++;
						}
						else if (hintTutorialTime > 35)
						{

							hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintCountText.GetComponent<RectTransform>().localPosition.y + 4f, hintCountText.GetComponent<RectTransform>().localPosition.z);
							HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, HintButton.GetComponent<RectTransform>().localPosition.y + 4f, HintButton.GetComponent<RectTransform>().localPosition.z);
						}
						else
						{
							hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintCountText.GetComponent<RectTransform>().localPosition.y - 12f, hintCountText.GetComponent<RectTransform>().localPosition.z);
							HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, HintButton.GetComponent<RectTransform>().localPosition.y - 12f, HintButton.GetComponent<RectTransform>().localPosition.z);
						}
					}

					// These checks are separate ifs rather than else-ifs, so the frame that
					// advances the step also runs the first frame of the new step.
					if (hintAnimStepCounter == 1)
					{
						hintTutText1.SetActive(true);
						if (hintTutorialTime >= 120)
						{
							hintTutorialTime = 0;
							hintAnimStepCounter++;
						}
					}

					if (hintAnimStepCounter == 2)
					{
						hintTutText2.SetActive(true);
						if (hintTutorialTime >= 90)
						{
							hintTutorialTime = 0;
							hintAnimStepCounter++;
						}
					}

					// Step 3 runs on a single frame. It opens the menu through the global
					// controller and disables every menu button except the shop.
					if (hintAnimStepCounter == 3)
					{
						menuUIGlobalController.OnToggleMenuClicked();
						HintTutorialMiddleStep();
						hintTutorialTime = 0;
						hintAnimStepCounter++;
					}

					if (hintAnimStepCounter == 4)
					{
						if (hintTutorialTime >= 40)
						{
							hintAnimStepCounter++;
						}
					}

					// The tutorial waits here until the player taps somewhere other than a button.
					if (hintAnimStepCounter == 5)
					{
						if (menuUIGlobalController.IsAnyWhereExceptButtonsClicked())
						{
							HideHintTutorial();
						}
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1580:" + iex.Message, false);
				}

			}
			#endregion

			#region ShopPanelShowing

			// Same slide as the other panels. When it ends, the shop controller is told its
			// opening animation has finished.
			if (shopPanelShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					int moveX = 100;
					shopPanelShowingTime += moveX;
					if (shopPanelShowingTime > 2000)
					{
						shopPanelShowing = false;
						shopController.StartAnimationFinished();
					}
					else if (shopPanelShowingTime > 1600)
					{
						pnlShopBG.localPosition = new Vector3(0, pnlShopBG.localPosition.y + moveX / 5);
					}
					else
					{
						pnlShopBG.localPosition = new Vector3(0, pnlShopBG.localPosition.y - moveX * 1.5f);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1676:" + iex.Message, false);
				}
			}

			#endregion

			#region ShopPanelHiding
			// When the slide-out ends, the shop controller's own close handler runs. Only then is
			// panelIsOpen cleared.
			if (shopPanelHiding && Time.deltaTime < 0.1f)
			{
				int moveX = 100;
				shopPanelHidingTime += moveX;
				if (shopPanelHidingTime > 2000)
				{
					shopPanelHiding = false;
					shopController.On_BtnCloseShop_Clicked();
					panelIsOpen = false;
				}
				else if (shopPanelHidingTime > 400)
				{
					pnlShopBG.localPosition = new Vector3(0, pnlShopBG.localPosition.y - moveX * 1.5f);
				}
				else
				{
					pnlShopBG.localPosition = new Vector3(0, pnlShopBG.localPosition.y + moveX / 5);
				}
			}
			#endregion

			#region Animate Board Related Animations

			#region isTutorialReseting
			// Each block ShowTutorialResetAnim has flagged shrinks to 0 in 10 frames, then grows
			// back to 1 in 10. A block with a third layer also loses its second and third layers,
			// and their shadows, at the bottom, so only the base layer regrows.
			if (tutorialBlocks != null && tutorialBlocks.Count > 0)
			{
				try
				{
					for (var i = 0; i < tutorialBlocks.Count; i++)
					{
						if (tutorialBlocks[i].isShrinking)
						{
							if (tutorialBlocks[i].block.layer1GameObject)
							{
								tutorialBlocks[i].block.layer1GameObject.transform.localScale = new Vector3(tutorialBlocks[i].block.layer1GameObject.transform.localScale.x - tutorialResetSpeed, tutorialBlocks[i].block.layer1GameObject.transform.localScale.y - tutorialResetSpeed, 1f);
							}

							if (tutorialBlocks[i].block.layer2GameObject)
							{
								tutorialBlocks[i].block.layer2GameObject.transform.localScale = new Vector3(tutorialBlocks[i].block.layer2GameObject.transform.localScale.x - tutorialResetSpeed, tutorialBlocks[i].block.layer2GameObject.transform.localScale.y - tutorialResetSpeed, 1f);
							}

							if (tutorialBlocks[i].block.layer3GameObject)
							{
								tutorialBlocks[i].block.layer3GameObject.transform.localScale = new Vector3(tutorialBlocks[i].block.layer3GameObject.transform.localScale.x - tutorialResetSpeed, tutorialBlocks[i].block.layer3GameObject.transform.localScale.y - tutorialResetSpeed, 1f);
							}

							// The scale is clamped to exactly 0 before regrowing, because the 0.1
							// steps can overshoot below zero.
							if (tutorialBlocks[i].block.layer1GameObject.transform.localScale.x <= 0f)
							{
								if (tutorialBlocks[i].block.layer1GameObject)
								{
									tutorialBlocks[i].block.layer1GameObject.transform.localScale = new Vector3(0f, 0f, 1f);
								}

								if (tutorialBlocks[i].block.layer2GameObject)
								{
									tutorialBlocks[i].block.layer2GameObject.transform.localScale = new Vector3(0f, 0f, 1f);
								}

								if (tutorialBlocks[i].block.layer3GameObject)
								{
									if (tutorialBlocks[i].block.layer2GameObject.GetComponent<BoxShadowing>())
									{
										tutorialBlocks[i].block.layer2GameObject.GetComponent<BoxShadowing>().DestroyShadows();
									}
									Destroy(tutorialBlocks[i].block.layer2GameObject);
									Destroy(tutorialBlocks[i].block.layer3GameObject);
								}



								tutorialBlocks[i].isShrinking = false;
								tutorialBlocks[i].isGrowing = true;
							}
						}

						if (tutorialBlocks[i].isGrowing)
						{
							if (tutorialBlocks[i].block.layer1GameObject)
							{
								tutorialBlocks[i].block.layer1GameObject.transform.localScale = new Vector3(tutorialBlocks[i].block.layer1GameObject.transform.localScale.x + tutorialResetSpeed, tutorialBlocks[i].block.layer1GameObject.transform.localScale.y + tutorialResetSpeed, 1f);
							}

							if (tutorialBlocks[i].block.layer2GameObject)
							{
								tutorialBlocks[i].block.layer2GameObject.transform.localScale = new Vector3(tutorialBlocks[i].block.layer2GameObject.transform.localScale.x + tutorialResetSpeed, tutorialBlocks[i].block.layer2GameObject.transform.localScale.y + tutorialResetSpeed, 1f);
							}

							if (tutorialBlocks[i].block.layer1GameObject)
							{
								if (tutorialBlocks[i].block.layer1GameObject.transform.localScale.x >= 1f)
								{
									tutorialBlocks[i].block.layer1GameObject.transform.localScale = new Vector3(1f, 1f, 1f);

									if (tutorialBlocks[i].block.layer2GameObject)
									{
										tutorialBlocks[i].block.layer2GameObject.transform.localScale = new Vector3(1f, 1f, 1f);
									}

									tutorialBlocks[i].isGrowing = false;

									// Blocks start 0.05 s apart and change at the same speed, so
									// the last block in the list finishes last. Its completion
									// ends the whole reset and clears every block's
									// InResetTutorial flag.
									if (i == tutorialBlocks.Count - 1)
									{
										isTutorialReseting = false;

										foreach (Controller.InGame.Block block in GameController.board.BlockList.Where(b => b.InResetTutorial))
										{
											block.InResetTutorial = false;
										}
									}
								}
							}


						}

					}

				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1717:" + iex.Message, false);
				}
			}
			#endregion

			#region blockCountTutorial
			// Tutorial variant of the block-count shake. It fades the shadow in by 0.1 per frame
			// until it reaches about 0.6, and pulses the counter with a flip every 0.4 s instead
			// of 0.2, without moving the camera.
			if (blockCountTutorial && Time.deltaTime < 0.1f)
			{
				try
				{
					if (blockCountTutorialShadowImage.color.a < 0.6f)
					{
						blockCountTutorialShadowImage.color = new Color(blockCountTutorialShadowImage.color.r, blockCountTutorialShadowImage.color.g, blockCountTutorialShadowImage.color.b, blockCountTutorialShadowImage.color.a + 0.1f);
					}

					blockCountAnimTimeTemp += Time.deltaTime;

					if (blockCountAnimTimeTemp > 0.4f)
					{
						blockCountAnimSclaeFactor *= -1;
						blockCountAnimTimeTemp = 0f;
					}

					if (GameController.currentWorldID == 1)
					{
						if (blockCountNew)
						{
							blockCountNew.localScale = new Vector3(blockCountNew.localScale.x + blockCountAnimSclaeFactor, blockCountNew.localScale.y + blockCountAnimSclaeFactor, blockCountNew.localScale.z);
						}
					}
					else
					{
						if (blockCount)
						{
							blockCount.localScale = new Vector3(blockCount.localScale.x + blockCountAnimSclaeFactor, blockCount.localScale.y + blockCountAnimSclaeFactor, blockCount.localScale.z);
						}
					}

				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1798:" + iex.Message, false);
				}
			}

			// Fades the shadow out by 0.1 per frame. HideBlockCountTutorial first sets it to 0.6,
			// so the fade takes about six frames.
			if (blockCountTutorialEnd && Time.deltaTime < 0.1f)
			{
				try
				{
					if (blockCountTutorialShadowImage.color.a > 0)
					{
						blockCountTutorialShadowImage.color = new Color(blockCountTutorialShadowImage.color.r, blockCountTutorialShadowImage.color.g, blockCountTutorialShadowImage.color.b, blockCountTutorialShadowImage.color.a - 0.1f);
					}
					else
					{
						blockCountTutorialEnd = false;
					}

				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1829:" + iex.Message, false);
				}
			}
			#endregion

			#region HintButtonShowing
			// Same motion as tutorial step 0: 35 frames down 12 each and 5 frames up 4 each, a net
			// 400 down from the hidden pose to rest.
			if (hintButtonShowing && Time.deltaTime < 0.1f)
			{
				try
				{
					hintButtonShowTime++;
					if (hintButtonShowTime > 40)
					{
						hintButtonShowing = false;
					}
					else if (hintButtonShowTime > 35)
					{

						hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintCountText.GetComponent<RectTransform>().localPosition.y + 4f, hintCountText.GetComponent<RectTransform>().localPosition.z);
						HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, HintButton.GetComponent<RectTransform>().localPosition.y + 4f, HintButton.GetComponent<RectTransform>().localPosition.z);
					}
					else
					{
						hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintCountText.GetComponent<RectTransform>().localPosition.y - 12f, hintCountText.GetComponent<RectTransform>().localPosition.z);
						HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, HintButton.GetComponent<RectTransform>().localPosition.y - 12f, HintButton.GetComponent<RectTransform>().localPosition.z);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1841:" + iex.Message, false);
				}

			}
			#endregion

			#region HintButtonHiding
			// The reverse: 5 frames down 4 each, then 35 frames up 12 each, a net 400 up to the
			// hidden pose that the immediate methods also use.
			if (hintButtonHiding && Time.deltaTime < 0.1f)
			{
				try
				{
					hintButtonHideTime++;
					if (hintButtonHideTime > 40)
					{
						hintButtonHiding = false;
					}
					else if (hintButtonHideTime > 5)
					{
						hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintCountText.GetComponent<RectTransform>().localPosition.y + 12f, hintCountText.GetComponent<RectTransform>().localPosition.z);
						HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, HintButton.GetComponent<RectTransform>().localPosition.y + 12f, HintButton.GetComponent<RectTransform>().localPosition.z);
					}
					else
					{
						hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintCountText.GetComponent<RectTransform>().localPosition.y - 4f, hintCountText.GetComponent<RectTransform>().localPosition.z);
						HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, HintButton.GetComponent<RectTransform>().localPosition.y - 4f, HintButton.GetComponent<RectTransform>().localPosition.z);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1861:" + iex.Message, false);
				}

			}
			#endregion
			#endregion

			#region visualAnimations

			#region countDownAnim
			// Fades the countdown digit by 0.05 per frame, clearing it in 20 frames. The next tick
			// sets its alpha back to 1.
			if (countDownAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					CountDownText.color = new Color(CountDownText.color.r, CountDownText.color.g, CountDownText.color.b, CountDownText.color.a - 0.05f);

					if (CountDownText.color.a <= 0)
					{
						countDownAnim = false;
					}
				}

				catch (Exception iex)
				{
					errorController.SubmitError("AC1936:" + iex.Message, false);
				}

			}
			#endregion

			#region fastLevelUp
			// The level-up text rises from (0, 0) towards (0, 50) over one second. During the
			// first twelfth of that second its font grows by 7 per frame. After that, its alpha
			// drops 0.01 per frame until it is hidden at the one-second mark.
			if (fastLevelUpAnim && Time.deltaTime < 0.1f)
			{

				try
				{
					fastLevelUpTime += Time.deltaTime;

					if(fastLevelUpTime >= fastLevelUpMaxTime)
					{
						fastLevelUpTime = fastLevelUpMaxTime;
						fastLevelUpAnim = false;
						fastLevelUpText.gameObject.SetActive(false);
					}
					else if(fastLevelUpTime >= fastLevelUpMaxTime * 1.0f/12)
					{
						fastLevelUpText.GetComponent<RectTransform>().localPosition = Vector3.Lerp(fastLevelUpTextSource, fastLevelUpTextDestination, fastLevelUpTime/fastLevelUpMaxTime);
						fastLevelUpText.color = new Color(1, 1, 1, fastLevelUpText.color.a - 0.01f);
					}
					else
					{
						fastLevelUpText.GetComponent<RectTransform>().localPosition = Vector3.Lerp(fastLevelUpTextSource, fastLevelUpTextDestination, fastLevelUpTime/fastLevelUpMaxTime);
						fastLevelUpText.fontSize = fastLevelUpText.fontSize + 7;
					}
				}

				catch (Exception iex)
				{
					errorController.SubmitError("AC1946:" + iex.Message, false);
				}

			}
			#endregion

			#region fastBoardEntranceAnim
			// Accelerating slide of the fast-mode board. At 30 fps the time after n frames is
			// about n(n+1)/60, so it reaches 3.2 in about 14 frames. At that point the score and
			// in-game canvas appear. Assigning a Vector2 to position sets z to 0.
			if (fastBoardEntranceAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					fastBoardEntranceTimeMultiplier += Time.deltaTime;
					fastBoardEntranceTime += fastBoardEntranceTimeMultiplier;

					if(fastBoardEntranceTime >= fastBoardEntranceMaxTime)
					{
						fastBoardEntranceTime = fastBoardEntranceMaxTime;
						fastBoardEntranceAnim = false;
						fastModeController.scoreText.gameObject.SetActive(true);
                        CanvasFastModeInGame.gameObject.SetActive(true);
					}

					fastBoardTransform.position = Vector2.Lerp(fastBoardInitialPosition, fastBoardTargetPosition, fastBoardEntranceTime / fastBoardEntranceMaxTime);
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC1971:" + iex.Message, false);
				}
			}
			#endregion

			#region hideWithScaleAnim
			// The target is deactivated on the final frame, and its scale is set to zero on the
			// same pass.
			if (hideWithScaleAnim && Time.deltaTime < 0.1f)
			{

				try
				{
					hideWithScaleTimeMultiplier += Time.deltaTime;
					hideWithScaleAnimTime += hideWithScaleTimeMultiplier;

					if (hideWithScaleAnimTime >= hideWithScaleAnimMaxTime)
					{
						hideWithScaleAnimTime = hideWithScaleAnimMaxTime;
						hideWithScaleAnim = false;
						hideWithScaleTargetTransform.gameObject.SetActive(false);
					}

					hideWithScaleTargetTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, hideWithScaleAnimTime / hideWithScaleAnimMaxTime);
				}

				catch (Exception iex)
				{
					errorController.SubmitError("AC1987:" + iex.Message, false);
				}
			}
			#endregion

			#region showWithScaleAnim
			if (showWithScaleAnim && Time.deltaTime < 0.1f)
			{
				try
				{
					showWithScaleTimeMultiplier += Time.deltaTime;
					showWithScaleAnimTime += showWithScaleTimeMultiplier;

					if(showWithScaleAnimTime >= showWithScaleAnimMaxTime)
					{
						showWithScaleAnimTime = showWithScaleAnimMaxTime;
						showWithScaleAnim = false;
					}

					showWithScaleTargetTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, showWithScaleAnimTime / showWithScaleAnimMaxTime);
				}

				catch (Exception iex)
				{
					errorController.SubmitError("AC2011:" + iex.Message, false);
				}
			}
			#endregion

			#region YesReviveBtnTimerAnimation
			// Drains the revive button's fill by one tenth per second, so it empties in 10 s.
			// Running out counts as declining the revive.
			if (YesReviveBtnTimerAnimation && Time.deltaTime < 0.1f)
			{
				try
				{
					ImgReviveYesBtn.fillAmount -= Time.deltaTime / 10;

					if(ImgReviveYesBtn.fillAmount <= 0)
					{
						YesReviveBtnTimerAnimation = false;
						fastModeController.ReviveNo(true);
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2016:" + iex.Message, false);
				}
			}
			#endregion

			#region NoReviveBtnTimerAnimation
			// Fades the decline button in by Time.deltaTime per frame, about one second, then sets
			// it to plain white.
			if (NoReviveBtnTimerAnimation && Time.deltaTime < 0.1f)
			{
				try
				{
					ImgReviveNoBtn.color = new Vector4(ImgReviveNoBtn.color.r, ImgReviveNoBtn.color.g, ImgReviveNoBtn.color.b, ImgReviveNoBtn.color.a + Time.deltaTime);

					if(ImgReviveNoBtn.color.a >= 1)
					{
						NoReviveBtnTimerAnimation = false;
						ImgReviveNoBtn.color = Color.white;
					}
				}
				catch (Exception iex)
				{
					errorController.SubmitError("AC2027:" + iex.Message, false);
				}
			}
			#endregion
			#endregion
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC130:" + iex.Message, false);
		}
	}
	#endregion

	#region AnimationCalledOutsideAnim
	public void DoAnimate()
	{

	}

	/// <summary>
	/// Reloads the background art for the current world. If there is no current world, or it is
	/// missing from the bank, an error is reported instead.
	/// </summary>
	public void worldChangeAnimation()
	{
		if (WorldController.currentWorld != null && WorldController.WorldBank.Worlds.Find(w => w.ID == WorldController.currentWorld.ID) != null)
		{
			LoadWorldArt(
				WorldController.currentWorld.ID,
				WorldController.WorldBank.Worlds.Find(w => w.ID == WorldController.currentWorld.ID).ArtID
			);
		}
		else
		{
			errorController.SubmitError("AC207:some thing is null", false);
		}
	}

	public void worldIdleAnimation()
	{

	}

	public void chapterSelectAnimation()
	{

	}
	#endregion

	/// <summary>
	/// The argument is the menu's current visibility, so true closes it. The call is ignored while
	/// either menu animation is running.
	/// </summary>
	public void toggleMenuAnimation(bool menuVisable)
	{
		if (!menuOpeningAnim && !menuClosingAnim)
		{
			if (menuVisable)
			{
				CloseMenu();
			}
			else
			{
				OpenMenu();
			}
		}
	}

	/// <summary>
	/// Switches the background to the art with this ID. Layer 1 gets the art's material, layer 4's
	/// particles are switched to the same number, and only arts 1 and 14 enable the light layer
	/// with their own colour. IDs outside 1 to 24 leave the background unchanged.
	/// </summary>
	public void LoadWorldArt(int worldID, int artID)
	{
		try
		{
			switch (artID)
			{
				case 1:
					//NightMars
					BGLayer1.GetComponent<SpriteRenderer>().material = NightMarsMaterial;
					BGLayer2.SetActive(true);
					BGLayer2.GetComponent<LightGenerator>().mainColor = new Color(0.99f, 0.27f, 0.14f, 1f);
					BGLayer2.GetComponent<LightGenerator>().Restart();
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(1);
					break;
				case 2:
					//SmilingPond
					BGLayer1.GetComponent<SpriteRenderer>().material = SmilingPondMaterial;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(2, false);
					break;
				case 3:
					//OrangeRiver
					BGLayer1.GetComponent<SpriteRenderer>().material = OrangeRiverMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(3, false);
					break;
				case 4:
					//AuroraMat
					BGLayer1.GetComponent<SpriteRenderer>().material = AuroraMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(4, false);
					break;
				case 5:
					//LonelyWind
					BGLayer1.GetComponent<SpriteRenderer>().material = LonelyWindMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(5, false);
					break;
				case 6:
					//Jungle
					BGLayer1.GetComponent<SpriteRenderer>().material = JungleMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(6, false);
					break;
				case 7:
					//CandyCloud
					BGLayer1.GetComponent<SpriteRenderer>().material = CandyCloudMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(7, false);
					break;
				case 8:
					//YellowOcean
					BGLayer1.GetComponent<SpriteRenderer>().material = YellowOceanMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(8, false);
					break;
				case 9:
					//AlgeriaHills
					BGLayer1.GetComponent<SpriteRenderer>().material = AlgeriaHillsMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(9, false);
					break;
				case 10:
					//AstronomyNight
					BGLayer1.GetComponent<SpriteRenderer>().material = AstronomyNightMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(10, false);
					break;
				case 11:
					//SmokingGrass
					BGLayer1.GetComponent<SpriteRenderer>().material = SmokingGrassMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(11, false);
					break;
				case 12:
					//Tornado
					BGLayer1.GetComponent<SpriteRenderer>().material = TornadoMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(12, false);
					break;
				case 13:
					//Peach
					BGLayer1.GetComponent<SpriteRenderer>().material = PeachMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(13, false);
					break;
				case 14:
					//IceCity
					BGLayer1.GetComponent<SpriteRenderer>().material = IceCityMat;
					BGLayer2.SetActive(true);
					BGLayer2.GetComponent<LightGenerator>().mainColor = new Color(1f, 1f, 1f, 1f);
					BGLayer2.GetComponent<LightGenerator>().Restart();
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(14);
					break;
				case 15:
					//Sunset
					BGLayer1.GetComponent<SpriteRenderer>().material = SunsetMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(15);
					break;
				case 16:
					//Waves
					BGLayer1.GetComponent<SpriteRenderer>().material = new Material(Shader.Find("Sprites/Default"));
					BGLayer1.GetComponent<SpriteRenderer>().color = WavesMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(16);
					break;
				case 17:
					//DancingBalls
					BGLayer1.GetComponent<SpriteRenderer>().material = DancingBallsMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(17);
					break;
				case 18:
					//Firefly
					BGLayer1.GetComponent<SpriteRenderer>().material = FireflyMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(18);
					break;
				case 19:
					//Papel
					BGLayer1.GetComponent<SpriteRenderer>().material = PapelMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(19);
					break;
				case 20:
					//Autumn
					BGLayer1.GetComponent<SpriteRenderer>().material = AutumnMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(20);
					break;
				case 21:
					//Geo
					BGLayer1.GetComponent<SpriteRenderer>().material = GeoMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(21);
					break;
				case 22:
					//Grain
					BGLayer1.GetComponent<SpriteRenderer>().material = GrainMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(22);
					break;
				case 23:
					//Straw
					BGLayer1.GetComponent<SpriteRenderer>().material = StrawMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(23);
					break;
				case 24:
					//Eclipse
					BGLayer1.GetComponent<SpriteRenderer>().material = EclipseMat;
					BGLayer2.SetActive(false);
					BGLayer4.GetComponent<Graphics.ParticleGenerator>().ChangeArt(24);
					break;
			}

		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC100:" + iex.Message, false);
		}
		
	}

	/// <summary>
	/// Fast mode uses its own background and hides all four world layers.
	/// </summary>
	public void LoadFastArt()
	{
		BGFast.SetActive(true);
		BGLayer1.SetActive(false);
		BGLayer2.SetActive(false);
		BGLayer3.SetActive(false);
		BGLayer4.SetActive(false);
	}

	/// <summary>
	/// All four layers are reactivated before the art reload, which then switches the light layer
	/// back off for most arts.
	/// </summary>
	public void LoadZenArt()
	{
		BGFast.SetActive(false);
		BGLayer1.SetActive(true);
		BGLayer2.SetActive(true);
		BGLayer3.SetActive(true);
		BGLayer4.SetActive(true);

		this.worldChangeAnimation();
	}

	#region WinAnimation	
	public void WinAnimationStart(bool hasNext, bool isP)
	{
		winAnimations.WinAnimationStart(hasNext, isP);
		return;
	}

	/// <summary>
	/// A final step ends the level through LevelFinished. Otherwise the state goes back to tutorial
	/// or normal play before NextStep, so input resumes in the right mode.
	/// </summary>
	void WinAnimationEnd(bool isFastClicked)
	{
		try
		{
			winAnim = false;
			if (winHasNextStep)
			{
				if (GameController.IsToturialLevel())
				{
					GameController.state = Controller.InGameController.State.InTutorial;
				}
				else
				{
					GameController.state = Controller.InGameController.State.InGame;
				}

				GameController.NextStep();
			}
			else
			{
				GameController.LevelFinished(isFastClicked);
			}
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC103:" + iex.Message, false);
		}
	}

	/// <summary>
	/// Destroys one win sprite per frame instead of all at once, spreading the cost. The count is
	/// read at the start and not re-read.
	/// </summary>
	IEnumerator WinAnimaionEndPerformance()
	{
		for (int i = 0, count = winAnimTransformList.Count; i < count; i++)
		{
			yield return new WaitForEndOfFrame();
			if (winAnimTransformList[i].gameObject)
			{
				Destroy(winAnimTransformList[i].gameObject);
			}
		}
	}
	#endregion

	#region blockCountAnim
	/// <summary>
	/// Only one shake runs at a time. The smaller step for world 1 suits its different counter
	/// widget.
	/// </summary>
	public void ShowBlockCountAnim()
	{
		if (!blockCountAnim)
		{
			SFXController.PlaySFX(Controller.SFX.ChapterLocked);
			if (GameController.currentWorldID == 1)
			{
				blockCountAnimSclaeFactor = (0.02f);
			}
			else
			{
				blockCountAnimSclaeFactor = (0.06f);
			}

			blockCountAnimTimeTemp = 0f;
			blockCountAnimTime = 0f;
			cameraAnimTimeTemp = 0f;
			blockCountAnim = true;
		}
	}
	#endregion blockCountAnim

	#region ShowHintWrong
	/// <summary>
	/// The marker's name encodes the block's grid X and Y. HideHintWrong finds the marker again by
	/// that exact name, so both methods must build it the same way.
	/// </summary>
	public void ShowHintWrong(Controller.InGame.Block selectedBlock)
	{
		try
		{
			GameObject hintWrongObj = new GameObject("WrongHint" + selectedBlock.X + "-" + selectedBlock.Y);
			// Grid to world position: for example, xLow -2, interval 1.5 and X = 3 give x = 2.5.
			hintWrongObj.transform.position = new Vector3(GameController.board.xLow + selectedBlock.X * GameController.board.interval, GameController.board.yLow + selectedBlock.Y * GameController.board.interval, 0f);
			hintWrongObj.layer = 8;
			// The marker is parented to the block's base layer so it rocks with the block. Without
			// that layer the method returns and no hint is recorded.
			if (selectedBlock.layer1GameObject != null)
			{
				hintWrongObj.transform.parent = selectedBlock.layer1GameObject.transform;
			}
			else
			{
				return;
			}

			SpriteRenderer sr = hintWrongObj.AddComponent<SpriteRenderer>();
			sr.sprite = WrongHintSprite;
			sr.sortingOrder = 10;
			WrongHint whint = new WrongHint();
			whint.attachedObject = selectedBlock;
			whint.hintPosition = new Vector2(selectedBlock.X, selectedBlock.Y);
			whint.hintShowing = true;
			whint.hintTime = 10;
			wrongHintObjects.Add(whint);

			selectedBlock.IsWrongHint = true;
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC104:" + iex.Message, false);
		}

	}

	/// <summary>
	/// Works only during the tutorial. StopAllCoroutines cancels every coroutine on this component,
	/// including any earlier hint delay, before the new delayed show starts.
	/// </summary>
	public void ShowNotTogetherHintNotPlacedWithDelayStart(CorrectHint hintInfo, float delayTime)
	{
		try
		{
			if (GameController.state != Controller.InGameController.State.InTutorial)
			{
				return;
			}
			else
			{
				isHideHint = false;
				StopAllCoroutines();
				StartCoroutine(ShowNotTogetherHintNotPlacedWithDelayStart_Croutine(hintInfo, delayTime));

			}
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC155:" + iex.Message, false);
		}

	}

	IEnumerator ShowNotTogetherHintNotPlacedWithDelayStart_Croutine(CorrectHint hintInfo, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		if (!isHideHint && GameController.state == Controller.InGameController.State.InTutorial)
		{
			ShowHintNotPlaced(hintInfo);
		}
	}

	/// <summary>
	/// Waits and then shows all hints, using a fixed 3 s repeat delay for the blinking cycle.
	/// </summary>
	IEnumerator ShowAllHintNotPlacedWithDelayStartCroutine(List<CorrectHint> correctHintList, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		if (!isHideHint)
		{
			ShowAllHintNotPlaced(correctHintList, 3);
		}
	}

	/// <summary>
	/// Shows all hints at once and starts TutorialDelay. That coroutine hides them after 2 s, waits
	/// delayTime, then fetches fresh hints from the board and calls this method again. The result
	/// is a blinking cycle of 2 + delayTime seconds that runs until isHideHint is set.
	/// </summary>
	public void ShowAllHintNotPlaced(List<CorrectHint> correctHintList, float delayTime)
	{
		try
		{
			if (correctHintList == null || correctHintList.Count == 0)
			{
				return;
			}

			if (GameController.state != Controller.InGameController.State.InTutorial)
			{
				return;
			}
			else
			{
				isHideHint = false;
				StopAllCoroutines();
				StartCoroutine(TutorialDelay(delayTime));

				foreach (CorrectHint hint in correctHintList)
				{
					if (hint != null)
					{
						ShowHintNotPlaced(hint);
					}
				}
			}
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC106:" + iex.Message, false);
		}

	}

	/// <summary>
	/// Hiding with false leaves isHideHint clear, so the cycle continues. The hint list is fetched
	/// again each time so it follows the current board.
	/// </summary>
	IEnumerator TutorialDelay(float delayTime)
	{
		yield return new WaitForSeconds(2f);
		HideAllHintNotPlaced(false);
		yield return new WaitForSeconds(delayTime);

		if (!isHideHint)
		{
			ShowAllHintNotPlaced(GameController.board.FindAllCorrectHintParams(), delayTime);
		}
	}

	/// <summary>
	/// Links the two blocks through their hint flags and adds a shadow sprite under the not-placed
	/// block's base layer. HideHintNotPlaced later destroys that layer's first child, assuming it
	/// is this shadow.
	/// </summary>
	public void ShowHintNotPlaced(CorrectHint hintInfo)
	{
		try
		{
			if (hintInfo == null || hintInfo.NotPlacedBlock == null || hintInfo.NotPlacedBlock.layer1GameObject == null)
			{
				return;
			}
			NotPlacedHint notPlacedHint = new NotPlacedHint();
			notPlacedHint.hintBlockNotPlaced = hintInfo.NotPlacedBlock;
			notPlacedHint.hintBlockPlaced = hintInfo.PlacedBlock;
			notPlacedHint.notPlacedHintShowing = true;
			notPlacedHint.hintBlockNotPlaced.IsCorrectHint = true;
			notPlacedHint.hintBlockPlaced.CorrectHintRelatedBlock = notPlacedHint.hintBlockNotPlaced;
			notPlacedHint.hintBlockPlaced.IsCorrectHintRelated = true;
			SpriteRenderer sr = new GameObject("hint_shadow" + hintInfo.NotPlacedBlock.X + "-" + hintInfo.NotPlacedBlock.Y)
			{
				transform = { position = notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.position, parent = notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform },
				layer = 8
			}.AddComponent<SpriteRenderer>();
			sr.sortingOrder = 10;
			sr.sprite = GameController.BlockShadow;
			// P levels use their own shadow sprite. Both branches tint the shadow with the board's
			// block colour.
			if (GameController.board.level.IsPLevel)
			{
				sr.sprite = GameController.PSprtBlockShadow;
				sr.color = GameController.board.BlockColor;
			}
			else
			{
				sr.sprite = GameController.BlockShadow;
				sr.color = GameController.board.BlockColor;
			}
			// As with wrong hints, starting at 10 puts the first direction change half a swing in,
			// so the pair rocks about its rest angle.
			notPlacedHint.notPlacedHintTime = 10;
			notPlacedHintObjects.Add(notPlacedHint);
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC107:" + iex.Message, false);
		}
	}
	#endregion ShowHintWrong

	#region HideHintWrong
	/// <summary>
	/// Only the first marker on this block is removed. The rocking entry is only flagged here, and
	/// Update later straightens the block and drops the entry.
	/// </summary>
	public void HideHintWrong(Controller.InGame.Block block)
	{
		try
		{
			if (wrongHintObjects.Any(w => w.attachedObject == block))
			{
				block.IsWrongHint = false;
				WrongHint wrongHint = wrongHintObjects.First(w => w.attachedObject == block);
				Destroy(GameObject.Find("WrongHint" + wrongHint.hintPosition.x + "-" + wrongHint.hintPosition.y));
				wrongHint.IsRemoved = true;
			}

		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC108:" + iex.Message, false);
		}

	}



	/// <summary>
	/// Unlike wrong hints, the entry is removed at once. Both blocks are straightened and the links
	/// between them are cleared.
	/// </summary>
	public void HideHintNotPlaced(Controller.InGame.Block block)
	{
		try
		{
			if (notPlacedHintObjects.Any(w => w.hintBlockNotPlaced == block))
			{
				NotPlacedHint notPlacedHint = notPlacedHintObjects.First(w => w.hintBlockNotPlaced == block);
				notPlacedHint.notPlacedHintShowing = false;
				notPlacedHint.notPlacedHintTime = 0;

				if(notPlacedHint.hintBlockNotPlaced.layer1GameObject && notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.childCount > 0 && notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.GetChild(0) && notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.GetChild(0).gameObject)
				{
					Destroy(notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.GetChild(0).gameObject);

					notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.rotation = Quaternion.identity;
				}

				if (notPlacedHint.hintBlockPlaced.layer1GameObject)
				{
					notPlacedHint.hintBlockPlaced.layer1GameObject.transform.rotation = Quaternion.identity;
				}

				if (notPlacedHint.hintBlockPlaced.layer2GameObject)
				{
					notPlacedHint.hintBlockPlaced.layer2GameObject.transform.rotation = Quaternion.identity;
				}

				if (notPlacedHint.hintBlockPlaced.layer3GameObject)
				{
					notPlacedHint.hintBlockPlaced.layer3GameObject.transform.rotation = Quaternion.identity;
				}

				notPlacedHintObjects.Remove(notPlacedHint);
				block.IsCorrectHint = false;
				notPlacedHint.hintBlockPlaced.IsCorrectHintRelated = false;
				notPlacedHint.hintBlockPlaced.CorrectHintRelatedBlock = null;
			}
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC109:" + iex.Message, false);
		}

	}

	/// <summary>
	/// With isNewcommand true, pending delayed shows and the blinking cycle stop. With false, used
	/// by TutorialDelay, only the current markers are cleared and the cycle carries on.
	/// </summary>
	public void HideAllHintNotPlaced(bool isNewcommand)
	{
		try
		{
			if (isNewcommand)
			{
				isHideHint = true;
			}
			if (notPlacedHintObjects == null || notPlacedHintObjects.Count == 0)
			{
				return;
			}
			foreach (NotPlacedHint notPlacedHint in notPlacedHintObjects)
			{
				notPlacedHint.notPlacedHintShowing = false;
				notPlacedHint.notPlacedHintTime = 0;

				if(notPlacedHint.hintBlockNotPlaced.layer1GameObject && notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.childCount > 0 && notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.GetChild(0) && notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.GetChild(0).gameObject)
				{
					Destroy(notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.GetChild(0).gameObject);

					notPlacedHint.hintBlockNotPlaced.layer1GameObject.transform.rotation = Quaternion.identity;
				}

				if (notPlacedHint.hintBlockPlaced.layer1GameObject)
				{
					notPlacedHint.hintBlockPlaced.layer1GameObject.transform.rotation = Quaternion.identity;
				}

				if (notPlacedHint.hintBlockPlaced.layer2GameObject)
				{
					notPlacedHint.hintBlockPlaced.layer2GameObject.transform.rotation = Quaternion.identity;
				}

				if (notPlacedHint.hintBlockPlaced.layer3GameObject)
				{
					notPlacedHint.hintBlockPlaced.layer3GameObject.transform.rotation = Quaternion.identity;
				}


				notPlacedHint.hintBlockNotPlaced.IsCorrectHint = false;
			}

			// The list is cleared after the loop, because removing entries while iterating over it
			// with foreach would throw.
			notPlacedHintObjects.Clear();
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC110:" + iex.Message, false);
		}

	}
	#endregion HideHintWrong

	#region toggle to cam image
	/// <summary>
	/// The camera button starts at anchored y = -280 and the Update branch slides it up with the
	/// header.
	/// </summary>
	public void ChangeToggleToCam()
	{
		CameraButton.SetActive(true);
		CameraButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -280, 0);
		toggleToCamTime = 0;
		toggleToCamAnim = true;
	}

	/// <summary>
	/// Instant reverse of the swap. The header goes 200 below the canvas top. For example, with
	/// canvas y 0 and rect yMax 960, the header's local y is 760.
	/// </summary>
	public void ChangeCamToToggle()
	{
		CameraButton.SetActive(false);
		ToggleButton.SetActive(true);
		float topCanvas = canvas.position.y + canvas.rect.yMax;
		InGameHeader.GetComponent<RectTransform>().localPosition = new Vector3(0, topCanvas - 200, 0);
		ToggleButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 120, 0);
	}
	#endregion toggle to cam image

	#region Stuck
	/// <summary>
	/// Starts the pulse from scale 1 growing. Calls made while it is already pulsing are ignored.
	/// </summary>
	public void ShowUserStuck()
	{
		if (HintButton && !stuckAnim)
		{
			stuckAnimSign = 1;
			stuckAnimTime = 0;
			stuckAnim = true;
		}
	}

	/// <summary>
	/// Stops the pulse wherever it is and snaps the button back to full size.
	/// </summary>
	public void HideUserStuck()
	{
		stuckAnim = false;
		if (HintButton)
		{
			HintButton.localScale = Vector3.one;
		}
	}
	#endregion Stuck

	#region Menu
	/// <summary>
	/// In-game, the small hint offer is tucked aside first. The visible buttons are collected again
	/// on each open, so buttons switched on or off since the last open are handled, and they are
	/// placed at their starting angles before the first frame.
	/// </summary>
	void OpenMenu()
	{
		try
		{
			if (GameController.enabled)
			{
				GoToMinimizedHintSpecialOfferSmall();
			}

			if (!menuOpeningAnim && !menuClosingAnim)
			{
				SFXController.PlaySFX(Controller.SFX.ToggleMenu);
				isMenuOpen = true;
				menuChilds = new List<RectTransform>();
				for(int i = 0; i < menuUIGlobalController.menuButtonsParent.childCount; i++)
				{
					if(menuUIGlobalController.menuButtonsParent.GetChild(i).gameObject.activeSelf)
						menuChilds.Add(menuUIGlobalController.menuButtonsParent.GetChild(i).gameObject.GetComponent<RectTransform>());
				}

				for (var i = 0; i < menuChilds.Count; i++)
				{
					menuChilds[i].localPosition = Graphics.UtilitiesCurves.GetCircle(0, -70, menuRadius, 165 + (i + 1) * (210) / (menuChilds.Count + 1));
				}

				canvasMenu.SetActive(true);
				menuOpeningTime = 0;
				menuOpeningAnim = true;
			}
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC113:" + iex.Message, false);
		}
	}

	/// <summary>
	/// The toggle sound is skipped if the soft button sound is still playing, so the two clips do
	/// not overlap.
	/// </summary>
	public void CloseMenu()
	{
		if (GameController.enabled)
		{
			BackFromMinimizedHintSpecialOfferSmall();
		}

		if (!menuOpeningAnim && !menuClosingAnim)
		{
			if (!SFXController.buttonSoftAudioSource.isPlaying)
			{
				SFXController.PlaySFX(Controller.SFX.ToggleMenu);
			}
			menuClosingTime = 0;
			menuClosingAnim = true;
		}
	}
	#endregion Menu

	#region ExitPanel

	public void ShowExitPanel()
	{
		SFXController.PlaySFX(Controller.SFX.ButtonSoft);
		panelIsOpen = true;
		// The panel starts above the screen, and the Update branch slides it down to rest at y =
		// 0.
		pnlExitBG.localPosition = new Vector3(0, 2320);
		canvasExit.SetActive(true);
		exitPanelShowingTime = 0;
		exitPanelShowing = true;
	}

	/// <summary>
	/// There is no guard here, so calling it during a hide restarts the count from 0.
	/// </summary>
	public void HideExitPanel()
	{
		exitPanelHidingTime = 0f;
		exitPanelHiding = true;
	}
	#endregion ExitPanel

	#region NoAdsPanel

	public void HideNoAdsPanel()
	{
		noAdsPanelHidingTime = 0f;
		noAdsPanelHiding = true;
	}
	#endregion ExitPanel

	#region HintsPanel

	public void HideHintsPanel()
	{
		if (panelIsOpen)
		{
			hintsPanelHidingTime = 0f;
			hintsPanelHiding = true;
		}
	}
	#endregion HintsPanel

	#region CrossPromotionPanel
	/// <summary>
	/// The analytics view event is sent only once per device, tracked by a PlayerPrefs flag.
	/// </summary>
	public void ShowCrossPromotion()
	{
		panelIsOpen = true;
		crossPromoImage.localPosition = new Vector3(0, 2320);
		canvasCrossPromo.SetActive(true);
		crossPromoPanelShowingTime = 0;
		crossPromoPanelShowing = true;

		if(PlayerPrefs.GetInt("firebase_analytics_crosspromotion_view", 0) == 0)
		{
			FirebaseAnalyticsController.SendEvent_Custom("crosspromotion_view");
			PlayerPrefs.SetInt("firebase_analytics_crosspromotion_view", 1);
		}
	}

	/// <summary>
	/// Ignored while a hide is already running or when no panel is marked open, so double taps do
	/// not restart the slide.
	/// </summary>
	public void HidewCrossPromotion()
	{
		if (!crossPromoPanelHiding && panelIsOpen)
		{
			SFXController.PlaySFX(Controller.SFX.ButtonSoft);
			crossPromoPanelHidingTime = 0f;
			crossPromoPanelHiding = true;
		}
	}
	#endregion CrossPromotionPanel

	#region MessagePanel
	/// <summary>
	/// Error messages and ordinary messages differ only in text colour.
	/// </summary>
	public void ShowMessagePanel(string textMessage, bool isError)
	{
		messageBoxIsOpen = true;
		pnlMessageBoxBG.localPosition = new Vector3(0, 2320);
		txtMessageBox.text = textMessage;
		if (isError)
		{
			txtMessageBox.color = textErrorColor;
		}
		else
		{
			txtMessageBox.color = textNonErrorColor;
		}
		canvasMessageBox.SetActive(true);
		messageBoxPanelShowingTime = 0;
		messageBoxPanelShowing = true;
	}

	public void HideMessagePanel()
	{
		messageBoxPanelHidingTime = 0f;
		messageBoxPanelHiding = true;
	}
	#endregion

	#region RatePanel

	public void ShowRatePanel()
	{
		panelIsOpen = true;
		pnlRateBG.localPosition = new Vector3(0, 2320);
		canvasRate.SetActive(true);
		ratePanelShowingTime = 0;
		ratePanelShowing = true;
	}

	public void HideRatePanel()
	{
		ratePanelHidingTime = 0f;
		ratePanelHiding = true;
	}
	#endregion RatePanel

	/// <summary>
	/// Short pause between the two chapter-unlock stages, with the swipe sound marking the second
	/// stage.
	/// </summary>
	IEnumerator UnlockChpaterDelay()
	{
		yield return new WaitForSeconds(0.2f);
		SFXController.PlaySFX(Controller.SFX.Swipe);
		unlockChapterAnimSecond = true;
	}


	#region UnlockWorld

	/// <summary>
	/// The world controller is told about the unlock 0.2 s after the first stage. A further 0.6 s
	/// later the home controller plays the second part of the unlock.
	/// </summary>
	IEnumerator UnlockWorldDelay()
	{
		yield return new WaitForSeconds(0.2f);
		WorldController.WorldUnlocked();
		yield return new WaitForSeconds(0.6f);
		SFXController.PlaySFX(Controller.SFX.SuccessPanel);

		newHomeController.ShowUnlockAnimSecondPart(WorldController.currentWorld.ID, false);
	}

	#endregion

	#region Loading Actions
	/// <summary>
	/// The rotation is reset so every spin starts from the same pose.
	/// </summary>
	public void ShowLoading()
	{
		LoadingImage.localRotation = Quaternion.identity;
		canvasLoading.SetActive(true);
		loadingAnim = true;
	}

	public void HideLoading()
	{
		loadingAnim = false;
		canvasLoading.SetActive(false);
	}
	#endregion

	#region Floating Buttons

	/// <summary>
	/// Only starts when both buttons are hidden, so repeated calls made every frame during a fade
	/// do nothing after the first one.
	/// </summary>
	public void ShowFloatingBtns()
	{
		if (!HotDealButton.gameObject.activeSelf && !VIPButton.gameObject.activeSelf)
		{
			HotDealButton.gameObject.SetActive(true);
			VIPButton.gameObject.SetActive(true);
			canvasSpecialOffer.SetActive(true);
			isShowingFloatingBtns = true;
		}
	}

	/// <summary>
	/// Only starts when both buttons are visible. The buttons are deactivated at the end of the
	/// slide, so later calls do nothing.
	/// </summary>
	public void HideFloatingBtns()
	{
		if (HotDealButton.gameObject.activeSelf && VIPButton.gameObject.activeSelf)
		{
			isHidingFloatingBtns = true;
		}
	}

	#endregion

	#region Transition World to Game

	/// <summary>
	/// The overlay starts clear with the sign set to fade in. The chosen chapter is kept until the
	/// fade peaks.
	/// </summary>
	public void ShowTransitionWorldtoGame(int startChapter)
	{
		isAnimating = true;
		isPreviewWorldTransitionWTG = false;
		transitionWtGChapterNo = startChapter;
		TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, 0);
		transitionSign = 1;
		canvasTransitionImage.SetActive(true);
		isTransitionWtG = true;
		HideSwipeGuide();
	}

	public void ShowTransitionWorldtoGame_Preview()
	{
		isAnimating = true;
		isPreviewWorldTransitionWTG = true;
		TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, 0);
		transitionSign = 1;
		canvasTransitionImage.SetActive(true);
		isTransitionWtG = true;
		HideSwipeGuide();
	}

	#endregion

	#region Transition Game to World

	/// <summary>
	/// Stores every argument for BacktoMenuFinal and StartWorldProgressAnimation, which run at the
	/// peak and at the end of the fade.
	/// </summary>
	public void ShowTransitionGametoWorld(int worldID, bool isWorldChanging, bool isChapterChanging, int currentLevel, bool unlockNextWorld)
	{
		isAnimating = true;
		worldIDGtW = worldID;
		isWorldChangingGtW = isWorldChanging;
		isChapterChangingGtW = isChapterChanging;
		currentLevelGtW = currentLevel;
		unlockNextWorldGtW = unlockNextWorld;
		TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, 0);
		transitionSign = 1;
		canvasTransitionImage.SetActive(true);
		isTransitionGtW = true;
	}

	/// <summary>
	/// Preview uses fixed defaults of no world or chapter change, level 1 and no unlock. It also
	/// skips the progress animation at the end.
	/// </summary>
	public void ShowTransitionGametoWorld_Preview(int worldID)
	{
		isAnimating = true;
		worldIDGtW = worldID;
		isWorldChangingGtW = false;
		isChapterChangingGtW = false;
		currentLevelGtW = 1;
		unlockNextWorldGtW = false;
		TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, 0);
		transitionSign = 1;
		canvasTransitionImage.SetActive(true);
		isTransitionGtW = true;
		isTransisionGTW_Preview = true;
	}

	#endregion

	#region Transition World to World
	/// <summary>
	/// Uses its own overlay and a faster fade, but shares transitionSign with the other fades.
	/// </summary>
	public void ShowTransitionWorldtoWorld()
	{
		isAnimating = true;
		TransitionImageWtW.color = new Color(TransitionImageWtW.color.r, TransitionImageWtW.color.g, TransitionImageWtW.color.b, 0);
		transitionSign = 1;
		canvasTransitionImageWtW.SetActive(true);
		isTransitionWtW = true;
	}
	#endregion

	#region Transition World to Fast Main Menu
	public void ShowTransitionWorldtoFastMenu()
	{
		isAnimating = true;
		TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, 0);
		transitionSign = 1;
		canvasTransitionImage.SetActive(true);
		isTransition_WorldToFastMenu = true;
		HideSwipeGuide();
	}

	public void ShowTransitionFastToWorld()
	{
		isAnimating = true;
		TransitionImage.color = new Color(TransitionImage.color.r, TransitionImage.color.g, TransitionImage.color.b, 0);
		transitionSign = 1;
		canvasTransitionImage.SetActive(true);
		isTransition_FastToWorld = true;
	}
	#endregion

	#region Show Leaderboard Anim
	public void ShowLeaderboardAnim()
	{
		leaderboardAnim = true;
	}

	/// <summary>
	/// Stops the spin and puts the icon back upright.
	/// </summary>
	public void HideLeaderboardAnim()
	{
		leaderboardAnim = false;
		LeaderboardTransform.localRotation = Quaternion.identity;
	}
	#endregion

	#region Show Achievement Anim
	public void ShowAchievementAnim()
	{
		achievementAnim = true;
	}

	public void HideAchievementAnim()
	{
		achievementAnim = false;
		AchievementTransform.localRotation = Quaternion.identity;
	}
	#endregion

	#region Show GoogleSignIn Anim
	public void ShowGoogleSignInAnim()
	{
		googleSignInAnim = true;
	}

	public void HideGoogleSignInAnim()
	{
		googleSignInAnim = false;
		if (menuUIGlobalController.btnGooglePlayOff.activeSelf)
			menuUIGlobalController.btnGooglePlayOff.GetComponent<RectTransform>().localRotation = Quaternion.identity;

		if (menuUIGlobalController.btnGooglePlayOn.activeSelf)
			menuUIGlobalController.btnGooglePlayOn.GetComponent<RectTransform>().localRotation = Quaternion.identity;
	}
	#endregion

	#region Hint Tutorial Anim
	/*  step0 = animating TryAgainAndHint
		step1 = animating HintMessage01
		step2 = animating HintMessage02
		step3 = animating Menu
		step4 = animating GoToShop
		step5 = animating BackToMenu

		*/
	public void ShowHintTutorial()
	{
		// Raises the hint button and its count 400 above rest, so tutorial step 0 can drop them
		// into place, then starts at step -1 with a 20-frame pause.
		hintIsVisible = true;
		hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintTextInitial.y + 400f, hintCountText.GetComponent<RectTransform>().localPosition.z);
		HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, hintButtonInitial.y + 400f, HintButton.GetComponent<RectTransform>().localPosition.z);
		hintTutPanel.SetActive(true);
		hintAnimStepCounter = -1;
		hintTutorialTime = 0;
		hintTutorialAnim = true;
	}

	/// <summary>
	/// Leaves only the shop usable. Every other active menu button, and the hot-deal button, is
	/// made non-interactable, and the hot-deal button's child images are hidden.
	/// </summary>
	private void HintTutorialMiddleStep()
	{
		menuChildren = new List<Button>();
		for (int i = 0; i < menuUIGlobalController.menuButtonsParent.childCount; i++)
		{
			if (menuUIGlobalController.menuButtonsParent.GetChild(i).gameObject.activeSelf && menuUIGlobalController.menuButtonsParent.GetChild(i).gameObject != shopButton.gameObject)
			{
				menuChildren.Add(menuUIGlobalController.menuButtonsParent.GetChild(i).gameObject.GetComponent<Button>());
			}
		}

		menuChildren.Add(HotDealButton.gameObject.GetComponent<Button>());

		for (int i = 0; i < HotDealButton.gameObject.transform.childCount; i++)
		{
			HotDealButton.gameObject.transform.GetChild(i).GetComponent<Image>().enabled = false;
		}

		for (int i = 0; i < menuChildren.Count; i++)
		{
			menuChildren[i].interactable = false;
		}
	}

	/// <summary>
	/// Undoes HintTutorialMiddleStep, closes the menu if it is open and stops the tutorial branch.
	/// </summary>
	public void HideHintTutorial()
	{
		if (menuChildren != null)
		{
			for (int i = 0; i < menuChildren.Count; i++)
			{
				menuChildren[i].interactable = true;
			}
		}

		for (int i = 0; i < HotDealButton.gameObject.transform.childCount; i++)
		{
			HotDealButton.gameObject.transform.GetChild(i).GetComponent<Image>().enabled = true;
		}

		var isAd = DataStoredOnDevice.GameData.IsNoAds;
		var hints = DataStoredOnDevice.GameData.Hints;//total currency
		var unlockWorld = DataStoredOnDevice.GameData.UnlockedWorlds;//total currency

        hintTutPanel.SetActive(false);
		hintTutText1.SetActive(false);
		hintTutText2.SetActive(false);
		if (isMenuOpen)
		{
			CloseMenu();
		}

		hintTutorialAnim = false;
	}
	#endregion

	#region Shop
	/// <summary>
	/// Ignored while the shop is already sliding either way. The shop controller opens the
	/// requested tab before the slide starts.
	/// </summary>
	public void ShowShopPanel(ShopUIController.ShopTabs shopTabs = ShopUIController.ShopTabs.NoAds)
	{
		if (!shopPanelHiding && !shopPanelShowing)
		{
			panelIsOpen = true;
			pnlShopBG.localPosition = new Vector3(0, 2320);
			shopController.OpenShop(shopTabs);
			shopPanelShowingTime = 0;
			shopPanelShowing = true;
		}
	}

	public void HideInstrumentPanel(bool isClicked)
	{
		if (!instrumentPanelHiding && !instrumentPanelShowing)
		{
			if (isClicked)
			{
				SFXController.PlaySFX(Controller.SFX.ButtonSoft);
			}
			instrumentPanelHidingTime = 0;
			instrumentPanelHiding = true;
		}
	}

	/// <summary>
	/// The shop's actual close runs when the slide-out finishes, not here.
	/// </summary>
	public void HideShopPanel(bool isClicked)
	{
		if (!shopPanelHiding && !shopPanelShowing)
		{
			if (isClicked)
			{
				SFXController.PlaySFX(Controller.SFX.ButtonSoft);
			}
			shopPanelHidingTime = 0;
			shopPanelHiding = true;
		}
	}
	#endregion

	#region Hint Tutorial Board Reset
	/// <summary>
	/// Wraps every board block for the shrink-and-regrow reset and replays the try-again text from
	/// half scale. The blocks start one by one from a coroutine rather than all together.
	/// </summary>
	public void ResetBoardTutorialAnimation()
	{
		isTutorialReseting = true;
		tutorialBlocks.Clear();
		if (GameController.board.BlockList != null && GameController.board.BlockList.Count > 0)
		{
			for (int i = 0; i < GameController.board.BlockList.Count; i++)
			{
				TutorialBlock tutorialBlock = new TutorialBlock();
				tutorialBlock.block = GameController.board.BlockList[i];
				tutorialBlocks.Add(tutorialBlock);
			}
		}

		txtHint.transform.localPosition = new Vector3(0, txtHintInitialY, 0);
		txtHint.color = Color.white;
		txtHint.transform.localScale = new Vector3(0.5f, 0.5f, 0f);
		StartCoroutine(ShowTryAgainTutorialHint());
		StartCoroutine(ShowTutorialResetAnim(tutorialBlocks));
	}

	/// <summary>
	/// Starts one block every 0.05 s and plays the refresh sound on every seventh block, at indexes
	/// 0, 7, 14 and so on. The list passed in is the shared field, so clearing it elsewhere also
	/// affects this loop.
	/// </summary>
	IEnumerator ShowTutorialResetAnim(List<TutorialBlock> tutorialBlocksDelay)
	{
		if (tutorialBlocksDelay != null && tutorialBlocksDelay.Count > 0)
			for (int i = 0; i < tutorialBlocksDelay.Count; i++)
			{
				yield return new WaitForSeconds(0.05f);
				if (i % 7 == 0)
				{
					SFXController.PlaySFX(Controller.SFX.Refresh);
				}
				tutorialBlocksDelay[i].isShrinking = true;
			}
	}

	/// <summary>
	/// Runs once per frame by starting itself again. The text rises 0.2 and loses 0.011 alpha each
	/// frame, so it lasts about 91 frames, and its scale grows from 0.5 to 1 over the first few
	/// frames.
	/// </summary>
	IEnumerator ShowTryAgainTutorialHint()
	{
		yield return new WaitForEndOfFrame();

		txtHint.transform.localPosition = new Vector3(0, txtHint.transform.localPosition.y + 0.2f, 0);
		txtHint.color = new Color(1, 1, 1, txtHint.color.a - 0.011f);
		if (txtHint.transform.localScale.x < 1f)
		{
			txtHint.transform.localScale = new Vector3(txtHint.transform.localScale.x + 0.1f, txtHint.transform.localScale.y + 0.1f, 1f);
		}

		if (txtHint.color.a > 0)
		{
			StartCoroutine(ShowTryAgainTutorialHint());
		}
	}

	void Reshuffle(List<TutorialBlock> blocks)
	{
		// Knuth shuffle algorithm
		for (int t = 0; t < blocks.Count; t++)
		{
			TutorialBlock tmp = blocks[t];
			// With integer arguments the upper bound of Random.Range is exclusive, so r can be any
			// index from t to the last.
			int r = UnityEngine.Random.Range(t, blocks.Count);
			blocks[t] = blocks[r];
			blocks[r] = tmp;
		}
	}

	/// <summary>
	/// The caller must itself run this as a coroutine. After the delay, it only starts the wrapped
	/// coroutine.
	/// </summary>
	public IEnumerator StartCoroutineWithDelay(IEnumerator coroutine, float delay)
	{
		yield return new WaitForSeconds(delay);
		StartCoroutine(coroutine);
	}

	/// <summary>
	/// Fades the intro text by 0.02 per frame, about 50 frames, then tells the game controller it
	/// has finished. If the level changes or play stops, the text is restored to opaque white and
	/// the fade ends without that call.
	/// </summary>
	public IEnumerator FadeOutIntroTutTextAnim()
	{
		yield return new WaitForEndOfFrame();
		if (GameController.hasLevelChangedToSetTutTxt || (GameController.state != Controller.InGameController.State.InGame && GameController.state != Controller.InGameController.State.InTutorial))
		{
			txtTutorial.color = Color.white;
			yield break;
		}
		txtTutorial.color = new Color(1, 1, 1, txtTutorial.color.a - 0.02f);
		if (txtTutorial.color.a > 0)
		{
			StartCoroutine(FadeOutIntroTutTextAnim());
		}
		else
		{
			GameController.BackFromTutTextAnim();
		}
	}

	/// <summary>
	/// Fades in by 0.05 per frame, about 20 frames. If the level finishes or a new game starts, the
	/// text is shown fully at once.
	/// </summary>
	public IEnumerator FadeInTutTextAnim()
	{
		yield return new WaitForEndOfFrame();
		if (GameController.state == Controller.InGameController.State.LevelFinished || GameController.state == Controller.InGameController.State.NewGameStarting)
		{
			txtTutorial.color = Color.white;
			yield break;
		}
		txtTutorial.color = new Color(1, 1, 1, txtTutorial.color.a + 0.05f);
		if (txtTutorial.color.a < 1)
		{
			StartCoroutine(FadeInTutTextAnim());
		}
	}


	/// <summary>
	/// The shadow starts clear so the Update branch can fade it in to 0.6.
	/// </summary>
	public void ShowBlockCountTutorial()
	{
		if (GameController.currentWorldID == 1)
		{
			blockCountAnimSclaeFactor = (0.01f);
		}
		else
		{
			blockCountAnimSclaeFactor = (0.06f);
		}

		blockCountTutorialShadowImage.color = new Color(blockCountTutorialShadowImage.color.r, blockCountTutorialShadowImage.color.g, blockCountTutorialShadowImage.color.b, 0);
		blockCountTutorial = true;
	}

	/// <summary>
	/// Resets the counter to full size and hands the shadow fade-out to blockCountTutorialEnd.
	/// </summary>
	public void HideBlockCountTutorial()
	{
		blockCountTutorialShadowImage.color = new Color(blockCountTutorialShadowImage.color.r, blockCountTutorialShadowImage.color.g, blockCountTutorialShadowImage.color.b, 0.6f);
		if (GameController.currentWorldID == 1)
		{
			blockCountNew.localScale = Vector3.one;
		}
		else
		{
			blockCount.localScale = Vector3.one;
		}

		blockCountTutorial = false;
		blockCountTutorialEnd = true;
	}

	/// <summary>
	/// Ignored while the button is already moving or already shown.
	/// </summary>
	public void ShowHintButton()
	{
		if (!hintButtonShowing && !hintButtonHiding && !hintIsVisible)
		{
			hintButtonShowTime = 0;
			hintButtonShowing = true;
			hintIsVisible = true;
		}
	}

	public void HideHintButton()
	{
		if (!hintButtonShowing && !hintButtonHiding && hintIsVisible)
		{
			hintButtonHideTime = 0;
			hintButtonHiding = true;
			hintIsVisible = false;
		}
	}

	/// <summary>
	/// Snaps the button to its resting pose without animation, under the same guards as the
	/// animated version.
	/// </summary>
	public void ShowHintButtonImmediately()
	{
		if (!hintButtonShowing && !hintButtonHiding && !hintIsVisible)
		{
			hintIsVisible = true;
			hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintTextInitial.y, hintCountText.GetComponent<RectTransform>().localPosition.z);
			HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, hintButtonInitial.y, HintButton.GetComponent<RectTransform>().localPosition.z);
		}
	}

	public void HideHintButtonImmediately()
	{
		if (!hintButtonShowing && !hintButtonHiding && hintIsVisible)
		{
			hintIsVisible = false;
			hintCountText.GetComponent<RectTransform>().localPosition = new Vector3(hintCountText.GetComponent<RectTransform>().localPosition.x, hintTextInitial.y + 400f, hintCountText.GetComponent<RectTransform>().localPosition.z);
			HintButton.GetComponent<RectTransform>().localPosition = new Vector3(HintButton.GetComponent<RectTransform>().localPosition.x, hintButtonInitial.y + 400f, HintButton.GetComponent<RectTransform>().localPosition.z);
		}
	}

	#endregion

	#region Unlock World This/All Panel
	/// <summary>
	/// Also marks the world-unlock UI as open. Both this panel's hide and the unlock-all hide clear
	/// that mark.
	/// </summary>
	public void ShowUnlockThisPanel()
	{
		panelIsOpen = true;
		unlockWorldIsOpen = true;
		pnlUnlockThisBG.localPosition = new Vector3(0, 2320);
		canvasUnlockThis.SetActive(true);
		unlockThisPanelShowingTime = 0;
		unlockThisPanelShowing = true;
	}

	public void HideUnlockThisPanel()
	{
		SFXController.PlaySFX(Controller.SFX.ButtonSoft);
		unlockThisPanelHidingTime = 0f;
		unlockThisPanelHiding = true;
	}

	public void ShowUnlockAllPanel()
	{
		panelIsOpen = true;
		unlockWorldIsOpen = true;
		pnlUnlockAllBG.localPosition = new Vector3(0, 2320);
		canvasUnlockAll.SetActive(true);
		unlockAllPanelShowingTime = 0;
		unlockAllPanelShowing = true;
	}

	public void HideUnlockAllPanel()
	{
		SFXController.PlaySFX(Controller.SFX.ButtonSoft);
		unlockAllPanelHidingTime = 0f;
		unlockAllPanelHiding = true;
	}
	#endregion

	#region Unlock World Desc
	/// <summary>
	/// Values 0, 1 and 2 pick the localized text. Any other value keeps the previous text but still
	/// opens the panel.
	/// </summary>
	public void ShowUnlockDescPanel(int desc)
	{
		descShown = desc;
		if (desc == 0)
		{
			unlockDescText.ChangeText("FAST_MODE_CONDITION");
		}
		else if (desc == 1)
		{
			unlockDescText.ChangeText("PAN_FLUTE_CONDITION");
		}
		else if (desc == 2)
		{
			unlockDescText.ChangeText("PANFLUTE_UNLOCKED");
		}

		panelIsOpen = true;
		pnlUnlockDescBG.localPosition = new Vector3(0, 2320);
		canvasUnlockDesc.SetActive(true);
		unlockDescPanelShowingTime = 0;
		unlockDescPanelShowing = true;
	}

	public void HideUnlockDescPanel()
	{
		SFXController.PlaySFX(Controller.SFX.ButtonSoft);
		unlockDescPanelHidingTime = 0f;
		unlockDescPanelHiding = true;
	}
	#endregion

	#region Fast Mode
	/// <summary>
	/// Without animation the panel appears at once. With animation it scales up, optionally 0.3 s
	/// later. In every case the in-game canvas is hidden immediately.
	/// </summary>
	public void ShowFastModePnl(bool adAvailable, bool withAnim, bool withDelay)
	{
		try
		{
			if (withAnim)
			{
				if (withDelay)
				{
					StartCoroutine(ShowFastModePnelDelay());
				}
				else
				{
					ShowWithScaleAnim(CanvasFastMode.GetComponent<RectTransform>());
					CanvasFastModeEffect.SetActive(true);
				}
			}
			else
			{
				CanvasFastMode.gameObject.SetActive(true);
				CanvasFastModeEffect.SetActive(true);
			}

			CanvasFastModeInGame.gameObject.SetActive(false);
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC3614:" + iex.Message, false);
		}
	}

	private IEnumerator ShowFastModePnelDelay()
	{
		yield return new WaitForSeconds(0.3f);

		ShowWithScaleAnim(CanvasFastMode.GetComponent<RectTransform>());
		CanvasFastModeEffect.SetActive(true);

	}

	public void HideFastModePnl()
	{
		try
		{
			if (CanvasFastMode.gameObject.activeSelf)
			{
				HideWithScaleAnim(CanvasFastMode.gameObject.GetComponent<RectTransform>());

				CanvasFastModeEffect.SetActive(false);
			}
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC3625:" + iex.Message, false);
		}
	}

    /// <summary>
    /// Scales the revive panel in, then starts the button timers after a short pause.
    /// </summary>
    public void ShowRevivePnl()
    {
        try
        {
            ShowWithScaleAnim(CanvasRevive.GetComponent<RectTransform>());
            StartCoroutine(StartRevivePanelAnimations());
        }
        catch (Exception iex)
        {
            errorController.SubmitError("AC3674:" + iex.Message, false);
        }
    }

    public void HideRevivePnl()
    {
        try
        {
            if (CanvasRevive.gameObject.activeSelf)
            {
                HideWithScaleAnim(CanvasRevive.gameObject.GetComponent<RectTransform>());
            }
        }
        catch (Exception iex)
        {
            errorController.SubmitError("AC3675:" + iex.Message, false);
        }
    }



	/// <summary>
	/// Scales the fast-mode panel away and, half a second later, starts the countdown.
	/// </summary>
	public void StartCountDown(int tickTockCount, float tickTockTime)
	{
		try
		{
			HideWithScaleAnim(CanvasFastMode.GetComponent<RectTransform>());

			CanvasFastModeEffect.SetActive(false);

			StartCoroutine(StartCountDownDelay(tickTockCount, tickTockTime));

		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC3638:" + iex.Message, false);
		}
	}

	private IEnumerator StartCountDownDelay(int tickTockCount, float tickTockTime)
	{
		yield return new WaitForSeconds(0.5f);

		// The countdown text is looked up under the first child of the countdown canvas each time
		// the countdown starts, once the canvas is shown (inactive children are not searched).
		CanvasFastModeCountDown.gameObject.SetActive(true);
		CountDownText = (CanvasFastModeCountDown.GetChild(0).GetComponent<RectTransform>()).GetComponentInChildren<Text>(); ;
		CountDownText.text = tickTockCount.ToString();
		StartCoroutine(myCountDown(tickTockCount, tickTockTime));
	}

	/// <summary>
	/// Each tick waits time / count, then calls itself with one less tick and that share
	/// subtracted, so the ticks stay evenly spaced. For count 3 and time 3 s, it shows 3, 2 and 1 a
	/// second apart, then the zero call waits 0 s and finishes. A start of 0 waits the full time
	/// and finishes.
	/// </summary>
	public IEnumerator myCountDown(int tickTockCount, float tickTockTime)
	{
		if (tickTockCount != 0)
		{
			CountDownText.color = new Color(CountDownText.color.r, CountDownText.color.g, CountDownText.color.b, 1f);
			CountDownText.text = tickTockCount.ToString();
			fastModeController.Event_CountDownTick(tickTockCount);
			StartCoroutine(CountDownTextChanged());
		}

		yield return new WaitForSeconds(tickTockTime / (tickTockCount > 0 ? tickTockCount : 1));
		if (tickTockCount >= 1)
		{
			StartCoroutine(myCountDown(tickTockCount - 1, tickTockTime - (tickTockTime / tickTockCount)));
		}
		else
		{
			CanvasFastModeCountDown.gameObject.SetActive(false);
			CanvasFastModeCalibrations.gameObject.SetActive(false);
			fastModeController.Event_CountDownFinished();
		}
	}

	/// <summary>
	/// The digit starts fading half a second after each tick.
	/// </summary>
	private IEnumerator CountDownTextChanged()
	{
		yield return new WaitForSeconds(0.5f);
		countDownAnim = true;
	}

	public void ShowCalibrationsPnl()
	{
		try
		{
			CanvasFastModeCalibrations.gameObject.SetActive(true);
		}
		catch (Exception iex)
		{
			errorController.SubmitError("AC3650:" + iex.Message, false);
		}
	}

	/// <summary>
	/// Resets the text to size 100, fully opaque and at its start point before the Update branch
	/// plays the effect.
	/// </summary>
	public void FastLevelUp()
	{
		fastLevelUpText.gameObject.SetActive(true);
		fastLevelUpText.fontSize = 100;
		fastLevelUpText.color = new Color(1, 1, 1, 1f);
		fastLevelUpText.GetComponent<RectTransform>().localPosition = fastLevelUpTextSource;
		fastLevelUpTime = 0f;
		fastLevelUpAnim = true;
	}

	/// <summary>
	/// The board slides horizontally to x = 0 and keeps its current y.
	/// </summary>
	public void FastBoardEnterAnimation(Transform boardTransform)
	{
		this.fastBoardTransform = boardTransform;
		this.fastBoardInitialPosition = fastBoardTransform.position;
		this.fastBoardTargetPosition = new Vector2(0f, this.fastBoardInitialPosition.y);
		this.fastBoardEntranceTimeMultiplier = 0f;
		this.fastBoardEntranceTime = 0f;
		this.fastBoardEntranceAnim = true;
	}

	private void HideWithScaleAnim(RectTransform targetTransform)
	{
		this.hideWithScaleTargetTransform = targetTransform;
		this.hideWithScaleTimeMultiplier = 0f;
		this.hideWithScaleAnimTime = 0f;
		this.hideWithScaleAnim = true;
	}

	/// <summary>
	/// The target is set to zero scale and activated before the animation starts, so it never shows
	/// at full size first.
	/// </summary>
	public void ShowWithScaleAnim(RectTransform targetTransform)
	{
		targetTransform.localScale = Vector3.zero;
		targetTransform.gameObject.SetActive(true);
		this.showWithScaleTargetTransform = targetTransform;
		this.showWithScaleTimeMultiplier = 0f;
		this.showWithScaleAnimTime = 0f;
		this.showWithScaleAnim = true;
	}

    /// <summary>
    /// After 0.4 s the accept button's fill starts draining, and the decline button is made
    /// invisible and disabled. Two seconds later it fades in and becomes clickable as the fade
    /// begins.
    /// </summary>
    public IEnumerator StartRevivePanelAnimations()
    {
        yield return new WaitForSeconds(0.4f);

        ImgReviveYesBtn.fillAmount = 1;
        YesReviveBtnTimerAnimation = true;

        ImgReviveNoBtn.color = new Color(1, 1, 1, 0);
        ImgReviveNoBtn.transform.GetComponent<Button>().interactable = false;
        StartCoroutine(StartNoReviveBtnAnimation());
    }

	private IEnumerator StartNoReviveBtnAnimation()
	{
		yield return new WaitForSeconds(2);

		NoReviveBtnTimerAnimation = true;
		ImgReviveNoBtn.transform.GetComponent<Button>().interactable = true;
	}

    /// <summary>
    /// Stops only the accept countdown, so the decline fade-in carries on.
    /// </summary>
    public void DisableReviveAnimations()
    {
        YesReviveBtnTimerAnimation = false;
    }


    #endregion

    #region Unlock Instrument Small and Large Panel

    #region Swipe Guide

    public void ShowSwipeGuide()
	{
		swipeGuide.SetActive(true);
	}

	public void HideSwipeGuide()
	{
		if(swipeGuide.activeSelf)
			swipeGuide.SetActive(false);
	}
	#endregion


	public void ShowInstrumentDetailsPanel(Controller.Instrument instrument)
	{
		// Removing the old listeners first makes the buy button call only the purchase for the
		// instrument shown now.
		btnlockInstrumentLargeOnBuy.onClick.RemoveAllListeners();
		switch (instrument)
		{
			// Santur and pan flute use the small panel with no price or buy button.
			case Controller.Instrument.Santur:
				instrumentUnlockDescTextSmall.ChangeText("KEY_UNLOCK_SANTUR");
				instrumentUnlockConditionTextSmall.ChangeText("SANTUR_CONDITION");
				panelIsOpen = true;
				unlockInstrumentsIsOpen = true;
				pnlUnlockInstrumentDetailSmallBG.localPosition = new Vector3(0, 2320);
				canvasUnlockInstrumentDetailSmall.SetActive(true);
				unlockInstrumentSmallPanelShowingTime = 0;
				unlockInstrumentSmallPanelShowing = true;
				break;

			case Controller.Instrument.PanFlute:
				instrumentUnlockDescTextSmall.ChangeText("KEY_UNLOCK_PAN_FLUTE");
				instrumentUnlockConditionTextSmall.ChangeText("PAN_FLUTE_CONDITION");
				panelIsOpen = true;
				unlockInstrumentsIsOpen = true;
				pnlUnlockInstrumentDetailSmallBG.localPosition = new Vector3(0, 2320);
				canvasUnlockInstrumentDetailSmall.SetActive(true);
				unlockInstrumentSmallPanelShowingTime = 0;
				unlockInstrumentSmallPanelShowing = true;
				break;

			case Controller.Instrument.Bells:
				instrumentUnlockDescTextLarge.ChangeText("KEY_UNLOCK_BELLS");
				instrumentUnlockConditionTextLarge.ChangeText("BELLS_CONDITION");
				// The price comes from a saved store string, with a fixed default text if none is
				// saved.
				txtUnlockInstrumentLargePrice.text = PlayerPrefs.GetString("Bells_price_string", "2.49€");
				btnlockInstrumentLargeOnBuy.onClick.AddListener(WorldController.shopUIController.On_BtnBuyBells_Clicked);
				panelIsOpen = true;
				unlockInstrumentsIsOpen = true;
				pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, 2320);
				canvasUnlockInstrumentDetailLarge.SetActive(true);
				unlockInstrumentLargePanelShowingTime = 0;
				unlockInstrumentLargePanelShowing = true;
				break;

			case Controller.Instrument.HangDrum:
				instrumentUnlockDescTextLarge.ChangeText("KEY_UNLOCK_HANG_DRUM");
				instrumentUnlockConditionTextLarge.ChangeText("HANG_DRUM_CONDITION");
				txtUnlockInstrumentLargePrice.text = PlayerPrefs.GetString("HangDrum_price_string", "3.49€");
				btnlockInstrumentLargeOnBuy.onClick.AddListener(WorldController.shopUIController.On_BtnBuyHangDrum_Clicked);
				panelIsOpen = true;
				unlockInstrumentsIsOpen = true;
				pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, 2320);
				canvasUnlockInstrumentDetailLarge.SetActive(true);
				unlockInstrumentLargePanelShowingTime = 0;
				unlockInstrumentLargePanelShowing = true;
				break;

			case Controller.Instrument.Whistle:
				instrumentUnlockDescTextLarge.ChangeText("KEY_UNLOCK_WHISTLE");
				instrumentUnlockConditionTextLarge.ChangeText("WHISTLE_CONDITION");
				txtUnlockInstrumentLargePrice.text = PlayerPrefs.GetString("Whistle_price_string", "3.49€");
				btnlockInstrumentLargeOnBuy.onClick.AddListener(WorldController.shopUIController.On_BtnBuyWhistle_Clicked);
				panelIsOpen = true;
				unlockInstrumentsIsOpen = true;
				pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, 2320);
				canvasUnlockInstrumentDetailLarge.SetActive(true);
				unlockInstrumentLargePanelShowingTime = 0;
				unlockInstrumentLargePanelShowing = true;
				break;

			case Controller.Instrument.Guitar:
				instrumentUnlockDescTextLarge.ChangeText("KEY_UNLOCK_GUITAR");
				instrumentUnlockConditionTextLarge.ChangeText("GUITAR_CONDITION");
				txtUnlockInstrumentLargePrice.text = PlayerPrefs.GetString("Guitar_price_string", "3.49€");
				btnlockInstrumentLargeOnBuy.onClick.AddListener(WorldController.shopUIController.On_BtnBuyGuitar_Clicked);
				panelIsOpen = true;
				unlockInstrumentsIsOpen = true;
				pnlUnlockInstrumentDetailLargeBG.localPosition = new Vector3(0, 2320);
				canvasUnlockInstrumentDetailLarge.SetActive(true);
				unlockInstrumentLargePanelShowingTime = 0;
				unlockInstrumentLargePanelShowing = true;
				break;

			// Other instruments open nothing, but the buy button's listeners have already been
			// cleared.
			default:
				break;
		}
	}

	/// <summary>
	/// If both panels are active, the small one is hidden first.
	/// </summary>
	public void HideInstrumentDetailsPanel(bool isSoftSound)
	{
		if (canvasUnlockInstrumentDetailSmall.activeSelf)
		{
			if (isSoftSound)
			{
				SFXController.PlaySFX(Controller.SFX.ButtonSoft);
			}
			unlockInstrumentSmallPanelHidingTime = 0f;
			unlockInstrumentSmallPanelHiding = true;
		}
		else if (canvasUnlockInstrumentDetailLarge.activeSelf)
		{
			if (isSoftSound)
			{
				SFXController.PlaySFX(Controller.SFX.ButtonSoft);
			}
			unlockInstrumentLargePanelHidingTime = 0f;
			unlockInstrumentLargePanelHiding = true;
		}
	}
	#endregion

	/// <summary>
	/// Only one message shows at a time. The component gets this controller so it can use it while
	/// the message plays.
	/// </summary>
	public void ShowAhsant(string message)
	{
		if (!ahsantObject.activeSelf)
		{
			ahsantObject.SetActive(true);
			ahsantObject.GetComponent<Ahsant>().StartText(message, this);
		}
	}

	#region Hint Special Offer
	/// <summary>
	/// Not shown while either the large or the small offer is already visible.
	/// </summary>
	public void ShowHintSpecialOfferLarge()
	{
		if (!canvasHintSpecialOfferLarge.activeSelf && !canvasHintSpecialOfferSmall.activeSelf)
		{
			panelIsOpen = true;
			pnlHintSpecialOfferLargeBG.localPosition = new Vector3(0, 2320);
			canvasHintSpecialOfferLarge.SetActive(true);
			hintSpecialOfferLargePanelShowingTime = 0;
			hintSpecialOfferLargePanelShowing = true;
		}
	}

	public void HideHintSpecialOfferLarge(bool shouldShowSmallSpecialHintPanel)
	{
		hintSpecialOfferLargePanelHidingTime = 0f;
		hintSpecialOfferLargePanelHiding = true;
		hintSpecialShouldShowSmallPanel = shouldShowSmallSpecialHintPanel;
	}

	/// <summary>
	/// Resets the progress image to full. The countdown starts once the slide-in has finished.
	/// </summary>
	public void ShowHintSpecialOfferSmall()
	{
		if (!canvasHintSpecialOfferSmall.activeSelf)
		{
			HintSpecialOfferSmallButton.gameObject.SetActive(true);
			canvasHintSpecialOfferSmall.SetActive(true);
			HintSpecialOfferSmallProgressImage.fillAmount = 1;
			hintSpecialOfferSmallPanelShowingTime = 0;
			hintSpecialOfferSmallPanelShowing = true;
		}
	}

	public void HideHintSpecialOfferSmall()
	{
		if (canvasHintSpecialOfferSmall.activeSelf)
		{
			hintSpecialOfferSmallPanelHidingTime = 0;
			hintSpecialOfferSmallPanelHiding = true;
		}
	}

	/// <summary>
	/// Only acts while the small offer is visible. OpenMenu calls it while in game so the offer
	/// moves out of the menu's way.
	/// </summary>
	public void GoToMinimizedHintSpecialOfferSmall()
	{
		if (canvasHintSpecialOfferSmall.activeSelf)
		{
			hintSpecialOfferSmallPanelGoToMinimizeTime = 0;
			hintSpecialOfferSmallPanelGoToMinimize = true;
		}
	}

	public void BackFromMinimizedHintSpecialOfferSmall()
	{
		if (canvasHintSpecialOfferSmall.activeSelf)
		{
			hintSpecialOfferSmallPanelBackFromMinimizeTime = 0;
			hintSpecialOfferSmallPanelBackFromMinimize = true;
		}
	}

	private void CountDownHintSpecialOfferSmall()
	{
		if (canvasHintSpecialOfferSmall.activeSelf)
		{
			hintSpecialOfferSmallCountDownTime = 0;
			hintSpecialOfferSmallCountDown = true;
		}
	}

	#endregion

	#region Power Up Special Offer
	/// <summary>
	/// Ignored while the panel is already active.
	/// </summary>
	public void ShowPowerUpSpecialOffer()
	{
		if (!canvasPowerUpSpecialOffer.activeSelf)
		{
			panelIsOpen = true;
			pnlPowerUpSpecialOfferBG.localPosition = new Vector3(0, 2320);
			canvasPowerUpSpecialOffer.SetActive(true);
			powerUpSpecialOfferPanelShowingTime = 0;
			powerUpSpecialOfferPanelShowing = true;
		}
	}

	public void HidePowerUpSpecialOffer()
	{
		powerUpSpecialOfferPanelHidingTime = 0;
		powerUpSpecialOfferPanelHiding = true;
	}
	#endregion

	#region VIP
	public void ShowVIPPanel()
	{
		if (!canvasVIP.activeSelf)
		{
			panelIsOpen = true;
			pnlVIPBG.localPosition = new Vector3(0, 2320);
			canvasVIP.SetActive(true);
			vipPanelShowingTime = 0;
			vipPanelShowing = true;
		}
	}

	/// <summary>
	/// The sound plays only for button-triggered hides, and only while the panel is active.
	/// </summary>
	public void HideVIPPanel(bool fromButton)
	{
		if (canvasVIP.activeSelf)
		{
			if (fromButton)
			{
				SFXController.PlaySFX(Controller.SFX.ButtonSoft);
			}
			vipPanelHidingTime = 0f;
			vipPanelHiding = true;
		}
	}
	#endregion

	public void GoToTermsOfServices()
	{
		Application.OpenURL("https://www.studio.example/tos/");
	}

	public void GoToPrivacyPolicy()
	{
		Application.OpenURL("https://www.studio.example/privacy-policy/");
	}
}

/*
 * Runs the in-level game loop of a block-placing puzzle as a Unity component, driven by a State
 * value that Update switches on every frame. LoadInGame or LoadInGamePreview enable the component
 * and choose a starting state. Update then builds the board, turns taps into placing or removing
 * blocks, and drives music, hints, tutorial text, the stuck cue and the win animations. The public
 * LevelFinished moves to a finished state, where a tap runs EndLevel. EndLevel either loads the
 * next level or returns to the world menu through BackToMenu and, later, BacktoMenuFinal.
 * Alongside this the class tracks progress, speed-achievement windows and analytics, keeping total
 * play time and the sent-event flags in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Controller.InGame;
using Entities;
using Common;
using Firebase.Analytics;
using Controller;
using Localization;
using UnityEngine.UI;

namespace Controller
{
    /// <summary>
    /// Gameplay lives almost entirely in Update, and Start disables the component, so nothing
    /// per-frame happens until a Load method sets enabled back to true. Most methods wrap their
    /// body in try/catch and pass the exception message, prefixed with a short code such as GC130,
    /// to errorController.SubmitError instead of rethrowing. A failure therefore ends only the rest
    /// of that call or that frame.
    /// </summary>
    public class InGameController : MonoBehaviour
    {
        /// <summary>
        /// Cleared in NewGameStarting when a world-1 level opens with intro tutorial text, and set
        /// to true in LevelFinished. It is public and is not read anywhere in this class.
        /// </summary>
        [HideInInspector]
        public bool hasLevelChangedToSetTutTxt;
        /// <summary>
        /// Only used to refresh the hint counter text through TxtHintcountUpdate after the stored
        /// hint count changes or a level loads.
        /// </summary>
        public ShopUIController shopUIController;
        /// <summary>
        /// Looked up by GameObject name in Start. Every tutorial, feedback and tap-to-continue
        /// string shown by this class comes from its GetLocalizedValue keys.
        /// </summary>
        LocalizationManager localizationManager;
        /// <summary>
        /// Receives every caught exception as a prefixed message; some UI handlers pass a second
        /// true argument.
        /// </summary>
        public ErrorController errorController;
        /// <summary>
        /// Current phase of the loop. Start sets Idle, in which Update does nothing. LoadInGame,
        /// LoadInGamePreview, EndLevel, LevelFinished, OnclickBackToMenu and DisableGameController
        /// write it, and Update itself moves on from the starting and finished states.
        /// </summary>
        public InGameController.State state;
        /// <summary>
        /// The level being played. LoadInGame picks it from levelList by ID, while EndLevel and
        /// EndLevel_Preview replace it with the entry whose ID is one higher. List.Find yields null
        /// when no such entry exists.
        /// </summary>
        public Level currentLevel;
        /// <summary>
        /// Level bank of currentWorldID, loaded from Resources by GetLevelBank. The Load methods
        /// reload it only when it is missing, empty or belongs to another world. LevelFinished also
        /// reloads it after a world's level 50 moves currentWorldID forward.
        /// </summary>
        LevelBank levelList;
        public MenuUIGlobalController menuUIGlobalController;
        public AppodealManager appodealManager;

        public PlayStore PlayStore;
        public WorldController WorldPickerController;
        public InstrumentController instrumentController;

        /// <summary>
        /// Hidden by Start and DisableGameController and shown by both Load methods, together with
        /// canvasTutorial.
        /// </summary>
        public GameObject canvasHeader;
        public GameObject canvasTutorial;
        /// <summary>
        /// Outside world 1 the remaining-block count is shown as a number in this text beside
        /// imageBlockRemainCount. In world 1 both are hidden and the newBlockCountList images show
        /// the count instead.
        /// </summary>
        public Text txtBlockRemainCount;
        public Image imageBlockRemainCount;
        public GameObject BtnHintUse;
        public Text txtHintCount;
        public GameObject btnHintShop;
        /// <summary>
        /// Shared by intro, in-level, no-moves, boss, feedback and tap-to-continue messages.
        /// Several checks compare its current text to a localized value to decide whether to clear
        /// it.
        /// </summary>
        public Text txtTutorial;
        /// <summary>
        /// Holds the try-again text after a tutorial reset. It is cleared at level start, at level
        /// finish, and in world 1 whenever a placed block is removed.
        /// </summary>
        public Text txtHintText;

        /// <summary>
        /// Correct blocks still to place in the current step. It starts at board.CorrectBlockCount,
        /// drops by one on each placement and rises by one on each removal, and OnclickResetBlocks
        /// and NextStep recompute it. For example, with 4 correct blocks, placing 3 leaves 1, and
        /// removing one of them makes it 2 again.
        /// </summary>
        int blockRemainCount;

        /// <summary>
        /// Intro text of a world-1 tutorial level, set by SetTutorialText. When it is non-empty it
        /// is shown first, and HasIntroTutorialText reports true, which also suppresses the praise
        /// text at the win.
        /// </summary>
        string tut_text_currentLevel_intro;
        /// <summary>
        /// In-level tutorial text. It is shown directly when there is no intro text, or after the
        /// intro fades through BackFromTutTextAnim, and it must be empty for the hint tutorial to
        /// appear.
        /// </summary>
        string tut_text_currentLevel;
        /// <summary>
        /// Feedback text for after a win. LevelFinished shows it through HasFeedbackText, and
        /// ShowTapToContinueTxt puts it before the tap prompt.
        /// </summary>
        string tut_text_currentLevel_post;

        /*Tutorial*/
        public List<Image> newBlockCountList;

        /// <summary>
        /// References to the scene's other controllers, assigned in the inspector;
        /// AnimationController also supplies the background layers and special camera used when
        /// building the board.
        /// </summary>
        public AnimationController AnimationController;
        public MusicController MusicController;
        public BGMusicController bgMusicController;
        public SFXController SFXController;
        public IAP.Purchaser purchaser;
        public Sprite SprtBlock;
        public Sprite SprtMirror2;
        public Sprite SprtMirror3;
        public Sprite SprtMirror4;
        public Sprite BlockShadow;
        public Sprite BlockShadowTight;
        public Color VoidColor;
        public GameObject MirrorPrefab;
        /// <summary>
        /// P-level sprites, replaced per world by GetPBlock and GetHBlock in both Load methods. For
        /// P levels, PSprtBlockShadow fills both shadow slots of SetNewLevel; other levels get
        /// BlockShadow and BlockShadowTight.
        /// </summary>
        public Sprite PSprtBlock;
        public Sprite PSprtBlockShadow;
        public GameObject blockWinPrefab;
        /// <summary>
        /// Replaced in Start by a Board built on boardParent, MirrorPrefab and the animation
        /// controller's background layers and special camera. Every level and P-level step is then
        /// laid out on this same instance.
        /// </summary>
        public Board board;
        public Transform boardParent;
        /// <summary>
        /// Starts at -1, so the first LoadInGame call never matches the requested world and always
        /// loads a level bank.
        /// </summary>
        public int currentWorldID = -1;
        /// <summary>
        /// Copied from the chosen world's WinIntensity in both Load methods; it is public and not
        /// read in this class.
        /// </summary>
        public int winAnimDensity;

        /// <summary>
        /// One-based step of a P level, reset to 1 at each level start and raised by NextStep. A
        /// win with currentStep below currentLevel.StepsMirrorCount.Count is an intermediate step;
        /// a win on the last step finishes the level.
        /// </summary>
        public int currentStep;
        /// <summary>
        /// Tap position converted to world space through either the special camera or the main
        /// camera, depending on which is active.
        /// </summary>
        Vector2 mousePositionClick;
        Block clickedBlock;

        /// <summary>
        /// Seconds without a correct placement, grown only in the InGame state. Reaching
        /// CA_UserStuck_ThinkingTimeMax triggers the stuck cue.
        /// </summary>
        float userThinkingTime;
        /// <summary>
        /// Board taps since the last correct placement or stuck reset, counted in the InGame state
        /// only. Reaching CA_UserStuck_UserTrytoSolveCountMax can trigger the stuck cue.
        /// </summary>
        int userTrytoSolveCount;
        /// <summary>
        /// Three speed windows: 5, 10 and 20 consecutive correct placements whose gaps must add up
        /// to at most 3, 5 and 10 seconds to award skill levels 1, 2 and 3.
        /// </summary>
        int ach_Skill_Level1_MaxCounter = 5;
        int ach_Skill_Level2_MaxCounter = 10;
        int ach_Skill_Level3_MaxCounter = 20;
        float ach_Skill_Level1_MaxTime = 3;
        float ach_Skill_Level2_MaxTime = 5;
        float ach_Skill_Level3_MaxTime = 10;
        /// <summary>
        /// Public stuck thresholds: how many taps or seconds without a correct placement raise the
        /// cue, and how long the cue stays before hiding itself.
        /// </summary>
        public int CA_UserStuck_UserTrytoSolveCountMax = 5;
        public float CA_UserStuck_ShowUserStuckAnimTimeMax = 7f;
        public float CA_UserStuck_ThinkingTimeMax = 12f;
        /// <summary>
        /// True until the first placement after a level or P-level step starts, so that placement
        /// plays MusicState.Start.
        /// </summary>
        bool isMusicStartState;
        /// <summary>
        /// Set by OnclickResetBlocks, so the next placement plays MusicState.Reset. A pending start
        /// state takes precedence, and clears this flag too.
        /// </summary>
        bool isMusicResetState;
        MusicState musicState;

        //Achievements
        bool ach_MistakeAccured;
        /// <summary>
        /// Seconds spent in the current level, reset at level start. LevelFinishedDelay truncates
        /// it to an int for the GameAnalytics completion event.
        /// </summary>
        float timePlayedInLevel;
        /// <summary>
        /// Total seconds of play across sessions, restored from the
        /// firebase_analytics_total_gameplay_time key at each level start and on resume, and saved
        /// on finish, pause, quit and back-to-menu. It stops growing once the 5000-minute event has
        /// been sent.
        /// </summary>
        float timePlayedInGame;
        float timePlayedInGame_OnlyHasPanFlute;
        float timePlayedInGame_HasSantur;
        /// <summary>
        /// Seconds the stuck cue has been visible; once it reaches
        /// CA_UserStuck_ShowUserStuckAnimTimeMax, HideUserStuck runs.
        /// </summary>
        float userStuck_ShowUserStuckAnimTime;
        /// <summary>
        /// True while the stuck cue is shown. It blocks the try-count trigger from re-firing but,
        /// given operator precedence, not the thinking-time trigger.
        /// </summary>
        bool isUserStuckOn;
        /// <summary>
        /// Sliding windows of the gaps between consecutive correct placements, one queue per skill
        /// level. Each is emptied by a mistake, a removal, a new level or an award.
        /// </summary>
        Queue<float> ach_Skill_Level1_Queue = new Queue<float>();
        Queue<float> ach_Skill_Level2_Queue = new Queue<float>();
        Queue<float> ach_Skill_Level3_Queue = new Queue<float>();
        /// <summary>
        /// Seconds since the last correct placement, removal or mistake; its value is queued as one
        /// gap when the next correct block is placed.
        /// </summary>
        float ach_Skill_Timer;

        /// <summary>
        /// Set when a P level's last step or level 50 is won, cleared when the menu returns; both
        /// are public and their readers are not in this class.
        /// </summary>
        public bool isChapterFinished;
        public bool isWorldFinished;
        /// <summary>
        /// Set by UnlockNextWorld only when the stored unlocked-world count actually rises. It is
        /// passed to the menu transition and cleared in LevelFinished and the final menu methods.
        /// </summary>
        bool isNextWroldUnlocked;
        /// <summary>
        /// True when the level being started equals the world's stored progress, i.e. the player
        /// has not beaten it before; it gates the Firebase level-end and level-completed events.
        /// </summary>
        bool isNewLevel;
        /// <summary>
        /// Set from LevelFinished's argument; it lets the finished state proceed without waiting
        /// for a tap.
        /// </summary>
        bool fastFinished;

        /// <summary>
        /// Camera component of AnimationController.cameraSpecial, cached in Start and used for tap
        /// conversion whenever specialCamActive is true.
        /// </summary>
        Camera specialCam;
        /// <summary>
        /// True right after a Load method, so the hint button appears or hides immediately instead
        /// of animating. It is cleared when a finished level is tapped through.
        /// </summary>
        bool loadFromMenu;

        //FIREBASE ANALYTICS
        bool isSent_spent_minutes_2;
        /// <summary>
        /// One flag per play-time milestone, including the 2-minute flag above. Each mirrors the
        /// PlayerPrefs key firebase_analytics_isSent_spent_minutes_N, so each milestone event is
        /// sent at most once per install's stored data.
        /// </summary>
        bool isSent_spent_minutes_5;
        bool isSent_spent_minutes_10;
        bool isSent_spent_minutes_15;
        bool isSent_spent_minutes_20;
        bool isSent_spent_minutes_25;
        bool isSent_spent_minutes_30;
        bool isSent_spent_minutes_40;
        bool isSent_spent_minutes_50;
        bool isSent_spent_minutes_60;
        bool isSent_spent_minutes_70;
        bool isSent_spent_minutes_100;
        bool isSent_spent_minutes_150;
        bool isSent_spent_minutes_200;
        bool isSent_spent_minutes_300;
        bool isSent_spent_minutes_400;
        bool isSent_spent_minutes_500;
        bool isSent_spent_minutes_1000;
        bool isSent_spent_minutes_2000;
        bool isSent_spent_minutes_5000;

        /// <summary>
        /// Fourteen praise strings cycled by ShowAhsantText on a win; they are fixed English, not
        /// passed through the localization manager.
        /// </summary>
        List<string> ahsantTextList;
        /// <summary>
        /// Index of the last praise shown. It is raised before each use, so the first win shows the
        /// second entry and the index wraps from 13 back to 0.
        /// </summary>
        int ahsantTextIndex;

        /// <summary>
        /// Set by LoadInGamePreview and cleared by LoadInGame and NewGameStarting. BackToMenu,
        /// OnclickBackToMenu and LevelFinished use it to switch to their _Preview variants.
        /// </summary>
        bool isPreviewWorld;
        /// <summary>
        /// Limits the large hint offer to one showing until a rewarded special-hint video completes
        /// and clears it again.
        /// </summary>
        bool isShowHintSpecialOffer_incurrentSession;
        /// <summary>
        /// Previously placed block. When the stored instrument is 2, placing a new block calls
        /// FadeFaster on this block's layer2 shadow first. Level start, step change and resets set
        /// it to null.
        /// </summary>
        Block lastClickedBlock;
        /// <summary>
        /// Set when a repeat run of a fully beaten world completes level 50 or beyond on the
        /// second-progress track. BacktoMenuFinal passes it to LoadWorldUIs and then clears it.
        /// </summary>
        bool isSecondTimeFinished;

        // Use this for initialization
        void Start()
        {
            // Start sets up fixed data, loads saved flags, builds the board and leaves the
            // component disabled and idle. An exception here is reported as GC120, and the
            // remaining steps of Start are skipped.
            try
            {
                // The cycle order is the list order; adding or removing entries needs no other
                // change, because ShowAhsantText wraps on Count.
                ahsantTextList = new List<string>
                {
                    "Perfect!",
                    "Eargasm!",
                    "Awesome!",
                    "Splendid!",
                    "Heaven on earth!",
                    "Superb!",
                    "Stunning!",
                    "Sublime!",
                    "Glorious!",
                    "Beautiful!",
                    "You rock!",
                    "Excellent!",
                    "Marvelous!",
                    "Magnificent!"
                };
                // Any stored value other than 0 counts as sent. Missing keys default to 0, so a
                // fresh install sends every milestone once.
                isSent_spent_minutes_2 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_2", 0) == 0 ? false : true;
                isSent_spent_minutes_5 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_5", 0) == 0 ? false : true;
                isSent_spent_minutes_10 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_10", 0) == 0 ? false : true;
                isSent_spent_minutes_15 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_15", 0) == 0 ? false : true;
                isSent_spent_minutes_20 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_20", 0) == 0 ? false : true;
                isSent_spent_minutes_25 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_25", 0) == 0 ? false : true;
                isSent_spent_minutes_30 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_30", 0) == 0 ? false : true;
                isSent_spent_minutes_40 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_40", 0) == 0 ? false : true;
                isSent_spent_minutes_50 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_50", 0) == 0 ? false : true;
                isSent_spent_minutes_60 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_60", 0) == 0 ? false : true;
                isSent_spent_minutes_70 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_70", 0) == 0 ? false : true;
                isSent_spent_minutes_100 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_100", 0) == 0 ? false : true;
                isSent_spent_minutes_150 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_150", 0) == 0 ? false : true;
                isSent_spent_minutes_200 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_200", 0) == 0 ? false : true;
                isSent_spent_minutes_300 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_300", 0) == 0 ? false : true;
                isSent_spent_minutes_400 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_400", 0) == 0 ? false : true;
                isSent_spent_minutes_500 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_500", 0) == 0 ? false : true;
                isSent_spent_minutes_1000 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_1000", 0) == 0 ? false : true;
                isSent_spent_minutes_2000 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_2000", 0) == 0 ? false : true;
                isSent_spent_minutes_5000 = PlayerPrefs.GetInt("firebase_analytics_isSent_spent_minutes_5000", 0) == 0 ? false : true;

                // Find searches by exact object name, so the scene must contain an object named
                // LocalizationManager with that component or this line throws and Start stops
                // here.
                localizationManager = GameObject.Find("LocalizationManager").GetComponent<LocalizationManager>();
                // Disabling the component stops Update until LoadInGame or LoadInGamePreview
                // enable it. EndLevel and EndLevel_Preview also return early while it is disabled.
                this.enabled = false;
                mousePositionClick = new Vector2();

                // The board gets the parent transform, the mirror prefab, the four background
                // layers, the fast background and the special camera; the remaining six arguments
                // are null.
                board = new Board(
                    boardParent,
                    MirrorPrefab,
                    this.AnimationController.BGLayer1.transform,
                    this.AnimationController.BGLayer2.transform,
                    this.AnimationController.BGLayer3.transform,
                    this.AnimationController.BGLayer4.transform,
                    this.AnimationController.BGFast.transform,
                    this.AnimationController.cameraSpecial, null, null, null, null, null, null);
                // Both game canvases stay hidden until a level loads.
                canvasHeader.SetActive(false);
                canvasTutorial.SetActive(false);
                state = InGameController.State.Idle;
                specialCam = AnimationController.cameraSpecial.GetComponent<Camera>();
            }
            catch (System.Exception ex)
            {
                // Messages are prefixed with a code so the error source can be told apart.
                errorController.SubmitError("GC120:" + ex.Message);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // One branch of the state machine runs per frame. An exception in any branch is
            // reported as GC130 and ends that frame's work, and the early returns inside the
            // branches also skip the rest of the frame.
            try
            {
                switch (state)
                {
                    // Level setup, run for one frame: it decides whether the level is new, logs
                    // the start, resets per-level trackers, builds the board and counter, chooses
                    // tutorial text and moves to InTutorial or InGame.
                    case InGameController.State.NewGameStarting:
                        isPreviewWorld = false;
                        lastClickedBlock = null;
                        // A level is new when the stored progress for the world equals its ID. For
                        // example, progress 12 and level 12 means it is being played for the first
                        // time; replaying level 7 is not new.
                        if (Progress.GetProgressInWorld(currentWorldID) == currentLevel.ID)
                        {
                            isNewLevel = true;
                            //LOG: started new level
                            if (FirebaseAnalyticsController.IsInitialized)
                            {
                                // Firebase is only called once its controller reports initialized.
                                // The name has no separator between the parts, e.g.
                                // world_3level_12.
                                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, FirebaseAnalytics.ParameterLevelName, "world_" + currentWorldID + "level_" + currentLevel.ID);
                            }
                        }
                        else
                        {
                            isNewLevel = false;
                        }
                        // GameAnalytics gets the world and the level as separate progression
                        // parts, e.g. world_3 and level_12, and is sent for every start, new or
                        // not.
                        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "world_" + currentWorldID.ToString(), "level_" + currentLevel.ID.ToString());
                        // Reloading from PlayerPrefs drops any unsaved seconds from the last level
                        // and continues from the last saved total.
                        timePlayedInGame = PlayerPrefs.GetFloat("firebase_analytics_total_gameplay_time", 0);
                        // Skill windows must not carry across levels, so the timer and all three
                        // queues start empty.
                        ach_Skill_Timer = 0;
                        ach_Skill_Level1_Queue.Clear();
                        ach_Skill_Level2_Queue.Clear();
                        ach_Skill_Level3_Queue.Clear();

                        currentStep = 1;
                        ach_MistakeAccured = false;

                        // P levels use the per-world P block sprite for blocks and the same P
                        // shadow for both shadow slots; all other arguments match the ordinary
                        // branch.
                        if (currentLevel.IsPLevel)
                        {
                            board.SetNewLevel(
                            currentLevel,
                            this.PSprtBlock,
                            this.SprtMirror2,
                            this.SprtMirror3,
                            this.SprtMirror4,
                            WorldPickerController.currentWorld.HighlightColor,
                            WorldPickerController.currentWorld.BlockColor,
                            WorldPickerController.currentWorld.BlockEffectMaterial,
                            this.PSprtBlockShadow,
                            this.PSprtBlockShadow,
                            this.VoidColor, null, null);
                        }
                        else
                        {
                            board.SetNewLevel(
                            currentLevel,
                            this.SprtBlock,
                            this.SprtMirror2,
                            this.SprtMirror3,
                            this.SprtMirror4,
                            WorldPickerController.currentWorld.HighlightColor,
                            WorldPickerController.currentWorld.BlockColor,
                            WorldPickerController.currentWorld.BlockEffectMaterial,
                            this.BlockShadow,
                            this.BlockShadowTight,
                            this.VoidColor, null, null);
                        }

                        // The remaining count starts at the number of correct blocks in the newly
                        // laid board.
                        blockRemainCount = board.CorrectBlockCount;

                        // World 1 turns on exactly blockRemainCount images and hides the rest.
                        // With 6 images and 4 correct blocks, images 1 to 4 show at alpha .9 and
                        // images 5 and 6 are hidden.
                        if (currentWorldID == 1)
                        {
                            for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                            {
                                if (i <= blockRemainCount)
                                {
                                    this.newBlockCountList[(i) - 1].gameObject.SetActive(true);
                                    this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                }
                                else
                                {
                                    this.newBlockCountList[(i) - 1].gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            txtBlockRemainCount.text = blockRemainCount.ToString();
                        }

                        // The first placement of the level will play the start music.
                        isMusicStartState = true;
                        txtTutorial.text = "";
                        txtHintText.text = "";
                        // tut_text_currentLevel is cleared here before SetTutorialText, so a level
                        // case that does not assign it, such as 17, shows no in-level text.
                        tut_text_currentLevel = "";
                        //Achievement
                        timePlayedInLevel = 0;

                        if (currentWorldID == 1)
                        {
                            // Only world 1 has tutorial text; the three tutorial strings keep
                            // their previous values in other worlds, but everything that reads
                            // them also checks for world 1.
                            SetTutorialText();

                            // Levels 6 and 17 keep their intro text up for 6 seconds before the
                            // fade starts; other intro levels keep it for 3.
                            if (HasIntroTutorialText())
                            {
                                hasLevelChangedToSetTutTxt = false;

                                if (currentLevel.ID == 6 || currentLevel.ID == 17)
                                {
                                    StartCoroutine(this.AnimationController.StartCoroutineWithDelay(this.AnimationController.FadeOutIntroTutTextAnim(), 6));
                                }
                                else
                                {
                                    StartCoroutine(this.AnimationController.StartCoroutineWithDelay(this.AnimationController.FadeOutIntroTutTextAnim(), 3));
                                }
                            }

                            // The block-count tutorial appears on world 1 level 2 only once per
                            // install, since the key is set before showing it.
                            if ((currentLevel.ID == 2) && (PlayerPrefs.GetInt("BlockCountTutorialShownBefore", 0) == 0))
                            {
                                PlayerPrefs.SetInt("BlockCountTutorialShownBefore", 1);
                                this.AnimationController.ShowBlockCountTutorial();
                            }
                        }

                        // Clears the stuck counters and cue left from the previous level.
                        HideUserStuck();

                        // Tutorial levels hide the hint button and run in InTutorial, where a
                        // wrong placement resets the board. loadFromMenu picks the instant or the
                        // animated hide.
                        if (IsToturialLevel())
                        {
                            if (loadFromMenu)
                            {
                                this.AnimationController.HideHintButtonImmediately();
                            }
                            else
                            {
                                this.AnimationController.HideHintButton();
                            }

                            state = State.InTutorial;
                        }
                        else
                        {
                            // The hint tutorial is shown once, only in world 1, only while the
                            // hint count is still the initial amount, and only on a level with
                            // neither in-level nor intro text; otherwise the hint button appears.
                            if ((PlayerPrefs.GetInt("HintTutorialShown", 0) == 0) && (DataStoredOnDevice.GameData.Hints == DataStoredOnDevice.GameData.InitialHints) && (currentWorldID == 1) && (tut_text_currentLevel == "") && (tut_text_currentLevel_intro == ""))
                            {
                                PlayerPrefs.SetInt("HintTutorialShown", 1);
                                this.AnimationController.ShowHintTutorial();
                            }
                            else
                            {
                                if (loadFromMenu)
                                {
                                    this.AnimationController.ShowHintButtonImmediately();
                                }
                                else
                                {
                                    this.AnimationController.ShowHintButton();
                                }
                            }

                            // Non-tutorial levels play in InGame, with hints, stuck detection and
                            // achievements.
                            state = State.InGame;
                        }

                        break;
                    // Main play state: it grows the timers, handles one tap per frame, and checks
                    // whether the player seems stuck.
                    case InGameController.State.InGame:
                        timePlayedInLevel += Time.deltaTime;
                        userThinkingTime += Time.deltaTime;
                        ach_Skill_Timer += Time.deltaTime;

                        // Total play time stops growing once the final 5000-minute milestone is
                        // marked sent.
                        if (isSent_spent_minutes_5000 == false)
                        {
                            timePlayedInGame += Time.deltaTime;
                        }

                        // The stuck cue hides itself after being visible for
                        // CA_UserStuck_ShowUserStuckAnimTimeMax seconds, 7 by default.
                        if (isUserStuckOn)
                        {
                            userStuck_ShowUserStuckAnimTime += Time.deltaTime;

                            if (userStuck_ShowUserStuckAnimTime >= CA_UserStuck_ShowUserStuckAnimTimeMax)
                            {
                                HideUserStuck();
                            }
                        }

                        if (Input.GetMouseButtonDown(0))
                        {
                            // While the menu is open, unless the hint tutorial is animating, a tap
                            // closes it if it misses every button; the tap is not passed on to the
                            // board.
                            if (this.AnimationController.isMenuOpen && (this.AnimationController.hintTutorialAnim == false))
                            {
                                if (menuUIGlobalController.IsAnyWhereExceptButtonsClicked())
                                {
                                    this.AnimationController.CloseMenu();
                                }
                            }
                            else
                            {
                                // Taps are converted with whichever camera currently renders the
                                // board, so HasBoardClicked and GetClickedBlock get world
                                // coordinates.
                                if (this.AnimationController.specialCamActive)
                                {
                                    mousePositionClick = specialCam.ScreenToWorldPoint(Input.mousePosition);
                                }
                                else
                                {
                                    mousePositionClick = Common.Utility.Get_CameraMain().ScreenToWorldPoint(Input.mousePosition);
                                }

                                if (board.HasBoardClicked(mousePositionClick))
                                {
                                    // Any open message box, shop, large hint offer or rate panel,
                                    // or a running hint tutorial, swallows board taps. The return
                                    // also skips this frame's stuck check.
                                    if (this.AnimationController.canvasMessageBox.activeSelf ||
                                        this.AnimationController.hintTutorialAnim ||
                                        this.AnimationController.CanvasShop.activeSelf ||
                                        this.AnimationController.canvasHintSpecialOfferLarge.activeSelf ||
                                        this.AnimationController.canvasRate.activeSelf)
                                    {
                                        return;
                                    }

                                    // Every accepted board tap counts toward the stuck threshold,
                                    // even on fixed blocks or taps that remove a block; a correct
                                    // placement resets the count.
                                    userTrytoSolveCount++;

                                    clickedBlock = board.GetClickedBlock(mousePositionClick);

                                    // Fixed blocks and blocks still animating ignore taps.
                                    if (!clickedBlock.IsFixedBlock && !clickedBlock.isAnimating)
                                    {
                                        // Tapping a placed block removes it: this plays a
                                        // non-placed note, breaks any speed streak, hides hints
                                        // tied to the block, and gives one back to the remaining
                                        // count.
                                        if (clickedBlock.UserActionState)
                                        {
                                            if (currentWorldID == 1 && txtHintText.text != "")
                                            {
                                                txtHintText.text = "";
                                            }

                                            if (currentLevel.IsPLevel)
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, MusicState.During,
                                                    isPlaced: false,
                                                isPLevel: true);
                                            }
                                            else
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, MusicState.During,
                                                    isPlaced: false,
                                                isPLevel: false);
                                            }

                                            //Achievement
                                            ach_Skill_Timer = 0;
                                            ach_Skill_Level1_Queue.Clear();
                                            ach_Skill_Level2_Queue.Clear();
                                            ach_Skill_Level3_Queue.Clear();

                                            // A wrong-hint marker sits on this very block, while a
                                            // correct-hint marker is tied to a related block, so
                                            // the two are hidden differently.
                                            if (clickedBlock.IsWrongHint)
                                            {
                                                this.AnimationController.HideHintWrong(clickedBlock);
                                            }

                                            if (clickedBlock.IsCorrectHintRelated)
                                            {
                                                this.AnimationController.HideHintNotPlaced(clickedBlock.CorrectHintRelatedBlock);
                                            }

                                            clickedBlock.UserActionState = false;
                                            blockRemainCount++;
                                            if (currentWorldID == 1)
                                            {
                                                // Only images already active are recoloured. With
                                                // blockRemainCount 3 after the increment, images 1
                                                // to 3 get alpha .9 and later active ones .2.
                                                for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                                                {
                                                    if (i <= blockRemainCount)
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .2f);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                txtBlockRemainCount.text = blockRemainCount.ToString();
                                            }
                                            // The no-moves message is cleared as soon as a block
                                            // is freed, since a move is possible again.
                                            if (txtTutorial.text == localizationManager.GetLocalizedValue("KEY_TUT_NO_MOVES"))
                                            {
                                                txtTutorial.text = "";
                                            }
                                        }
                                        else if (board.BlockList.Where(b => b.UserActionState).Count() == board.BlockList.Where(b => b.IsCorrectBlock).Count())
                                        {
                                            if (currentWorldID == 1)
                                            {
                                                txtTutorial.text = localizationManager.GetLocalizedValue("KEY_TUT_NO_MOVES");
                                            }
                                            this.AnimationController.ShowBlockCountAnim();
                                        }
                                        else
                                        {
                                            // Placement music state: Start for the first placement
                                            // after level or step start, Reset for the first after
                                            // a reset, otherwise During. Start wins when both
                                            // flags are set, and clears both.
                                            if (isMusicStartState)
                                            {
                                                musicState = MusicState.Start;
                                                isMusicStartState = false;
                                                isMusicResetState = false;
                                            }
                                            else if (isMusicResetState)
                                            {
                                                musicState = MusicState.Reset;
                                                isMusicResetState = false;
                                            }
                                            else
                                            {
                                                musicState = MusicState.During;
                                            }

                                            // For a P level's first placement, the music call also
                                            // gets the number of correct blocks in this step and
                                            // whether this is the last step.
                                            if (currentLevel.IsPLevel)
                                            {
                                                if (musicState == MusicState.Start)
                                                {
                                                    this.MusicController.PlayMusic(currentWorldID, MusicState.Start,
                                                    isPlaced: true,
                                                    isPLevel: true,
                                                    stepBlocks: board.BlockList.Where(b => b.IsCorrectBlock).Count(),
                                                    pLevelFinalStep: ((currentStep == currentLevel.StepsMirrorCount.Count) ? true : false)
                                                    );
                                                }
                                                else
                                                {
                                                    this.MusicController.PlayMusic(currentWorldID, musicState,
                                                    isPlaced: true,
                                                    isPLevel: true);
                                                }
                                            }
                                            else
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, musicState,
                                                    isPlaced: true,
                                                isPLevel: false);
                                            }

                                            // A correct placement resets the stuck counters and
                                            // feeds the gap since the previous correct placement
                                            // into the three speed windows.
                                            if (clickedBlock.IsCorrectBlock)
                                            {
                                                //Achievement
                                                userThinkingTime = 0;
                                                userTrytoSolveCount = 0;

                                                float ach_Skill_addTimer = 0;

                                                //Level1
                                                ach_Skill_Level1_Queue.Enqueue(ach_Skill_Timer);
                                                // Once the window holds 5 gaps, their sum is
                                                // checked. For gaps 0.4, 0.5, 0.6, 0.7 and 0.5 the
                                                // sum is 2.7, at most 3, so level 1 is awarded and
                                                // the queue emptied. With a sum of 3.4, only the
                                                // oldest gap is dropped, so the next placement tests
                                                // the latest 5 again.
                                                if (ach_Skill_Level1_Queue.Count() == ach_Skill_Level1_MaxCounter)
                                                {
                                                    foreach (var item in ach_Skill_Level1_Queue)
                                                    {
                                                        ach_Skill_addTimer += item;
                                                    }

                                                    if (ach_Skill_addTimer <= ach_Skill_Level1_MaxTime)
                                                    {
                                                        GetAchivementSkillLevel1();
                                                        ach_Skill_Level1_Queue.Clear();
                                                    }
                                                    else
                                                    {
                                                        ach_Skill_Level1_Queue.Dequeue();
                                                    }
                                                }
                                                // The sum is reset before each window so the level-2
                                                // and level-3 totals start from zero.
                                                ach_Skill_addTimer = 0;

                                                //Level2
                                                ach_Skill_Level2_Queue.Enqueue(ach_Skill_Timer);
                                                // Same sliding test over 10 gaps with a 5-second
                                                // limit.
                                                if (ach_Skill_Level2_Queue.Count() == ach_Skill_Level2_MaxCounter)
                                                {
                                                    foreach (var item in ach_Skill_Level2_Queue)
                                                    {
                                                        ach_Skill_addTimer += item;
                                                    }

                                                    if (ach_Skill_addTimer <= ach_Skill_Level2_MaxTime)
                                                    {
                                                        GetAchivementSkillLevel2();
                                                        ach_Skill_Level2_Queue.Clear();
                                                    }
                                                    else
                                                    {
                                                        ach_Skill_Level2_Queue.Dequeue();
                                                    }
                                                }
                                                ach_Skill_addTimer = 0;

                                                //Level3
                                                ach_Skill_Level3_Queue.Enqueue(ach_Skill_Timer);
                                                // Same sliding test over 20 gaps with a 10-second
                                                // limit.
                                                if (ach_Skill_Level3_Queue.Count() == ach_Skill_Level3_MaxCounter)
                                                {
                                                    foreach (var item in ach_Skill_Level3_Queue)
                                                    {
                                                        ach_Skill_addTimer += item;
                                                    }

                                                    if (ach_Skill_addTimer <= ach_Skill_Level3_MaxTime)
                                                    {
                                                        GetAchivementSkillLevel3();
                                                        ach_Skill_Level3_Queue.Clear();
                                                    }
                                                    else
                                                    {
                                                        ach_Skill_Level3_Queue.Dequeue();
                                                    }
                                                }
                                                ach_Skill_addTimer = 0;

                                                // The next gap is measured from this placement.
                                                ach_Skill_Timer = 0;
                                            }
                                            else
                                            {
                                                //Achievement
                                                ach_Skill_Timer = 0;
                                                ach_Skill_Level1_Queue.Clear();
                                                ach_Skill_Level2_Queue.Clear();
                                                ach_Skill_Level3_Queue.Clear();
                                                ach_MistakeAccured = true;
                                            }

                                            // Placing the block that a correct hint pointed at
                                            // removes that hint marker.
                                            if (clickedBlock.IsCorrectHint)
                                            {
                                                this.AnimationController.HideHintNotPlaced(clickedBlock);
                                            }

                                            clickedBlock.UserActionState = true;

                                            // Only when the stored instrument is 2 does the
                                            // previous block's layer2 shadow get FadeFaster. If
                                            // that layer object is gone, the reference is dropped,
                                            // though the next line overwrites it anyway.
                                            if (lastClickedBlock != null)
                                            {
                                                if (DataStoredOnDevice.GameData.Instrument == 2)//Santur
                                                {
                                                    if (lastClickedBlock.layer2GameObject) lastClickedBlock.layer2GameObject.GetComponent<BoxShadowing>().FadeFaster();
                                                    else lastClickedBlock = null;
                                                }
                                            }

                                            lastClickedBlock = clickedBlock;

                                            // Placement uses one block from the count; the images
                                            // from blockRemainCount + 1 onward dim to .2.
                                            blockRemainCount--;
                                            if (currentWorldID == 1)
                                            {
                                                for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                                                {
                                                    if (i <= blockRemainCount)
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .2f);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                txtBlockRemainCount.text = blockRemainCount.ToString();
                                            }

                                            // The win check runs after the count and music
                                            // updates, so the last placement's note plays before
                                            // the win music.
                                            if (board.IsWin())
                                            {
                                                if (currentLevel.IsPLevel)
                                                {
                                                    // A P-level win on a step other than the last plays
                                                    // step-win music, starts the step animation, and
                                                    // re-arms start music for the next step. It also
                                                    // destroys every block's layer3 object and clears
                                                    // the stuck cue, with the state staying InGame.
                                                    if (currentStep != currentLevel.StepsMirrorCount.Count)
                                                    {
                                                        this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                                                       isPlaced: true,
                                                                                       isPLevel: true);
                                                        this.AnimationController.WinAnimationStart(true, true);

                                                        isMusicStartState = true;

                                                        //Remove old blocks
                                                        foreach (var b in board.BlockList)
                                                        {
                                                            if (b.layer3GameObject)
                                                            {
                                                                Destroy(b.layer3GameObject);
                                                            }
                                                        }

                                                        HideUserStuck();
                                                    }
                                                    else
                                                    {

                                                        // The final win shows praise text, plays the final
                                                        // music, and switches the view back to the toggle
                                                        // camera. Level 50 marks the world as finished; any
                                                        // other ID marks a chapter.
                                                        ShowAhsantText();

                                                        this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                            isPlaced: true,
                                                            isPLevel: true,
                                                            isFinal: true);
                                                        this.AnimationController.ChangeToggleToCam();

                                                        if (currentLevel.ID == 50)
                                                        {
                                                            isWorldFinished = true;
                                                        }
                                                        else
                                                        {
                                                            isChapterFinished = true;
                                                        }

                                                        this.AnimationController.WinAnimationStart(false, true);
                                                    }
                                                }
                                                else
                                                {
                                                    // An ordinary level's win shows praise text, plays
                                                    // win music and starts the non-P win animation; the
                                                    // state is left for LevelFinished to change.
                                                    ShowAhsantText();

                                                    this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                    isPlaced: true, isPLevel: false);

                                                    this.AnimationController.WinAnimationStart(false, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Because && binds tighter than ||, reaching the thinking-time limit fires
                        // even while the cue is already on, whereas reaching the try-count limit
                        // fires only when it is off. Each firing resets both counters and the cue
                        // timer.
                        if (userThinkingTime >= CA_UserStuck_ThinkingTimeMax || userTrytoSolveCount >= CA_UserStuck_UserTrytoSolveCountMax && isUserStuckOn == false)
                        {
                            this.AnimationController.ShowUserStuck();
                            if (isShowHintSpecialOffer_incurrentSession == false)
                            {
                                // The large hint offer is only considered outside world 1's levels
                                // 1 to 44, and only once per session flag. It also needs: not a
                                // tutorial level, fewer than 10 hints, a loaded rewarded ad and
                                // IsNBO false.
                                if (currentWorldID != 1 || currentLevel.ID >= 45) //After tutorial part
                                {
                                    if ((IsToturialLevel() == false)
                                    && (DataStoredOnDevice.GameData.Hints < 10)
                                    && (appodealManager.IsRewardedAdLoaded())
                                    && (DataStoredOnDevice.GameData.IsNBO == false)
                                    )
                                    {
                                        isShowHintSpecialOffer_incurrentSession = true;
                                        this.AnimationController.ShowHintSpecialOfferLarge();
                                    }
                                }
                            }
                            userThinkingTime = 0;
                            userTrytoSolveCount = 0;
                            userStuck_ShowUserStuckAnimTime = 0;
                            isUserStuckOn = true;
                        }

                        break;
                    // Tutorial state: the same tap handling without hints, speed windows, tap
                    // counting or stuck detection. Any wrong placement resets the board.
                    case InGameController.State.InTutorial:
                        timePlayedInLevel += Time.deltaTime;

                        // Tutorial play time still counts toward the total, but userThinkingTime
                        // does not grow here.
                        if (isSent_spent_minutes_5000 == false)
                        {
                            timePlayedInGame += Time.deltaTime;
                        }

                        if (Input.GetMouseButtonDown(0))
                        {
                            // Unlike InGame, the menu branch here is taken even while the hint
                            // tutorial animates.
                            if (this.AnimationController.isMenuOpen)
                            {
                                if (menuUIGlobalController.IsAnyWhereExceptButtonsClicked())
                                {
                                    this.AnimationController.CloseMenu();
                                }
                            }
                            else
                            {
                                // While the block-count tutorial is shown, the next tap only
                                // dismisses it.
                                if (this.AnimationController.blockCountTutorial)
                                {
                                    this.AnimationController.HideBlockCountTutorial();
                                    return;
                                }
                                if (this.AnimationController.specialCamActive)
                                {
                                    mousePositionClick = specialCam.ScreenToWorldPoint(Input.mousePosition);
                                }
                                else
                                {
                                    mousePositionClick = Common.Utility.Get_CameraMain().ScreenToWorldPoint(Input.mousePosition);
                                }


                                if (board.HasBoardClicked(mousePositionClick))
                                {
                                    // A running tutorial reset animation also blocks board taps
                                    // here.
                                    if (this.AnimationController.canvasMessageBox.activeSelf ||
                                        this.AnimationController.CanvasShop.activeSelf ||
                                        this.AnimationController.isTutorialReseting ||
                                        this.AnimationController.canvasHintSpecialOfferLarge.activeSelf ||
                                        this.AnimationController.canvasRate.activeSelf)
                                    {
                                        return;
                                    }

                                    clickedBlock = board.GetClickedBlock(mousePositionClick);

                                    if (!clickedBlock.IsFixedBlock && !clickedBlock.isAnimating)
                                    {
                                        // Removing a block in a tutorial plays a During note and
                                        // returns one to the count; it does not touch hints or
                                        // skill timers.
                                        if (clickedBlock.UserActionState)
                                        {
                                            if (currentLevel.IsPLevel)
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, MusicState.During, false, isPLevel: true);
                                            }
                                            else
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, MusicState.During, false, isPLevel: false);
                                            }


                                            clickedBlock.UserActionState = false;
                                            blockRemainCount++;

                                            if (currentWorldID == 1)
                                            {
                                                for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                                                {
                                                    if (i <= blockRemainCount)
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .2f);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                txtBlockRemainCount.text = blockRemainCount.ToString();
                                            }
                                            if (txtTutorial.text == localizationManager.GetLocalizedValue("KEY_TUT_NO_MOVES"))
                                            {
                                                txtTutorial.text = "";
                                            }
                                        }
                                        else if (board.BlockList.Where(b => b.UserActionState).Count() == board.BlockList.Where(b => b.IsCorrectBlock).Count())
                                        {
                                            if (currentWorldID == 1)
                                            {
                                                txtTutorial.text = localizationManager.GetLocalizedValue("KEY_TUT_NO_MOVES");
                                            }
                                            this.AnimationController.ShowBlockCountAnim();
                                        }
                                        else
                                        {
                                            // In tutorials the block is marked placed before the
                                            // music is chosen, the reverse of InGame's order.
                                            clickedBlock.UserActionState = true;

                                            if (lastClickedBlock != null)
                                            {
                                                if (DataStoredOnDevice.GameData.Instrument == 2)//Santur
                                                {
                                                    if (lastClickedBlock.layer2GameObject) lastClickedBlock.layer2GameObject.GetComponent<BoxShadowing>().FadeFaster();
                                                    else lastClickedBlock = null;
                                                }
                                            }

                                            lastClickedBlock = clickedBlock;

                                            if (isMusicStartState)
                                            {
                                                musicState = MusicState.Start;
                                                isMusicStartState = false;
                                                isMusicResetState = false;
                                            }
                                            else if (isMusicResetState)
                                            {
                                                musicState = MusicState.Reset;
                                                isMusicResetState = false;
                                            }
                                            else
                                            {
                                                musicState = MusicState.During;
                                            }

                                            if (currentLevel.IsPLevel)
                                            {
                                                if (musicState == MusicState.Start)
                                                {
                                                    this.MusicController.PlayMusic(currentWorldID, MusicState.Start,
                                                    isPlaced: true,
                                                    isPLevel: true,
                                                    stepBlocks: board.BlockList.Where(b => b.IsCorrectBlock).Count(),
                                                    pLevelFinalStep: ((currentStep == currentLevel.StepsMirrorCount.Count) ? true : false)
                                                    );
                                                }
                                                else
                                                {
                                                    this.MusicController.PlayMusic(currentWorldID, musicState,
                                                    isPlaced: true,
                                                    isPLevel: true);
                                                }
                                            }
                                            else
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, musicState,
                                                    isPlaced: true,
                                                isPLevel: false);
                                            }


                                            blockRemainCount--;
                                            if (currentWorldID == 1)
                                            {
                                                for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                                                {
                                                    if (i <= blockRemainCount)
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .2f);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                txtBlockRemainCount.text = blockRemainCount.ToString();
                                            }

                                            // A wrong block in a tutorial immediately undoes every
                                            // placement with the try-again text and reset
                                            // animation. OnclickResetBlocks then recomputes the
                                            // remaining count, which overrides the decrement
                                            // above.
                                            if (!clickedBlock.IsCorrectBlock)
                                            {
                                                OnclickResetBlocks(false);
                                            }

                                            if (board.IsWin())
                                            {
                                                if (currentLevel.IsPLevel)
                                                {
                                                    if (currentStep != currentLevel.StepsMirrorCount.Count)
                                                    {
                                                        this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                                                       isPlaced: true,
                                                                                       isPLevel: true);
                                                        this.AnimationController.WinAnimationStart(true, true);

                                                        isMusicStartState = true;

                                                        //Remove old blocks
                                                        foreach (var b in board.BlockList)
                                                        {
                                                            if (b.layer3GameObject)
                                                            {
                                                                Destroy(b.layer3GameObject);
                                                            }
                                                        }
                                                        // Winning an intermediate step of world 1 level 10
                                                        // replaces the tutorial text with the boss message.
                                                        if (currentLevel.ID == 10)
                                                        {
                                                            txtTutorial.text = localizationManager.GetLocalizedValue("KEY_TUT_BOSS");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Unlike InGame, no praise text is shown on a
                                                        // tutorial's final win.
                                                        this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                            isPlaced: true,
                                                            isPLevel: true, isFinal: true);
                                                        this.AnimationController.ChangeToggleToCam();
                                                        this.AnimationController.WinAnimationStart(false, true);

                                                        if (currentLevel.ID == 50)
                                                        {
                                                            isWorldFinished = true;
                                                        }
                                                        else
                                                        {
                                                            isChapterFinished = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                    isPlaced: true, isPLevel: false);

                                                    this.AnimationController.WinAnimationStart(false, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Waits for a tap outside the buttons, or a fast finish, then for block
                    // animations to end. It then either closes an open menu or moves on to the
                    // next level.
                    case InGameController.State.LevelFinished:
                        if (menuUIGlobalController.IsAnyWhereExceptButtonsClicked() || fastFinished == true)
                        {
                            // The fast flag is cleared before the animation check, so if blocks
                            // are still animating at that moment the level then waits for a real
                            // tap.
                            fastFinished = false;

                            if (board.BlockList.Any(b => b.isAnimating))
                            {
                                //Do Nothing
                            }
                            else
                            {
                                // A tap that closes the menu is used up; another tap is needed to
                                // continue.
                                if (this.AnimationController.isMenuOpen)
                                {
                                    this.AnimationController.CloseMenu();
                                }
                                else
                                {
                                    if (currentLevel.IsPLevel)
                                    {
                                        // Every P level except world 3's level 50 counts down
                                        // Rate_VIPVersion and NoAds_ReShown. Among ordinary levels
                                        // only world 1 level 5 does.
                                        if (currentWorldID != 3 || currentLevel.ID != 50)
                                        {
                                            DataStoredOnDevice.GameData.Rate_VIPVersion--;
                                            DataStoredOnDevice.GameData.NoAds_ReShown--;
                                        }
                                    }
                                    else
                                    {
                                        if (currentLevel.ID == 5 && currentWorldID == 1)
                                        {
                                            DataStoredOnDevice.GameData.Rate_VIPVersion--;
                                            DataStoredOnDevice.GameData.NoAds_ReShown--;
                                        }
                                    }

                                    // An interstitial is requested while Rate_VIPVersion is 1 or
                                    // more; SetRateRatio can put it at 1000 so that ads keep being
                                    // requested.
                                    if (DataStoredOnDevice.GameData.Rate_VIPVersion >= 1)
                                    {
                                        appodealManager.ShowInterstitialVideo(currentLevel.IsPLevel);
                                    }

                                    loadFromMenu = false;

                                    // EndLevel loads the next level or returns to the menu.
                                    EndLevel();
                                }
                            }
                        }
                        break;
                    // Entered from OnclickBackToMenu: waits until the menu has closed and no block
                    // animates, then clears the finish flags, goes Idle and starts the menu
                    // transition.
                    case InGameController.State.WaitForAnimationEndOnBacktoMenu:
                        if (this.AnimationController.isMenuOpen)
                        {
                            //Do Nothing 
                        }
                        else
                        {
                            if (board.BlockList.Any(b => b.isAnimating))
                            {
                                //Do Nothing                        
                            }
                            else
                            {
                                isChapterFinished = false;
                                isWorldFinished = false;
                                state = InGameController.State.Idle;
                                BackToMenu(false, false);
                            }
                        }
                        break;
                    // Preview setup: it builds the board and counter like NewGameStarting but
                    // skips analytics, skill resets, tutorial text and the hint tutorial, and
                    // always moves to InGame_Preview.
                    case InGameController.State.NewGameStarting_Preview:
                        lastClickedBlock = null;
                        currentStep = 1;
                        if (currentLevel.IsPLevel)
                        {
                            board.SetNewLevel(
                            currentLevel,
                            this.PSprtBlock,
                            this.SprtMirror2,
                            this.SprtMirror3,
                            this.SprtMirror4,
                            WorldPickerController.currentWorld.HighlightColor,
                            WorldPickerController.currentWorld.BlockColor,
                            WorldPickerController.currentWorld.BlockEffectMaterial,
                            this.PSprtBlockShadow,
                            this.PSprtBlockShadow,
                            this.VoidColor, null, null);
                        }
                        else
                        {
                            board.SetNewLevel(
                            currentLevel,
                            this.SprtBlock,
                            this.SprtMirror2,
                            this.SprtMirror3,
                            this.SprtMirror4,
                            WorldPickerController.currentWorld.HighlightColor,
                            WorldPickerController.currentWorld.BlockColor,
                            WorldPickerController.currentWorld.BlockEffectMaterial,
                            this.BlockShadow,
                            this.BlockShadowTight,
                            this.VoidColor, null, null);
                        }

                        blockRemainCount = board.CorrectBlockCount;

                        if (currentWorldID == 1)
                        {
                            for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                            {
                                if (i <= blockRemainCount)
                                {
                                    this.newBlockCountList[(i) - 1].gameObject.SetActive(true);
                                    this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                }
                                else
                                {
                                    this.newBlockCountList[(i) - 1].gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            txtBlockRemainCount.text = blockRemainCount.ToString();
                        }

                        isMusicStartState = true;
                        txtTutorial.text = "";
                        txtHintText.text = "";
                        tut_text_currentLevel = "";
                        //Achievement
                        timePlayedInLevel = 0;

                        HideUserStuck();

                        // The hint button is shown on every preview level, instantly after a Load
                        // method and animated afterwards.
                        if (loadFromMenu)
                        {
                            this.AnimationController.ShowHintButtonImmediately();
                        }
                        else
                        {
                            this.AnimationController.ShowHintButton();
                        }

                        state = InGameController.State.InGame_Preview;

                        break;
                    // Preview play: the same tap handling as InGame, but it grows no timers,
                    // counts no taps and tracks no speed or mistakes.
                    case InGameController.State.InGame_Preview:
                        if (Input.GetMouseButtonDown(0))
                        {

                            if (this.AnimationController.isMenuOpen && (this.AnimationController.hintTutorialAnim == false))
                            {
                                if (menuUIGlobalController.IsAnyWhereExceptButtonsClicked())
                                {
                                    this.AnimationController.CloseMenu();
                                }
                            }
                            else
                            {
                                if (this.AnimationController.specialCamActive)
                                {
                                    mousePositionClick = specialCam.ScreenToWorldPoint(Input.mousePosition);
                                }
                                else
                                {
                                    mousePositionClick = Common.Utility.Get_CameraMain().ScreenToWorldPoint(Input.mousePosition);
                                }

                                if (board.HasBoardClicked(mousePositionClick))
                                {
                                    if (this.AnimationController.canvasMessageBox.activeSelf ||
                                        this.AnimationController.hintTutorialAnim ||
                                        this.AnimationController.CanvasShop.activeSelf ||
                                        this.AnimationController.canvasHintSpecialOfferLarge.activeSelf ||
                                        this.AnimationController.canvasRate.activeSelf)
                                    {
                                        return;
                                    }

                                    clickedBlock = board.GetClickedBlock(mousePositionClick);

                                    if (!clickedBlock.IsFixedBlock && !clickedBlock.isAnimating)
                                    {
                                        // Removing a block in a preview does not clear the
                                        // no-moves text, since previews never set it.
                                        if (clickedBlock.UserActionState)
                                        {
                                            if (currentWorldID == 1 && txtHintText.text != "")
                                            {
                                                txtHintText.text = "";
                                            }
                                            if (currentLevel.IsPLevel)
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, MusicState.During,
                                                    isPlaced: false,
                                                isPLevel: true);
                                            }
                                            else
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, MusicState.During,
                                                    isPlaced: false,
                                                isPLevel: false);
                                            }

                                            if (clickedBlock.IsWrongHint)
                                            {
                                                this.AnimationController.HideHintWrong(clickedBlock);
                                            }

                                            if (clickedBlock.IsCorrectHintRelated)
                                            {
                                                this.AnimationController.HideHintNotPlaced(clickedBlock.CorrectHintRelatedBlock);
                                            }

                                            clickedBlock.UserActionState = false;
                                            blockRemainCount++;
                                            if (currentWorldID == 1)
                                            {
                                                for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                                                {
                                                    if (i <= blockRemainCount)
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .2f);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                txtBlockRemainCount.text = blockRemainCount.ToString();
                                            }

                                        }
                                        else if (board.BlockList.Where(b => b.UserActionState).Count() == board.BlockList.Where(b => b.IsCorrectBlock).Count())
                                        {
                                            this.AnimationController.ShowBlockCountAnim();
                                        }
                                        else
                                        {
                                            if (isMusicStartState)
                                            {
                                                musicState = MusicState.Start;
                                                isMusicStartState = false;
                                                isMusicResetState = false;
                                            }
                                            else if (isMusicResetState)
                                            {
                                                musicState = MusicState.Reset;
                                                isMusicResetState = false;
                                            }
                                            else
                                            {
                                                musicState = MusicState.During;
                                            }

                                            if (currentLevel.IsPLevel)
                                            {
                                                if (musicState == MusicState.Start)
                                                {
                                                    this.MusicController.PlayMusic(currentWorldID, MusicState.Start,
                                                    isPlaced: true,
                                                    isPLevel: true,
                                                    stepBlocks: board.BlockList.Where(b => b.IsCorrectBlock).Count(),
                                                    pLevelFinalStep: ((currentStep == currentLevel.StepsMirrorCount.Count) ? true : false)
                                                    );
                                                }
                                                else
                                                {
                                                    this.MusicController.PlayMusic(currentWorldID, musicState,
                                                    isPlaced: true,
                                                    isPLevel: true);
                                                }
                                            }
                                            else
                                            {
                                                this.MusicController.PlayMusic(currentWorldID, musicState,
                                                    isPlaced: true,
                                                isPLevel: false);
                                            }

                                            if (clickedBlock.IsCorrectHint)
                                            {
                                                this.AnimationController.HideHintNotPlaced(clickedBlock);
                                            }

                                            clickedBlock.UserActionState = true;

                                            if (lastClickedBlock != null)
                                            {
                                                if (DataStoredOnDevice.GameData.Instrument == 2)//Santur
                                                {
                                                    if (lastClickedBlock.layer2GameObject) lastClickedBlock.layer2GameObject.GetComponent<BoxShadowing>().FadeFaster();
                                                    else lastClickedBlock = null;
                                                }
                                            }

                                            lastClickedBlock = clickedBlock;

                                            blockRemainCount--;
                                            if (currentWorldID == 1)
                                            {
                                                for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                                                {
                                                    if (i <= blockRemainCount)
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                                                        {
                                                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .2f);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                txtBlockRemainCount.text = blockRemainCount.ToString();
                                            }

                                            if (board.IsWin())
                                            {
                                                if (currentLevel.IsPLevel)
                                                {
                                                    if (currentStep != currentLevel.StepsMirrorCount.Count)
                                                    {
                                                        this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                                                       isPlaced: true,
                                                                                       isPLevel: true);
                                                        this.AnimationController.WinAnimationStart(true, true);

                                                        isMusicStartState = true;

                                                        //Remove old blocks
                                                        foreach (var b in board.BlockList)
                                                        {
                                                            if (b.layer3GameObject)
                                                            {
                                                                Destroy(b.layer3GameObject);
                                                            }
                                                        }
                                                        HideUserStuck();
                                                    }
                                                    else
                                                    {

                                                        ShowAhsantText();

                                                        this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                            isPlaced: true,
                                                            isPLevel: true,
                                                            isFinal: true);

                                                        this.AnimationController.ChangeToggleToCam();

                                                        if (currentLevel.ID == 50)
                                                        {
                                                            isWorldFinished = true;
                                                        }
                                                        else
                                                        {
                                                            isChapterFinished = true;
                                                        }
                                                        this.AnimationController.WinAnimationStart(false, true);
                                                    }
                                                }
                                                else
                                                {
                                                    ShowAhsantText();

                                                    this.MusicController.PlayMusic(currentWorldID, MusicState.Win,
                                                    isPlaced: true, isPLevel: false);

                                                    this.AnimationController.WinAnimationStart(false, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Same stuck check as InGame. This state advances neither userThinkingTime
                        // nor userTrytoSolveCount, so the check depends on values set elsewhere.
                        if (userThinkingTime >= CA_UserStuck_ThinkingTimeMax || userTrytoSolveCount >= CA_UserStuck_UserTrytoSolveCountMax && isUserStuckOn == false)
                        {
                            this.AnimationController.ShowUserStuck();
                            if (isShowHintSpecialOffer_incurrentSession == false)
                            {
                                if (currentWorldID != 1 || currentLevel.ID >= 45) //After tutorial part
                                {
                                    if ((IsToturialLevel() == false)
                                    && (DataStoredOnDevice.GameData.Hints < 10)
                                    && (appodealManager.IsRewardedAdLoaded())
                                    && (DataStoredOnDevice.GameData.IsNBO == false)
                                    )
                                    {
                                        isShowHintSpecialOffer_incurrentSession = true;
                                        this.AnimationController.ShowHintSpecialOfferLarge();
                                    }
                                }
                            }
                            userThinkingTime = 0;
                            userTrytoSolveCount = 0;
                            userStuck_ShowUserStuckAnimTime = 0;
                            isUserStuckOn = true;
                        }

                        break;
                    // Like LevelFinished but with no ad counters or interstitial; it ends with
                    // EndLevel_Preview.
                    case InGameController.State.LevelFinished_Preview:
                        if (menuUIGlobalController.IsAnyWhereExceptButtonsClicked() || fastFinished == true)
                        {
                            fastFinished = false;

                            if (board.BlockList.Any(b => b.isAnimating))
                            {
                                //Do Nothing
                            }
                            else
                            {
                                if (this.AnimationController.isMenuOpen)
                                {
                                    this.AnimationController.CloseMenu();
                                }
                                else
                                {
                                    loadFromMenu = false;

                                    EndLevel_Preview();
                                }
                            }
                        }
                        break;
                    // Idle and unknown states do nothing; Idle is where the loop rests between
                    // levels and after going back to the menu.
                    case State.Idle:
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC130:" + ex.Message);
            }
        }

        /// <summary>
        /// Shows the next praise string on a win unless a world-1 intro tutorial text is set.
        /// Errors are reported as GC1014.
        /// </summary>
        void ShowAhsantText()
        {
            try
            {
                if (HasIntroTutorialText() == false)
                {
                    // The index moves before use and wraps at the list count. With 14 entries,
                    // index 13 is followed by 0.
                    ahsantTextIndex++;
                    if (ahsantTextIndex >= ahsantTextList.Count)
                    {
                        ahsantTextIndex = 0;
                    }
                    this.AnimationController.ShowAhsant(ahsantTextList[ahsantTextIndex]);
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC1014:" + ex.Message);
            }
        }

        /// <summary>
        /// Fills the three tutorial strings for world 1 by level ID and shows the intro text if
        /// there is one, otherwise the in-level text. Levels without a case get all three empty.
        /// </summary>
        void SetTutorialText()
        {
            try
            {
                switch (currentLevel.ID)
                {
                    case 1:
                        tut_text_currentLevel_intro = localizationManager.GetLocalizedValue("KEY_TUT_MIRROR");
                        tut_text_currentLevel = localizationManager.GetLocalizedValue("KEY_TUT_REFLECT");
                        tut_text_currentLevel_post = localizationManager.GetLocalizedValue("KEY_TUT_POST0");
                        break;
                    case 2:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = localizationManager.GetLocalizedValue("KEY_TUT_MOVES");
                        tut_text_currentLevel_post = "";
                        break;
                    case 5:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = "";
                        tut_text_currentLevel_post = localizationManager.GetLocalizedValue("KEY_TUT_POST1");
                        break;
                    case 6:
                        tut_text_currentLevel_intro = localizationManager.GetLocalizedValue("KEY_TUT_HORIZ");
                        tut_text_currentLevel = "";
                        tut_text_currentLevel_post = "";
                        break;
                    case 10:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = localizationManager.GetLocalizedValue("KEY_TUT_BOSS_INTRO");
                        tut_text_currentLevel_post = localizationManager.GetLocalizedValue("KEY_TUT_POST2");
                        break;
                    // Level 17 sets intro and feedback only; its in-level text stays empty because
                    // NewGameStarting clears it before calling here.
                    case 17:
                        tut_text_currentLevel_intro = localizationManager.GetLocalizedValue("KEY_TUT_COMPLEX");
                        tut_text_currentLevel_post = localizationManager.GetLocalizedValue("KEY_TUT_POST3");
                        break;
                    case 21:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = localizationManager.GetLocalizedValue("KEY_TUT_ANYWHERE_MIRROR");
                        tut_text_currentLevel_post = localizationManager.GetLocalizedValue("KEY_TUT_POST5");
                        break;
                    // Level 26 sets no feedback text, so tut_text_currentLevel_post keeps whatever
                    // value it had before.
                    case 26:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = localizationManager.GetLocalizedValue("KEY_TUT_MORE_MIRROR");
                        break;
                    case 31:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = localizationManager.GetLocalizedValue("KEY_TUT_MORE_REFLECT");
                        tut_text_currentLevel_post = localizationManager.GetLocalizedValue("KEY_TUT_POST6");
                        break;
                    case 41:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = localizationManager.GetLocalizedValue("KEY_TUT_REFLECT_REFLECT");
                        tut_text_currentLevel_post = localizationManager.GetLocalizedValue("KEY_TUT_POST7");
                        break;
                    default:
                        tut_text_currentLevel_intro = "";
                        tut_text_currentLevel = "";
                        tut_text_currentLevel_post = "";
                        break;
                }

                // Intro text takes priority; BackFromTutTextAnim later swaps in
                // tut_text_currentLevel.
                if (string.IsNullOrEmpty(tut_text_currentLevel_intro))
                {
                    txtTutorial.text = tut_text_currentLevel;
                }
                else
                {
                    txtTutorial.text = tut_text_currentLevel_intro;
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC231:" + ex.Message);
            }
        }

        /// <summary>
        /// Called from the finished state; it does nothing while the component is disabled. Level
        /// 50 goes to the menu as a world change, and a P level as a chapter change. Any other
        /// level advances to the next ID and restarts setup.
        /// </summary>
        public void EndLevel()
        {
            if (this.enabled == false)
            {
                return;
            }

            try
            {
                // Level 50 is checked before IsPLevel, so a level 50 that is also a P level still
                // takes the world-change path.
                if (currentLevel.ID == 50)
                {
                    isChapterFinished = false;
                    isWorldFinished = true;
                    BackToMenu(isWorldChanging: true, isChapterChanging: false);
                    return;
                }
                else if (currentLevel.IsPLevel)
                {
                    isChapterFinished = true;
                    isWorldFinished = false;
                    BackToMenu(isWorldChanging: false, isChapterChanging: true);
                }
                else
                {
                    this.AnimationController.ChangeCamToToggle();
                    // The next level is found by ID + 1, not by list position. The new ID is
                    // stored as lastLevelPlayed before setup starts.
                    currentLevel = levelList.Levels.Find(x => x.ID == (currentLevel.ID + 1));
                    PlayerPrefs.SetInt("lastLevelPlayed", currentLevel.ID);
                    state = InGameController.State.NewGameStarting;
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC233:" + ex.Message);
            }
        }

        /// <summary>
        /// Preview counterpart of EndLevel: P levels return to the menu as a chapter change, other
        /// levels load the next ID without saving it.
        /// </summary>
        public void EndLevel_Preview()
        {
            if (this.enabled == false)
            {
                return;
            }

            try
            {
                if (currentLevel.IsPLevel)
                {
                    isChapterFinished = true;
                    isWorldFinished = false;
                    BackToMenu(isWorldChanging: false, isChapterChanging: true);
                }
                else
                {
                    this.AnimationController.ChangeCamToToggle();
                    currentLevel = levelList.Levels.Find(x => x.ID == (currentLevel.ID + 1));
                    state = InGameController.State.NewGameStarting_Preview;
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC1601:" + ex.Message);
            }
        }

        /// <summary>
        /// Reports speed-skill level 1 to PlayStore; levels 2 and 3 below differ only in the number
        /// passed and the error code.
        /// </summary>
        void GetAchivementSkillLevel1()
        {
            try
            {
                this.PlayStore.SetSpeedSkillAchiev(1);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC234:" + ex.Message);
            }
        }

        void GetAchivementSkillLevel2()
        {
            try
            {
                this.PlayStore.SetSpeedSkillAchiev(2);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC235:" + ex.Message);
            }
        }

        void GetAchivementSkillLevel3()
        {
            try
            {
                this.PlayStore.SetSpeedSkillAchiev(3);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC236:" + ex.Message);
            }
        }

        /// <summary>
        /// Handles the rate panel choice by setting Rate_VIPVersion, then either opens the store
        /// after a delay or requests an interstitial, and hides the panel.
        /// </summary>
        public void SetRateRatio(int r) // I = 1   II = 2  III = 3   IIII = 4   IIIII = 5 
        {
            try
            {
                this.SFXController.PlaySFX(SFX.ButtonSoft);

                switch (r)
                {
                    case 1: //I
                        // Choice 1 sets 1000, the only fixed value above 900, so it is the choice
                        // that opens the store page.
                        DataStoredOnDevice.GameData.Rate_VIPVersion = 1000;
                        break;
                    case 2://II
                        // Choices 2 and 3 take their values from the stored remote-config fields;
                        // any other choice sets 11.
                        DataStoredOnDevice.GameData.Rate_VIPVersion = DataStoredOnDevice.GameData.RemoteConfig_Rate_MaybeLater;
                        break;
                    case 3://III
                        DataStoredOnDevice.GameData.Rate_VIPVersion = DataStoredOnDevice.GameData.RemoteConfig_Rate_NoThanks;
                        break;
                    default:
                        DataStoredOnDevice.GameData.Rate_VIPVersion = 11;
                        break;
                }

                // The store opens for any value above 900, whichever branch set it.
                if (DataStoredOnDevice.GameData.Rate_VIPVersion > 900)
                {
                    StartCoroutine(RateDelay());
                }
                else
                {
                    appodealManager.ShowInterstitialVideo(true);
                }

                this.AnimationController.HideRatePanel();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC237:" + ex.Message);
            }
        }

        /// <summary>
        /// Waits 0.2 seconds, then opens the store page for the platform and reports the rate
        /// achievement. Errors after the wait are reported as GC238.
        /// </summary>
        IEnumerator RateDelay()
        {
            yield return new WaitForSeconds(0.2f);

            try
            {
                // iPhone and macOS players open the App Store link; every other platform opens a
                // market link built from Application.identifier.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                {//iOS
                    Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
                }
                else//Android
                {
                    Application.OpenURL("market://details?id=" + Application.identifier);
                }

                this.PlayStore.RateTheGameAchiev();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC238:" + ex.Message);
            }
        }

        /// <summary>
        /// Stores nextWorldId as the current world progress. It raises UnlockedWorlds, and sets
        /// isNextWroldUnlocked, only when nextWorldId exceeds the stored value, so replaying an
        /// earlier world's level 50 does not flag a new unlock.
        /// </summary>
        void UnlockNextWorld(int nextWorldId)
        {
            try
            {
                DataStoredOnDevice.GameData.WorldProgress = nextWorldId;
                if (DataStoredOnDevice.GameData.UnlockedWorlds < nextWorldId)
                {
                    DataStoredOnDevice.GameData.UnlockedWorlds = nextWorldId;
                    isNextWroldUnlocked = true;
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC239:" + ex.Message);
            }
        }

        /// <summary>
        /// Starts a normal level from the menu: it activates the board, loads the world's level
        /// bank if needed, picks the level, sets the P sprites and the counter style, and enables
        /// the component. Update then runs NewGameStarting on the next frame.
        /// </summary>
        public void LoadInGame(int levelID, int worldID)
        {
            try
            {
                board.gameObject.SetActive(true);

                isPreviewWorld = false;
                loadFromMenu = true;
                bgMusicController.Transition_HomeToZen();
                // Find returns null for an unknown world ID, so reading WinIntensity throws and
                // the whole load is reported as GC102.
                winAnimDensity = (WorldPickerController.WorldBank.Worlds.Find(w => w.ID == worldID)).WinIntensity;
                // The level bank is reused when the same world is reloaded, which avoids another
                // Resources.Load.
                if (levelList == null
                    || levelList.Levels == null
                    || levelList.Levels.Count == 0
                    || currentWorldID != worldID
                   )
                {
                    currentWorldID = worldID;
                    levelList = GetLevelBank(currentWorldID);
                }

                // The chosen world and level are stored as the last played ones before the level
                // is looked up.
                DataStoredOnDevice.GameData.WorldProgress = currentWorldID;
                PlayerPrefs.SetInt("lastWorldPlayed", currentWorldID);
                PlayerPrefs.SetInt("lastLevelPlayed", levelID);
                // Tries position levelID - 1 first and falls back to a search by ID when that
                // entry has another ID. A levelID larger than the list size throws here instead,
                // ending the load as GC102.
                currentLevel = levelList.Levels[(levelID) - 1];
                if (currentLevel.ID != levelID)
                {
                    currentLevel = levelList.Levels.Find(x => x.ID == levelID);
                }
                shopUIController.TxtHintcountUpdate();
                // Setting the state before the sprites and canvases is harmless, because Update
                // only runs after enabled becomes true at the end.
                state = InGameController.State.NewGameStarting;

                PSprtBlock = GetPBlock(worldID);
                PSprtBlockShadow = GetHBlock(worldID);

                // World 1 shows the per-block image row and hides the numeric counter; other
                // worlds do the opposite.
                if (currentWorldID == 1)
                {
                    txtBlockRemainCount.gameObject.SetActive(false);
                    imageBlockRemainCount.gameObject.SetActive(false);
                    foreach (var item in this.newBlockCountList)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
                else
                {
                    txtBlockRemainCount.gameObject.SetActive(true);
                    imageBlockRemainCount.gameObject.SetActive(true);
                    foreach (var item in this.newBlockCountList)
                    {
                        item.gameObject.SetActive(false);
                    }
                }

                canvasHeader.SetActive(true);
                canvasTutorial.SetActive(true);
                this.enabled = true;
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC102:" + ex.Message);
            }
        }

        /// <summary>
        /// Starts a world preview at the bank's first entry. It sets isPreviewWorld so later finish
        /// and back paths use the preview variants, and it stores no last-played values.
        /// </summary>
        public void LoadInGamePreview(int worldID)
        {
            try
            {
                board.gameObject.SetActive(true);

                isPreviewWorld = true;
                loadFromMenu = true;
                bgMusicController.Transition_HomeToZen();
                winAnimDensity = (WorldPickerController.WorldBank.Worlds.Find(w => w.ID == worldID)).WinIntensity;
                if (levelList == null
                    || levelList.Levels == null
                    || levelList.Levels.Count == 0
                    || currentWorldID != worldID
                   )
                {
                    currentWorldID = worldID;
                    levelList = GetLevelBank(currentWorldID);
                }
                DataStoredOnDevice.GameData.WorldProgress = currentWorldID;
                // Previews always begin at the first list entry.
                currentLevel = levelList.Levels[0];
                shopUIController.TxtHintcountUpdate();

                state = InGameController.State.NewGameStarting_Preview;

                PSprtBlock = GetPBlock(worldID);
                PSprtBlockShadow = GetHBlock(worldID);

                if (currentWorldID == 1)
                {
                    txtBlockRemainCount.gameObject.SetActive(false);
                    imageBlockRemainCount.gameObject.SetActive(false);
                    foreach (var item in this.newBlockCountList)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
                else
                {
                    txtBlockRemainCount.gameObject.SetActive(true);
                    imageBlockRemainCount.gameObject.SetActive(true);
                    foreach (var item in this.newBlockCountList)
                    {
                        item.gameObject.SetActive(false);
                    }
                }

                canvasHeader.SetActive(true);
                canvasTutorial.SetActive(true);
                this.enabled = true;
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC1493:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns to the world menu unless a tutorial reset animation is running, in which case
        /// nothing happens. Preview worlds use BackToMenu_Preview. The transition gets the world,
        /// the change flags, the level ID and the unlock flag, and BacktoMenuFinal receives them
        /// later.
        /// </summary>
        public void BackToMenu(bool isWorldChanging, bool isChapterChanging)
        {
            try
            {
                if (isPreviewWorld)
                {
                    BackToMenu_Preview();
                    return;
                }

                if (this.AnimationController.isTutorialReseting == false)
                {
                    // An open menu is toggled shut through the menu controller before the
                    // transition starts.
                    if (this.AnimationController.isMenuOpen)
                    {
                        this.menuUIGlobalController.OnToggleMenuClicked();
                    }

                    this.AnimationController.HideHintSpecialOfferSmall();

                    this.AnimationController.ShowTransitionGametoWorld(currentWorldID, isWorldChanging, isChapterChanging,
                        currentLevel.ID, isNextWroldUnlocked);
                    bgMusicController.Transition_ZenToHome();
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC103:" + ex.Message);
            }
        }

        /// <summary>
        /// Preview counterpart of BackToMenu; it passes only the world ID to the preview transition
        /// and also does nothing during a tutorial reset animation.
        /// </summary>
        public void BackToMenu_Preview()
        {
            try
            {
                if (this.AnimationController.isTutorialReseting == false)
                {
                    if (this.AnimationController.isMenuOpen)
                    {
                        this.menuUIGlobalController.OnToggleMenuClicked();
                    }

                    this.AnimationController.HideHintSpecialOfferSmall();

                    this.AnimationController.ShowTransitionGametoWorld_Preview(currentWorldID);
                    bgMusicController.Transition_ZenToHome();

                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC1915:" + ex.Message);
            }
        }

        /// <summary>
        /// Stops the loop: disables the component, hides the canvases and texts, switches back to
        /// the toggle camera, goes Idle, clears the board and hides all not-placed hint markers.
        /// </summary>
        public void DisableGameController()
        {
            try
            {
                this.enabled = false;
                canvasHeader.SetActive(false);
                canvasTutorial.SetActive(false);
                this.txtHintText.text = "";
                this.txtTutorial.text = "";
                this.AnimationController.ChangeCamToToggle();
                state = InGameController.State.Idle;
                board.Clear();
                this.AnimationController.HideAllHintNotPlaced(true);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC1359:" + ex.Message);
            }
        }

        /// <summary>
        /// Called after World menu opened.
        /// </summary>
        public void BacktoMenuFinal(int worldID, bool isWorldChanging, bool isChapterChanging, int currentLevel, bool unlockNextWorld)
        {
            // Order matters here: isSecondTimeFinished is passed to LoadWorldUIs before being
            // cleared. The world, level and unlock values come from the caller, not from this
            // class's fields.
            try
            {
                board.gameObject.SetActive(false);
                WorldPickerController.LoadWorldUIs(worldID, isSecondTimeFinished, isChapterChanging, currentLevel, unlockNextWorld);
                isSecondTimeFinished = false;
                instrumentController.StartInstrumentProgresses(worldID, currentLevel, isWorldChanging, unlockNextWorld);
                isChapterFinished = false;
                isWorldFinished = false;
                isNextWroldUnlocked = false;
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC240:" + ex.Message);
            }
        }

        /// <summary>
        /// Called after World menu opened.
        /// </summary>
        public void BacktoMenuFinal_Preview(int worldID)
        {
            try
            {
                // Preview worlds reload the world UI with fixed arguments (level 1, no changes, no
                // unlock) and skip the instrument progress step.
                board.gameObject.SetActive(false);
                WorldPickerController.LoadWorldUIs(worldID,false,false,1,false);
                isSecondTimeFinished = false;
                isChapterFinished = false;
                isWorldFinished = false;
                isNextWroldUnlocked = false;
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC1981:" + ex.Message);
            }
        }

        /// <summary>
        /// Back button: preview worlds leave at once. Otherwise it saves the total play time if a
        /// level is in progress, dismisses the block-count tutorial, and waits in
        /// WaitForAnimationEndOnBacktoMenu for the menu to close.
        /// </summary>
        public void OnclickBackToMenu()
        {
            if (isPreviewWorld)
            {
                BackToMenu_Preview();
                return;
            }

            try
            {
                if (state == InGameController.State.InTutorial || state == InGameController.State.InGame)
                {
                    PlayerPrefs.SetFloat("firebase_analytics_total_gameplay_time", timePlayedInGame);
                }

                if (this.AnimationController.blockCountTutorial)
                {
                    this.AnimationController.HideBlockCountTutorial();
                }

                state = InGameController.State.WaitForAnimationEndOnBacktoMenu;
                this.AnimationController.CloseMenu();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC241:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Undoes every placement. From the menu it works only in InGame or InGame_Preview and
        /// closes the menu afterwards. From the tutorial (false) it flags blocks for the reset
        /// animation and shows one of two try-again texts at random. Both paths hide hints,
        /// recompute the count and arm reset music.
        /// </summary>
        public void OnclickResetBlocks(bool isClickedFromMenu = true)
        {
            try
            {
                if (isClickedFromMenu)
                {
                    if (state != InGameController.State.InGame && state != InGameController.State.InGame_Preview)
                    {
                        return;
                    }

                    // Dropping the previous block means the instrument-2 fade starts fresh after a
                    // reset.
                    lastClickedBlock = null;
                    foreach (var block in board.BlockList.Where(b => b.UserActionState))
                    {
                        block.UserActionState = false;
                    }
                    txtTutorial.text = "";

                    if (txtTutorial.text == localizationManager.GetLocalizedValue("KEY_TUT_NO_MOVES"))
                    {
                        txtTutorial.text = "";
                    }
                }
                else
                {
                    lastClickedBlock = null;
                    foreach (var block in board.BlockList.Where(b => b.UserActionState))
                    {
                        block.InResetTutorial = true;
                        block.UserActionState = false;
                    }
                    // Random.Range(0f, 1f) above .5 picks the first try-again key, otherwise the
                    // second, roughly evenly.
                    txtHintText.text = (Random.Range(0f, 1f) > .5) ? localizationManager.GetLocalizedValue("KEY_TUT_TRY_AGAIN1") : localizationManager.GetLocalizedValue("KEY_TUT_TRY_AGAIN0");
                    this.AnimationController.ResetBoardTutorialAnimation();
                }

                // Hint markers are hidden after the blocks are freed, for both wrong and correct
                // hints.
                foreach (var block in board.BlockList.Where(b => b.IsWrongHint))
                {
                    this.AnimationController.HideHintWrong(block);
                }

                foreach (var block in board.BlockList.Where(b => b.IsCorrectHint))
                {
                    this.AnimationController.HideHintNotPlaced(block);
                }

                // After a reset no correct block is placed, so the count returns to the number of
                // correct blocks.
                blockRemainCount = board.BlockList.Where(b => b.IsCorrectBlock).Count();
                if (currentWorldID == 1)
                {
                    for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                    {
                        if (i <= blockRemainCount)
                        {
                            if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                            {
                                this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                            }
                        }
                        else
                        {
                            if (this.newBlockCountList[(i) - 1].gameObject.activeSelf)
                            {
                                this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .2f);
                            }
                        }
                    }
                }
                else
                {
                    txtBlockRemainCount.text = blockRemainCount.ToString();
                }
                // The next placement plays reset music, unless start music is still pending.
                isMusicResetState = true;

                if (isClickedFromMenu)
                {
                    this.AnimationController.CloseMenu();
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC104:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Closes the hints panel with a button sound and closes the menu if it is open.
        /// </summary>
        public void OnBtnCloseHintPanel()
        {
            try
            {
                this.SFXController.PlaySFX(SFX.ButtonSoft);
                this.AnimationController.HideHintsPanel();

                if (this.AnimationController.isMenuOpen)
                {
                    this.AnimationController.CloseMenu();
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC242:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Hint button: it ignores taps during the hint tutorial or while a panel is open, and uses
        /// a tap to close an open menu. It refuses while any hint marker is shown, so only one hint
        /// is visible at a time.
        /// </summary>
        public void OnclickHintUse()
        {
            try
            {
                if (this.AnimationController.hintTutorialAnim)
                {
                    return;
                }

                if (this.AnimationController.isMenuOpen)
                {
                    this.AnimationController.CloseMenu();
                    return;
                }

                if (this.AnimationController.panelIsOpen)
                {
                    return;
                }

                if (board.BlockList.Any(b => (b.IsCorrectHint || b.IsWrongHint)))
                {
                    return;
                }

                // With no hints the shop opens. Above 10000 hints a hint is shown without spending
                // one, e.g. 10001 stays 10001. Otherwise one hint is spent and the counter
                // refreshed before the hint is shown.
                if (state == InGameController.State.InGame || state == InGameController.State.InGame_Preview)
                {
                    int hint = DataStoredOnDevice.GameData.Hints;

                    if (hint <= 0)
                    {
                        menuUIGlobalController.OnBtnShop_Clicked(true);
                        this.SFXController.PlaySFX(SFX.ButtonSoft);
                    }
                    else if (hint > 10000)
                    {
                        SFXController.PlaySFX(SFX.Hint, _worldID: currentWorldID);
                        ShowHint();
                    }
                    else
                    {
                        DataStoredOnDevice.GameData.Hints--;
                        shopUIController.TxtHintcountUpdate();
                        SFXController.PlaySFX(SFX.Hint, _worldID: currentWorldID);
                        ShowHint();
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC105:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Logs the hint use and its achievement and clears the stuck cue. It then marks the first
        /// placed wrong block if there is one; otherwise it asks the board for a correct block to
        /// point at.
        /// </summary>
        void ShowHint()
        {
            try
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"hint_used:world{currentWorldID}:{currentLevel.ID}");
                this.PlayStore.HintsUsedAchievement();
                HideUserStuck();
                if (board.BlockList.Any(b => (!b.IsCorrectBlock) && (b.UserActionState)))
                {
                    Block hintBlock = board.BlockList.First(b => (!b.IsCorrectBlock) && (b.UserActionState));
                    this.AnimationController.ShowHintWrong(hintBlock);
                }
                else
                {
                    var correctHint = board.FindCorrectHintParams();
                    this.AnimationController.ShowHintNotPlaced(correctHint);
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC106:" + ex.Message);
            }
        }

        /// <summary>
        /// Resolves a world's level bank from Resources: worlds 1 and 2 use their own named paths,
        /// and others use the world number. An empty new LevelBank is returned if loading throws,
        /// and Resources.Load gives null for a missing path.
        /// </summary>
        private LevelBank GetLevelBank(int worldID)
        {
            LevelBank levelBank = new LevelBank();
            try
            {
                string levelBankPath;
                if (worldID == 1)
                {
                    levelBankPath = "ScriptableObjects/LevelBanks/1 - new";
                }
                else if (worldID == 2)
                {
                    levelBankPath = "ScriptableObjects/LevelBanks/2 - new";
                }
                else
                {
                    levelBankPath = "ScriptableObjects/LevelBanks/" + worldID;
                }
                levelBank = Resources.Load<LevelBank>(levelBankPath);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC245:" + ex.Message);
            }

            return levelBank;
        }

        /// <summary>
        /// Loads the world's P block sprite from Resources under PBlocks by the name stored on the
        /// world entry; GetHBlock does the same for the shadow sprite.
        /// </summary>
        private Sprite GetPBlock(int worldID)
        {
            return Resources.Load<Sprite>("PBlocks/" + (WorldPickerController.WorldBank.Worlds.Find(w => w.ID == worldID)).PBlock);
        }

        private Sprite GetHBlock(int worldID)
        {
            return Resources.Load<Sprite>("PBlocks/" + (WorldPickerController.WorldBank.Worlds.Find(w => w.ID == worldID)).HBlock);
        }

        /// <summary>
        /// Advances a P level to its next step: it lays out the step on the board, then resets the
        /// count and the image row from the new correct blocks. Images beyond the count are
        /// deactivated, not dimmed.
        /// </summary>
        public void NextStep()
        {
            try
            {
                lastClickedBlock = null;

                currentStep++;
                board.SetPlevelStep(currentStep);

                blockRemainCount = board.BlockList.Where(b => b.IsCorrectBlock).Count();
                if (currentWorldID == 1)
                {
                    for (int i = 1; i < this.newBlockCountList.Count + 1; i++)
                    {
                        if (i <= blockRemainCount)
                        {
                            this.newBlockCountList[(i) - 1].gameObject.SetActive(true);
                            this.newBlockCountList[(i) - 1].color = new Color(1, 1, 1, .9f);
                        }
                        else
                        {
                            this.newBlockCountList[(i) - 1].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    txtBlockRemainCount.text = blockRemainCount.ToString();
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC111:" + ex.Message);
            }
        }

        /// <summary>
        /// True only in world 1 for levels 1, 2, 10, 17, 21, 26, 31 and 41. These levels run in
        /// InTutorial, hide the hint button, and get a GameAnalytics tutorial event when finished.
        /// </summary>
        public bool IsToturialLevel() //list of tutorial levels
        {
            bool isToturialLevel = false;

            int[] WorldOnetutLevelsList = { 1, 2, 10, 17, 21, 26, 31, 41 };

            if (currentWorldID == 1) if (WorldOnetutLevelsList.Contains(currentLevel.ID))
                {
                    isToturialLevel = true;
                }

            return isToturialLevel;
        }

        /// <summary>
        /// True only in world 1 when intro text is set. It controls the intro fade and suppresses
        /// the praise text.
        /// </summary>
        public bool HasIntroTutorialText()
        {
            if (currentWorldID == 1 && string.IsNullOrEmpty(tut_text_currentLevel_intro) == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only in world 1 when feedback text is set, so LevelFinished shows it.
        /// </summary>
        public bool HasFeedbackText()
        {
            if (currentWorldID == 1 && string.IsNullOrEmpty(tut_text_currentLevel_post) == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the shop on the bundles tab when no panel is open or the unlock-world panel is,
        /// and no message box is. The menu is closed only while the world controller is enabled.
        /// </summary>
        public void OnBtnHotDeals()
        {
            try
            {
                if (this.AnimationController.panelIsOpen == false || this.AnimationController.unlockWorldIsOpen == true)
                {
                    if (this.AnimationController.messageBoxIsOpen == false)
                    {
                        this.SFXController.PlaySFX(SFX.ButtonSoft);
                        this.AnimationController.ShowShopPanel(ShopUIController.ShopTabs.Bundles);
                        if (this.AnimationController.isMenuOpen && this.AnimationController.WorldController.enabled)
                        {
                            this.AnimationController.CloseMenu();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC247:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Same as OnBtnHotDeals but on the VIP tab, and it also opens over the unlock-instruments
        /// panel.
        /// </summary>
        public void OnBtnVIP()
        {
            try
            {
                if (this.AnimationController.panelIsOpen == false || this.AnimationController.unlockWorldIsOpen == true || this.AnimationController.unlockInstrumentsIsOpen == true)
                {
                    if (this.AnimationController.messageBoxIsOpen == false)
                    {
                        this.SFXController.PlaySFX(SFX.ButtonSoft);
                        this.AnimationController.ShowShopPanel(ShopUIController.ShopTabs.VIP);
                        if (this.AnimationController.isMenuOpen && this.AnimationController.WorldController.enabled)
                        {
                            this.AnimationController.CloseMenu();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC2472:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Entry point when a level's win is done: it clears texts and the stuck cue and shows
        /// world-1 feedback. It then schedules analytics, advances progress, unlocks the next world
        /// after level 50 and enters LevelFinished. Preview worlds take the short preview path.
        /// </summary>
        public void LevelFinished(bool isFastFinished)
        {
            if (isPreviewWorld)
            {
                LevelFinished_Preview(isFastFinished);
                return;
            }

            try
            {
                fastFinished = isFastFinished;

                txtTutorial.text = "";
                txtHintText.text = "";

                HideUserStuck();

                if (HasFeedbackText())
                {
                    txtTutorial.text = tut_text_currentLevel_post;
                }

                // World-1 levels 1 to 5 get the tap prompt after level ID + 1 seconds, e.g. level
                // 3 waits 4 seconds.
                if (currentLevel.ID < 6 && currentWorldID == 1)
                {
                    StartCoroutine(ShowTapToContinueTxt(currentLevel.ID + 1));
                }

                hasLevelChangedToSetTutTxt = true;

                //PROGRESS
                int progress = Progress.GetProgressInWorld(currentWorldID);
                //FB Ach
                bool IsFirstTimePlayingThisLevel = (progress == currentLevel.ID) ? true : false;
                bool IsLastLevelInWorld = (progress == 50) ? true : false;
                int notesPlayed = board.CorrectBlockCount;

                // Arguments are captured now, before currentWorldID may move forward for level 50
                // further down, so the completion event carries the finished world.
                StartCoroutine(LevelFinishedDelay(currentWorldID, currentLevel.ID, timePlayedInLevel, ach_MistakeAccured,
                               IsFirstTimePlayingThisLevel, IsLastLevelInWorld, notesPlayed));

                if (progress == currentLevel.ID)
                {
                    Progress.SetProgress(currentWorldID, (currentLevel.ID + 1));
                }

                // Progress above 50 means the world was fully beaten, so a separate
                // second-progress track advances on repeat runs. Finishing level 50 or above on it
                // marks isSecondTimeFinished for the menu.
                if (progress > 50) //if this is second time he opened the game, (50 is higher than current world index)
                {
                    if (Progress.GetSecondProgressInWorld(currentWorldID) == currentLevel.ID)
                    {
                        if (currentLevel.ID >= 50)
                        {
                            isSecondTimeFinished = true;
                        }
                        Progress.SetSecondProgress(currentWorldID, (currentLevel.ID + 1));
                    }
                }

                isNextWroldUnlocked = false;
                // After level 50, worlds below 24 move to the next world, unlock it and load its
                // bank. World 24 just stays the stored world progress.
                if (currentLevel.ID == 50)
                {
                    if (currentWorldID < 24)
                    {
                        currentWorldID++;
                        this.UnlockNextWorld(currentWorldID);
                        levelList = GetLevelBank(currentWorldID);
                    }
                    else
                    {
                        DataStoredOnDevice.GameData.WorldProgress = 24;
                    }
                }

                state = InGameController.State.LevelFinished;
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC112:" + ex.Message);
            }
        }

        /// <summary>
        /// Preview finish: only clears texts and the stuck cue and enters LevelFinished_Preview,
        /// with no progress or analytics.
        /// </summary>
        public void LevelFinished_Preview(bool isFastFinished)
        {
            try
            {
                fastFinished = isFastFinished;

                txtTutorial.text = "";
                txtHintText.text = "";

                HideUserStuck();

                state = InGameController.State.LevelFinished_Preview;
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC2407:" + ex.Message);
            }
        }

        public IEnumerator

        ShowTapToContinueTxt(float delay)
        {
            // After the wait the prompt is set only if the level is still in LevelFinished.
            // Without feedback text it shows just the tap text. Otherwise the feedback comes
            // first, separated by two newlines, wrapped in a size-30 rich-text tag unless the
            // language is right-to-left.
            yield return new WaitForSeconds(delay);

            try
            {
                if (state == InGameController.State.LevelFinished)
                {
                    if (string.IsNullOrEmpty(tut_text_currentLevel_post))
                    {
                        txtTutorial.text = localizationManager.GetLocalizedValue("KEY_TUT_TAP");
                        yield break;
                    }

                    if (DataStoredOnDevice.GameData.IsRTL)
                    {
                        txtTutorial.text = tut_text_currentLevel_post + "\n\n" + localizationManager.GetLocalizedValue("KEY_TUT_TAP");
                        yield break;
                    }
                    else
                    {
                        txtTutorial.text = tut_text_currentLevel_post + "<size=30>\n\n</size>" + localizationManager.GetLocalizedValue("KEY_TUT_TAP");
                        yield break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC248:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the finish reporting two frames at a time: first the GameAnalytics completion, the
        /// saved total time, milestone and completed-level events and the tutorial event, then
        /// after two more frames the leaderboard, achievements and play-time property. Each half
        /// reports its own errors.
        /// </summary>
        private IEnumerator LevelFinishedDelay(int CurrentWorldID, int CurrentLevelID, float TimePlayedInLevel, bool ACH_MistakeAccured,
                        bool FirstTimePlayingThisLevel, bool LastLevelInWorld, int NotesPlayed)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            try
            {
                //FB Ach
                GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "world_" + CurrentWorldID.ToString(), "level_" + CurrentLevelID.ToString(), System.Convert.ToInt32(TimePlayedInLevel));

                //Log: Total gameplay time (DENEME)
                PlayerPrefs.SetFloat("firebase_analytics_total_gameplay_time", timePlayedInGame);

                if (isSent_spent_minutes_5000 == false)
                {
                    SendTotalGamePlayTimeFirebaseEvent();
                }

                FA_SendEvent_CompletedLevels();

                if (IsToturialLevel())
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:Level_" + CurrentLevelID);
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC250:" + ex.Message);
            }

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            try
            {
                // currentLevel.IsPLevel is read now, not captured, unlike the other arguments.
                this.PlayStore.SetLeaderboardAndAchievements(FirstTimePlayingThisLevel, LastLevelInWorld, CurrentWorldID, CurrentLevelID, NotesPlayed, ACH_MistakeAccured, currentLevel.IsPLevel);
                appodealManager.PlayTimeUserPropertySetter(sendData: false);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC252:" + ex.Message);
            }
        }

        /// <summary>
        /// Sends the Firebase level-end event and a completed-level count, only for levels beaten
        /// for the first time. The count maps world and level to one number: world 1 level 7 gives
        /// 7, world 2 level 7 gives 57, world 3 level 15 gives 115, and any world's level 50 gives
        /// a fixed total such as 100 for world 3.
        /// </summary>
        void FA_SendEvent_CompletedLevels() //Log: Completed Levels
        {
            try
            {
                if (isNewLevel)
                {
                    if (FirebaseAnalyticsController.IsInitialized)
                    {
                        //LOG: finished a level
                        Parameter[] LevelEndParameters = {
                    new Parameter(
                      FirebaseAnalytics.ParameterLevelName, "world_" + currentWorldID + "level_" + currentLevel.ID),
                    new Parameter(
                      FirebaseAnalytics.ParameterSuccess,"complete")
                };
                        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd, LevelEndParameters);
                    }

                    // Worlds 3 and 4 report only every fifth level and worlds 5 to 8 only every
                    // tenth. Worlds 9 to 21 listed here report only level 50, and other worlds
                    // report nothing.
                    switch (currentWorldID)
                    {
                        case 1:
                            FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID);
                            break;

                        case 2:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(50);
                            }
                            else
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID + 50);
                            }
                            break;

                        case 3:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(100);
                            }
                            else if (currentLevel.ID % 5 == 0)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID + 100);
                            }
                            break;
                        case 4:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(150);
                            }
                            else if (currentLevel.ID % 5 == 0)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID + 150);
                            }
                            break;
                        case 5:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(200);
                            }
                            else if (currentLevel.ID % 10 == 0)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID + 200);
                            }
                            break;
                        case 6:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(250);
                            }
                            else if (currentLevel.ID % 10 == 0)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID + 250);
                            }
                            break;
                        case 7:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(300);
                            }
                            else if (currentLevel.ID % 10 == 0)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID + 300);
                            }
                            break;
                        case 8:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(350);
                            }
                            else if (currentLevel.ID % 10 == 0)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(currentLevel.ID + 350);
                            }
                            break;
                        case 9:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(400);
                            }
                            break;
                        case 11:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(500);
                            }
                            break;
                        case 13:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(600);
                            }
                            break;
                        case 15:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(700);
                            }
                            break;
                        case 17:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(800);
                            }
                            break;
                        case 19:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(900);
                            }
                            break;
                        case 21:
                            if (currentLevel.ID == 50)
                            {
                                FirebaseAnalyticsController.SendEvent_level_completed(1000);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("FA105:" + ex.Message);
            }
        }

        /// <summary>
        /// Converts total seconds to minutes and sends every milestone passed but not yet sent,
        /// highest first, persisting each flag. For example, 1300 seconds is about 21.7 minutes, so
        /// unsent 20, 15, 10, 5 and 2 minute events all go out in this one call.
        /// </summary>
        void SendTotalGamePlayTimeFirebaseEvent() //Log: Total gameplay time
        {
            try
            {
                if ((timePlayedInGame / 60f) > 5000f)
                {
                    if (isSent_spent_minutes_5000 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(5000);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_5000", 1);
                        isSent_spent_minutes_5000 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 2000f)
                {
                    if (isSent_spent_minutes_2000 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(2000);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_2000", 1);
                        isSent_spent_minutes_2000 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 1000f)
                {
                    if (isSent_spent_minutes_1000 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(1000);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_1000", 1);
                        isSent_spent_minutes_1000 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 500f)
                {
                    if (isSent_spent_minutes_500 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(500);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_500", 1);
                        isSent_spent_minutes_500 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 400f)
                {
                    if (isSent_spent_minutes_400 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(400);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_400", 1);
                        isSent_spent_minutes_400 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 300f)
                {
                    if (isSent_spent_minutes_300 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(300);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_300", 1);
                        isSent_spent_minutes_300 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 200f)
                {
                    if (isSent_spent_minutes_200 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(200);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_200", 1);
                        isSent_spent_minutes_200 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 150f)
                {
                    if (isSent_spent_minutes_150 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(150);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_150", 1);
                        isSent_spent_minutes_150 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 100f)
                {
                    if (isSent_spent_minutes_100 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(100);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_100", 1);
                        isSent_spent_minutes_100 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 70f)
                {
                    if (isSent_spent_minutes_70 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(70);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_70", 1);
                        isSent_spent_minutes_70 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 60f)
                {
                    if (isSent_spent_minutes_60 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(60);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_60", 1);
                        isSent_spent_minutes_60 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 50f)
                {
                    if (isSent_spent_minutes_50 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(50);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_50", 1);
                        isSent_spent_minutes_50 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 40f)
                {
                    if (isSent_spent_minutes_40 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(40);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_40", 1);
                        isSent_spent_minutes_40 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 30f)
                {
                    if (isSent_spent_minutes_30 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(30);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_30", 1);
                        isSent_spent_minutes_30 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 25f)
                {
                    if (isSent_spent_minutes_25 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(25);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_25", 1);
                        isSent_spent_minutes_25 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 20f)
                {
                    if (isSent_spent_minutes_20 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(20);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_20", 1);
                        isSent_spent_minutes_20 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 15f)
                {
                    if (isSent_spent_minutes_15 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(15);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_15", 1);
                        isSent_spent_minutes_15 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 10f)
                {
                    if (isSent_spent_minutes_10 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(10);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_10", 1);
                        isSent_spent_minutes_10 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 5f)
                {
                    if (isSent_spent_minutes_5 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(5);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_5", 1);
                        isSent_spent_minutes_5 = true;
                    }
                }

                if ((timePlayedInGame / 60f) > 2f)
                {
                    if (isSent_spent_minutes_2 == false)
                    {
                        FirebaseAnalyticsController.SendEvent_spent_minutes(2);

                        PlayerPrefs.SetInt("firebase_analytics_isSent_spent_minutes_2", 1);
                        isSent_spent_minutes_2 = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("FA104:" + ex.Message);
            }
        }

        /// <summary>
        /// On pause the total play time is saved if a level or tutorial is running. On resume it is
        /// reloaded from PlayerPrefs, so seconds accumulated in other states are dropped.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                if (state == InGameController.State.InTutorial || state == InGameController.State.InGame)
                {
                    PlayerPrefs.SetFloat("firebase_analytics_total_gameplay_time", timePlayedInGame);
                }
            }
            else
            {
                timePlayedInGame = PlayerPrefs.GetFloat("firebase_analytics_total_gameplay_time", 0);
            }
        }

        /// <summary>
        /// Saves the total play time on quit, but only while a level or tutorial is running.
        /// </summary>
        void OnApplicationQuit()
        {
            if (state == InGameController.State.InTutorial || state == InGameController.State.InGame)
            {
                PlayerPrefs.SetFloat("firebase_analytics_total_gameplay_time", timePlayedInGame);
            }
        }

        /// <summary>
        /// Resets both stuck counters and the cue timer and hides the cue, so detection starts over
        /// from zero.
        /// </summary>
        void HideUserStuck()
        {
            try
            {
                userThinkingTime = 0;
                userTrytoSolveCount = 0;
                isUserStuckOn = false;
                userStuck_ShowUserStuckAnimTime = 0;
                this.AnimationController.HideUserStuck();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC101:" + ex.Message);
            }
        }

        /// <summary>
        /// Closes the large hint offer with true; the rewarded-video path below closes it with
        /// false.
        /// </summary>
        public void OnClick_ButtonCloseHintSpecialPanel()
        {
            this.SFXController.PlaySFX(SFX.ButtonSoft);
            this.AnimationController.HideHintSpecialOfferLarge(true);
        }

        /// <summary>
        /// Requests the special-hint rewarded video; the reward arrives through
        /// OnRewardedVideoFinished_SpecialHint.
        /// </summary>
        public void OnClick_ButtonShowHintSpecial()
        {
            this.SFXController.PlaySFX(SFX.ButtonSoft);
            appodealManager.ShowRewardedVideo(AppodealManager.RewardedAd_Type.SpecialHint);
        }

        /// <summary>
        /// Grants 3 hints, refreshes the counter, closes both offer panels and reports the earned
        /// hints and video use. It also clears the session flag so the large offer can appear
        /// again.
        /// </summary>
        public void OnRewardedVideoFinished_SpecialHint()
        {
            try
            {
                DataStoredOnDevice.GameData.Hints += 3;
                shopUIController.TxtHintcountUpdate();

                this.AnimationController.HideHintSpecialOfferLarge(false);
                this.AnimationController.HideHintSpecialOfferSmall();

                this.PlayStore.EarnedHintsAchiev(3);
                this.PlayStore.RewardedVideosUsed();
                isShowHintSpecialOffer_incurrentSession = false;
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC2380:" + ex.Message);
            }
        }

        /// <summary>
        /// Swaps the intro text for the in-level tutorial text and fades it in after a 1-second
        /// delay. It only acts in InGame or InTutorial, so a late callback after the level ends
        /// does not overwrite finish text.
        /// </summary>
        public void BackFromTutTextAnim()
        {
            if (state != InGameController.State.InGame && state != InGameController.State.InTutorial)
                return;
            
            try
            {
                txtTutorial.text = tut_text_currentLevel;
                StartCoroutine(this.AnimationController.StartCoroutineWithDelay(this.AnimationController.FadeInTutTextAnim(), 1));
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("GC260:" + ex.Message);
            }
        }

        /// <summary>
        /// Phases of the loop. Values start at 1; the _Preview states mirror the normal flow
        /// without progress, analytics or tutorials.
        /// </summary>
        public enum State
        {
            Idle = 1,
            NewGameStarting = 2,
            InGame = 3,
            InTutorial = 4,
            LevelFinished = 5,
            WaitForAnimationEndOnBacktoMenu = 6,
            NewGameStarting_Preview = 7,
            InGame_Preview = 8,
            LevelFinished_Preview = 9
        }
    }
}

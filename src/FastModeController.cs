/*
 * Runs the timed fast mode of a block-and-mirror puzzle. It loads puzzles from ten level banks,
 * turns taps into correct or wrong block events, scores them through scoreManager, and drives the
 * game timer, time items, level-ups, the revive offer and the end-of-round report. Update is
 * steered by two state fields: fastModeState (InMenu, Countdown, InGame) and, inside InGame,
 * fastMode_InGame_State; only the GameRunning sub-state consumes timers and reads taps. A round
 * moves through InMenu, Countdown (GoToCountDown), InGame (Event_CountDownFinished),
 * GameOverEffect, an optional Revive, and back to InMenu in GameFinished. Changes to time and
 * score are shown by small per-frame animations kept in the addTime and addScore fields, and item
 * markers, their answer blocks and their timers all share the spawned marker's name as key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Controller;
using Controller.InGame;
using DataStoredOnDevice;
using Entities;
using FastMode;
using Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour that holds the whole fast mode round; its Update is switched off in Start and only
/// runs after EnableFastController enables the component, and DisableFastController or
/// GoBackToMainGame turn it off again.
/// </summary>
public class FastModeController : MonoBehaviour
{
    /// <summary>
    /// Last fastModeState written by LogFastModeState, so that a state is logged only when it
    /// changes; GoBackToMainGame sets it back to InGame.
    /// </summary>
    private FastModeState exFastModeState = FastModeState.InGame;
    /// <summary>
    /// Read-only views of the two state fields for other scripts; every write to them happens
    /// inside this class.
    /// </summary>
    [HideInInspector]
    public FastModeState FastModeState => fastModeState;
    [HideInInspector]
    public FastMode_InGame_State FastMode_InGame_State => fastMode_InGame_State;

    #region Calibration Panel Fields
    /// <summary>
    /// Inspector switches. showCalibrationPanel routes StartPlay through GoToCalibrationsPnl, and
    /// GoToCountDown then takes tuning values from the input fields below on top of the GameData
    /// values; the two log flags turn on the state-change logs in the DEBUG region.
    /// </summary>
    public bool showCalibrationPanel;
    public bool logFastModeState;
    public bool logFastModeInGameState;
    #endregion

    #region Outside Controllers
    public MenuUIGlobalController menuUIGlobalController;
    public AppodealManager appodealManager;
    public WorldController worldController;
    public InGameController inGameController;
    public AnimationController animationController;
    public SFXController sfxController;
    public BGMusicController bgMusicController;
    public ErrorController errorController;
    public PlayStore playStore;
    public LocalizationManager localizationManager;
    #endregion
    #region OutSide Game Objects
    /// <summary>
    /// Calibration input fields; GoToCalibrationsPnl fills them from PlayerPrefs keys starting with
    /// cal_fastmode_, and GoToCountDown saves and parses them, so each field must hold a number of
    /// the type parsed there.
    /// </summary>
    public Text TextHighScore;
    public InputField inputFieldGameTimerValue;
    public InputField inputFieldRunningOutOfTimeValue;
    public InputField inputFieldEachBlockScore;
    public InputField inputFieldLevelUpExtraTime;
    public InputField inputFieldHasRevive;
    public InputField inputFieldReviveAddTimeAmount;
    public InputField inputFieldCombo1Time;
    public InputField inputFieldCombo1BlockCount;
    public InputField inputFieldCombo1Aplpha;
    public InputField inputFieldCombo1Advantega;
    public InputField inputFieldCombo2Time;
    public InputField inputFieldCombo2BlockCount;
    public InputField inputFieldCombo2Aplpha;
    public InputField inputFieldCombo2Advantega;
    public InputField inputFieldLevelUpPow;
    public InputField inputFieldLevelUpAlpha;
    public InputField inputFieldItemTypeExtraTime;
    public InputField inputFieldItemTypeProbability;
    /// <summary>
    /// Sprites, colors, prefabs and the material are handed on to Board, either when it is built in
    /// EnableFastController or on each SetNewLevel call; ItemTimePrefab and ItemTimePowerUpPrefab
    /// are the item markers, chosen by isPowerUp.
    /// </summary>
    public Sprite sprtBlock;
    public Sprite sprtMirror2;
    public Sprite sprtMirror3;
    public Sprite sprtMirror4;
    public Sprite blockShadow;
    public Sprite blockShadowTight;
    public Color voidColor;
    public GameObject mirrorPrefab;
    public GameObject ItemTimePrefab;
    public GameObject ItemTimePowerUpPrefab;
    public GameObject fastCorrectCombo1;
    public GameObject fastCorrectCombo2;
    public GameObject fastCorrectCombo3;
    public GameObject fastWrongPrefab;
    public Material blockEffectMaterial;

    /// <summary>
    /// HUD pieces: timeImage is the time bar moved by ShowTimeArt, levelProgressImage shows
    /// progress toward the next level, and crown with highscoreColor mark a new high score during a
    /// round.
    /// </summary>
    public FastMode.TimerController timerController;
    public ScoreManager scoreManager;
    public Transform timeImage;
    public Text scoreText;
    public Text levelText;
    public Image levelProgressImage;
    public GameObject crown;
    public Color highscoreColor;

    /// <summary>
    /// Daily rank label and its container, filled by SetTextDailyRanking_withDelay only when a
    /// positive rank is known.
    /// </summary>
    public Text txtDailyRank;
    public GameObject txtDailyRankText;
    public GameObject canvas_MainFastMode;
    public Transform boardParent;
    public GameObject shadowParticleEffect;
    public GameObject shadowParticleEffectWrong;
    #endregion

    
    /// <summary>
    /// Outer state and in-game sub-state; Update acts on the sub-state only while the outer state
    /// is InGame.
    /// </summary>
    private FastModeState fastModeState;
    private FastMode_InGame_State fastMode_InGame_State;

    /// <summary>
    /// Board that owns block data and block objects; built once in EnableFastController and reused,
    /// with each puzzle loaded into it by SetNewLevel.
    /// </summary>
    [HideInInspector]
    public Board board; //Board data script
    /// <summary>
    /// True while the remaining time is above the running-out mark; Event_TimeIsRunningOut clears
    /// it on the first frame the mark is reached, and AddTime sets it again when added time lifts
    /// the timer back above it.
    /// </summary>
    private bool timeIsRunningOutFlag = true;

    private float tickTockTime = 3f;          //time for tick tock count during starting game.
    private int tickTockCount = 3;            //count of tick tock count during starting game.
    private int runningOutOfTimeValue = 3;    //moment to start announcing

	/// <summary>
	/// Last sub-state written by LogFastModeInGameState, used the same way as exFastModeState.
	/// </summary>
	private FastMode_InGame_State exFastModeInGameState = FastMode_InGame_State.GameRunning;

    private Level currentPuzzle;              //puzzle level class, contains block numbers, mirrors, int coor, int order and other stuff.
    /// <summary>
    /// One cursor per level bank, indexed like levelBankList, hence ten entries;
    /// GetPuzzleFromLevelBank uses it to walk each bank in a shuffled order.
    /// </summary>
    private int[] currentIndexList_CurrentPuzzleList = new int[10];
    public Color highlightColor;              //for mirror hints, if a correct block appears with its directional mirror
    public Color blockColor;
    public Sprite blockCombo1Sprite;
    public Sprite blockCombo2Sprite;
    /// <summary>
    /// fastModeCombo must carry a FastComboParticle component; Event_NewCombo, GameFinished and
    /// DisableFastController fetch it to change or clear the combo effect.
    /// </summary>
    public GameObject fastModeCombo;
    private List<LevelBank> levelBankList;    //all lvlbanks list

    #region Revive Fields
    private bool isGameTimerRunningOut;       //warning for game timer is about to be finished
    private int gameTimerValue;               //game timer value, game ends when timer is 0
    private float levelUpExtraTime;           //value of extra time given to player after each level up
    /// <summary>
    /// Set only from the calibration field, where any nonzero number means true.
    /// </summary>
    private bool hasRevive;
    /// <summary>
    /// Seconds given back by a revive; ReviveAnimationCallback adds 2 of them at once and animates
    /// the rest.
    /// </summary>
    private float reviveAddTimeAmount;
    /// <summary>
    /// Limits the revive panel to one showing per round; cleared in GoToCountDown.
    /// </summary>
    private bool isRevivePanelShown;
    #endregion

    /// <summary>
    /// World-space point of the last tap, taken from whichever camera is showing the board.
    /// </summary>
    private Vector2 mousePositionClick;       //mouse click position on the board
    private Camera specialCam;
    /// <summary>
    /// Block under the last tap; the correct and wrong handlers read this field as well as their
    /// parameter.
    /// </summary>
    private Controller.InGame.Block clickedBlock;
    private int THIS_ROUND_ITEM_TYPE = 1;    // 0 is no type, 1 is red(popsicle), 2 is blue
    /// <summary>
    /// Item markers placed at puzzle start, plus two maps keyed by each marker's GameObject name:
    /// the answer blocks that collect that item, and the extra markers spawned when those blocks
    /// are tapped. The same name keys the item's timer in timerController.
    /// </summary>
    private List<GameObject> itemsGameObjectList;
    private Dictionary<string, List<Controller.InGame.Block>> itemsAnswerBlocksDict;
    private Dictionary<string, List<GameObject>> itemsFoundList;
    /// <summary>
    /// itemType written to answer blocks when their item expires, so they no longer match
    /// THIS_ROUND_ITEM_TYPE.
    /// </summary>
    private int EMPTY_POWERUP_TYPE = 0;
    //add time animation
    private bool addTime;
    /// <summary>
    /// Add-time animation: while addTime is on, addTimeAmount seconds are fed to the game timer
    /// over addTimeAnimMaxTime seconds, and cumulativeSteps records what has been fed so far so a
    /// new request can carry over the rest.
    /// </summary>
    private float addTimeAnimTime;
    private float addTimeAnimMaxTime = 0.8f;
    private float addTimeAmount;
    private float cumulativeSteps;

    //add score animation
    private bool addScore;
    /// <summary>
    /// Add-score animation: the score text counts from initialScore up by addScoreAmount and the
    /// level bar moves from initialBarFill by barFillAmount, both over addScoreAnimMaxTime seconds.
    /// </summary>
    private float addScoreAnimTime;
    private float addScoreAnimMaxTime = 0.15f;
    private float addScoreAmount;
    private int initialScore;
    private float initialBarFill;
    private float barFillAmount;

    //statistiscs for analytics
    private float sessionTime;
    /// <summary>
    /// Round statistics sent by GameFinished; sessionTime holds Time.time from the start of
    /// StartNewGame, and the two combo counters count correct taps made while that combo was
    /// active.
    /// </summary>
    private int dailyRank;
    private int correctBlocksCount;
    private int Combo1Count;
    private int Combo2Count;
    /// <summary>
    /// Per-round item settings from GoToCountDown: seconds added when an item is collected, and the
    /// percent chance (0 to 100) that a fixed block gets an item.
    /// </summary>
    private float itemExtraTimeValue;
    private int itemTimeProbability;

    /// <summary>
    /// Combo type seen on the previous frame; Update compares it with scoreManager every frame to
    /// notice a combo change.
    /// </summary>
    private ScoreManager.ComboType lastComboType;
    /// <summary>
    /// Set by PlayWithPowerUp and cleared by StartPlay; selects the power-up item values, analytics
    /// event and marker prefab.
    /// </summary>
    private bool isPowerUp;

    #region Start&Update
    // Use this for initialization
    void Start()
    {
        // Caches the special camera, creates the item maps and clears the stored daily rank, then
        // disables this component so Update stays off until EnableFastController.
        specialCam = animationController.cameraSpecial.GetComponent<Camera>();
        itemsGameObjectList = new List<GameObject>();
        itemsAnswerBlocksDict = new Dictionary<string, List<Controller.InGame.Block>>();
        itemsFoundList = new Dictionary<string, List<GameObject>>();
        GameData.DailyRankFastMode = 0;
        this.enabled = false;
    }

    /// <summary>
    /// Guards the revive buttons: set by Revive and cleared by Event_GameOverStarted, so ReviveYes
    /// and ReviveNo do nothing between a revive and the next game over.
    /// </summary>
    bool justRevived;
    // Update is called once per frame
    void Update()
    {
        //a tap anywhere except the buttons closes the open menu
        if (animationController.isMenuOpen 
            && menuUIGlobalController.IsAnyWhereExceptButtonsClicked())
        {
            // Closing the menu here also starts UnpauseInGame, which waits until the menu reports
            // closed before setting GameRunning.
            animationController.CloseMenu();
            UnpauseInGame();
        }

        LogFastModeState();
        LogFastModeInGameState();

        // Only InGame does work; in InMenu and Countdown a frame does no more than the menu check
        // and logging above. Inside InGame, this controller calls the timers, reads taps and steps
        // the add-time animation only in GameRunning, while the score animation further down runs
        // in every sub-state.
        switch (fastModeState)
        {
            case FastModeState.InGame:
                switch (fastMode_InGame_State)
                {
                    case FastMode_InGame_State.GameRunning:
                        // Timers are ticked and expired items removed before the game-over check,
                        // so a timer that runs out this frame ends the game this frame.
                        ConsumeTime(); //reduce time from game tm
                        ConsumeCombo();

                        //CHECK GAME OVER
                        if (CheckGameOver())
                        {
                            // The return skips tap handling and both animations for this frame;
                            // with the sub-state now GameOverEffect, the GameRunning branch stops
                            // running.
                            Event_GameOverStarted();
                            return;
                        }

                        //CHECK TIME IS RUNNING OUT
                        if (CheckTimeIsRunningOut())
                        {
                            // Called on every frame that CheckTimeIsRunningOut is true; the flag
                            // inside Event_TimeIsRunningOut makes only the first of them count.
                            Event_TimeIsRunningOut();
                        }

                        if (Input.GetMouseButtonDown(0))
                        {
                            //from specialcam
                            if (animationController.specialCamActive)
                            {
                                // The screen point is converted with the camera currently showing
                                // the board, specialCam or the main camera.
                                mousePositionClick = specialCam.ScreenToWorldPoint(Input.mousePosition);
                            }
                            //from maincam
                            else
                            {
                                mousePositionClick = Utility.Get_CameraMain().ScreenToWorldPoint(Input.mousePosition);
                            }

                            //there is a block on this place
                            if (board.HasBoardClicked(mousePositionClick))
                            {
                                if (animationController.canvasMessageBox.activeSelf ||
                                     animationController.CanvasShop.activeSelf)
                                {
                                    // Returning ends the whole frame, so the add-time step and the
                                    // combo check below also wait while a message box or the shop
                                    // is open.
                                    return;
                                }

                                clickedBlock = board.GetClickedBlock(mousePositionClick);
                                // Fixed blocks, blocks already handled (UserActionState) and
                                // animating blocks ignore taps; a correct block keeps
                                // UserActionState, while a wrong one is released after 0.5 s by
                                // FadeWrongBlocks_Croutine.
                                if (!clickedBlock.IsFixedBlock && !clickedBlock.UserActionState && !clickedBlock.isAnimating)
                                {
                                    if (clickedBlock.IsCorrectBlock)
                                    {
                                        Event_ClickOnCorrectBlock(clickedBlock);
                                    }
                                    else
                                    {
                                        Event_ClickOnWrongBlock();
                                    }
                                }
                            }
                        }

                        if (addTime)
                        {
                            // Example: addTimeAmount 3 and a 0.1 s frame give a step of 3 * 0.1 /
                            // 0.8 = 0.375 s; eight such frames feed exactly 3 s.
                            addTimeAnimTime += Time.deltaTime;
                            float deltaTime = Time.deltaTime;
                            if (addTimeAnimTime >= addTimeAnimMaxTime)
                            {
                                addTime = false;
                                cumulativeSteps = 0;
                                // On the last frame the overshoot past addTimeAnimMaxTime is cut
                                // from this frame's delta so the steps add up to addTimeAmount: a
                                // jump from 0.75 to 0.85 s leaves a delta of 0.05 and a final step
                                // of 0.1875 for 3 s.
                                deltaTime -= (addTimeAnimTime - addTimeAnimMaxTime);
                            }
                            float step = addTimeAmount * deltaTime / addTimeAnimMaxTime;
                            cumulativeSteps += step;
                            AddTime(step);
                            ShowTimeArt();
                        }

                        // Catches a combo change whatever caused it and plays the combo sound,
                        // because onStartPuzzle is false here.
                        if (scoreManager.GetComboType() != lastComboType)
                        {
                            lastComboType = scoreManager.GetComboType();
                            Event_NewCombo(lastComboType, false);
                        }
                        break;
                    case FastMode_InGame_State.WaitForAnimationEndOnBacktoMenu:
                        // wait for the block animations to end, then go back home
                        if (!board.BlockList.Any(b => b.isAnimating))
                        {
                            // Switching the outer state to InMenu stops the InGame branch before
                            // BackToHome starts the transition, so this runs once.
                            fastModeState = FastModeState.InMenu;
                            BackToHome(false);
                        }
                        break;
                    case FastMode_InGame_State.LevelUp: //cannot do anything in life up
                        break;
                    case FastMode_InGame_State.LoadPuzzle:  //cannot do anything while puzzle is loading
                        break;
                }
                if (addScore)
                {
                    addScoreAnimTime += Time.deltaTime;
                    if (addScoreAnimTime >= addScoreAnimMaxTime)
                    {
                        addScore = false;
                        // Clamping the time to the maximum makes the last frame show exactly
                        // initialScore + addScoreAmount. Example: 100 plus 20 shows 110 halfway,
                        // at 0.075 s.
                        addScoreAnimTime = addScoreAnimMaxTime;
                    }
                    float newScore = initialScore + (addScoreAmount * addScoreAnimTime / addScoreAnimMaxTime);
                    ShowScore((int)newScore);
                    float newBarfill = initialBarFill + (barFillAmount * addScoreAnimTime / addScoreAnimMaxTime);
                    // The bar wraps once past full: starting at 0.9 and adding 0.2 ends at 0.1.
                    if (newBarfill >= 1)
                    {
                        newBarfill--;
                    }
                    levelProgressImage.fillAmount = newBarfill;
                }
                break;
        }
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Releases a wrongly tapped block after 0.5 s so it can be tapped again.
    /// </summary>
    private IEnumerator FadeWrongBlocks_Croutine(Controller.InGame.Block block)
    {
        yield return new WaitForSeconds(0.5f);
        block.UserActionState = false;
    }

    /// <summary>
    /// Short pause between a solved puzzle and the next; the sub-state stays LoadPuzzle meanwhile,
    /// so taps and timers wait.
    /// </summary>
    private IEnumerator LoadNewPuzzle_Croutine()
    {
        yield return new WaitForSeconds(0.15f);
        LoadNewPuzzle();
    }

    private IEnumerator WaitForMenuCloseToUnPause()
    {
        // Sets GameRunning once the menu reports closed, whatever sub-state was in force before.
        yield return new WaitUntil(() => !(animationController.isMenuOpen));
        fastMode_InGame_State = FastMode_InGame_State.GameRunning;
    }

    private IEnumerator SetTextDailyRanking_withDelay(float delay)
    {
        // Reads GameData.DailyRankFastMode after the wait; a rank of 0 or less shows nothing, and
        // the label is rewritten only when it is empty or holds a different number.
        yield return new WaitForSeconds(delay);
        dailyRank = GameData.DailyRankFastMode;
        if (dailyRank > 0)
        {
            if (!txtDailyRankText.activeSelf)
                txtDailyRankText.SetActive(true);
            if (string.IsNullOrEmpty(txtDailyRank.text))
                txtDailyRank.text = dailyRank.ToString();
            else if (dailyRank != System.Convert.ToInt32(txtDailyRank.text))
                txtDailyRank.text = dailyRank.ToString();
        }
    }
    #endregion

    #region Events

    public void Event_TimeIsRunningOut()
    {
        // Clears the flag once per drop to the mark; AddTime re-arms it, and nothing else happens
        // here.
        if (timeIsRunningOutFlag)
        {
            timeIsRunningOutFlag = false;
        }
    }

    public void Event_PuzzleStart()
    {
    }

    public void Event_PuzzleEnd()
    {
        // LoadPuzzle stops taps at once, and the next puzzle is loaded 0.15 s later.
        fastMode_InGame_State = FastMode_InGame_State.LoadPuzzle;
        StartCoroutine(LoadNewPuzzle_Croutine());
    }

    public void Event_CountDownFinished()
    {
        // Ends the countdown: the board enters and the outer state becomes InGame, which is when
        // Update starts ticking the timer StartNewGame has already set.
        animationController.FastBoardEnterAnimation(board.Transform);
        fastModeState = FastModeState.InGame;
    }

    public void Event_CountDownTick(int tickCount)
    {
        // Plays on every tick; the tick numbered 3 also switches the music from the fast menu
        // track to the game track.
        sfxController.PlaySFX(Controller.SFX.Countdown, 1);
        if (tickCount == 3)
            bgMusicController.Transition_FastMenuToFastGame();
    }

    void Event_GameOverStarted()
    {
        // GameOverEffect has no case in Update, so only the score animation runs until
        // Event_GameOverFinished. The high score is saved here, before any revive.
        fastMode_InGame_State = FastMode_InGame_State.GameOverEffect;
        scoreManager.SaveHighScore();
        bgMusicController.Transition_FastGameToRevive();
        Utility.Get_CameraMain().gameObject.GetComponent<CameraEffects>().GameOverAnimation();
        animationController.cameraSpecial.gameObject.GetComponent<CameraEffects>().GameOverAnimation();
        // Lets the revive buttons act again for this game over.
        justRevived = false;
    }

    public void Event_GameOverFinished()
    {
        //No animations for game over
        boardParent.gameObject.SetActive(false);
        animationController.CanvasFastModeInGame.gameObject.SetActive(false);


        //If we havnt shown the panel and the Ad is loaded then show the revive
        if (!isRevivePanelShown && appodealManager.IsRewardedAdLoaded())
        {
            // isRevivePanelShown is cleared only in GoToCountDown, so a second game over in the
            // same round goes straight to GameFinished.
            isRevivePanelShown = true;
            fastMode_InGame_State = FastMode_InGame_State.Revive;
            animationController.ShowRevivePnl();
        }
        else
        {
            //Otherwise if the panel is already revived or the ad isnt loaded then dont revive and leave the game
            GameFinished();
        }
    }

    /// <summary>
    /// Ends a round and returns to the fast mode menu: closes an open menu, reports the score,
    /// shows an interstitial, clears combo effects and bubbles, shows the menu panel and sends
    /// round statistics. An exception is reported through errorController and the steps after it
    /// are skipped.
    /// </summary>
    public void GameFinished()
    {
        try
        {
            if (animationController.isMenuOpen)
            {
                boardParent.localScale = new Vector3(1f, 1f);
                animationController.CloseMenu();
            }

            scoreManager.ReportScoreToLeaderboard();
            appodealManager.ShowInterstitialVideo_FastMode();
            var fastModeComboParticle = fastModeCombo.GetComponent<FastComboParticle>();
            fastModeComboParticle.ChangeCombo(ScoreManager.ComboType.NoCombo);
            fastModeComboParticle.Clear();
            bgMusicController.PlayComboSound(ScoreManager.ComboType.NoCombo);

            for (int i = 0; i < board.fastModeBubbles.Count; i++)
            {
                if (board.fastModeBubbles[i] != null)
                {
					Destroy(board.fastModeBubbles[i]);
                }
            }
            board.fastModeBubbles.Clear();

            // Coming from the revive panel, the menu panel is shown with its delay option on.
            if (animationController.CanvasRevive.gameObject.activeSelf)
            {
                ShowFastModePnl(true, true, true);
            }
            else
            {
                ShowFastModePnl(true, true);
            }
            animationController.HideRevivePnl();
            int fastModeScore = scoreManager.GetScore();
            int newHighScore = scoreManager.CalculateLevelHighScore(fastModeScore);
            // Session length in seconds since StartNewGame, rounded to two decimals.
            double sessionTime = Time.time - this.sessionTime;
            sessionTime = System.Math.Round(sessionTime, 2);
            // Division by correctBlocksCount, at least 1, so a round with no correct tap sends no
            // Infinity or NaN.
            float averageTime = (float)(System.Math.Round(Time.time - this.sessionTime, 2) / System.Math.Max(correctBlocksCount, 1));
            // Percent of correct taps made under each combo: 10 Combo1 taps out of 40 correct ones
            // give 25.0.
            var combo1Avg = (double)((float)Combo1Count / System.Math.Max(correctBlocksCount, 1) * 100.0f);
            var combo2Avg = (double)((float)Combo2Count / System.Math.Max(correctBlocksCount, 1) * 100.0f);
            combo1Avg = System.Math.Round(combo1Avg, 2);
            combo2Avg = System.Math.Round(combo2Avg, 2);
            FirebaseAnalyticsController.SendEvent_FM_Round_Results(fastModeScore, newHighScore, sessionTime, System.Math.Round(averageTime, 2), combo1Avg, combo2Avg);

            // Counts finished rounds on the device; a missing key counts from 0.
            PlayerPrefs.SetInt("FastModePlayCounter", PlayerPrefs.GetInt("FastModePlayCounter", 0) + 1);
            appodealManager.PlayTimeUserPropertySetter(false);

        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC489:" + ex.Message, false);
        }
    }

    private void Event_CountDownStart()
    {
        try
        {
            // Countdown keeps Update from running the game even though LoadNewPuzzle inside
            // StartNewGame leaves the sub-state at GameRunning; play starts with
            // Event_CountDownFinished.
            fastModeState = FastModeState.Countdown;
            StartNewGame();
            // Score and combo are reset after the puzzle is loaded; onStartPuzzle true shows the
            // NoCombo effect without its sound.
            scoreManager.ResetCombo();
            scoreManager.ResetScore();
            lastComboType = ScoreManager.ComboType.NoCombo;
            Event_NewCombo(lastComboType, true);
            correctBlocksCount = 0;
            Combo1Count = 0;
            Combo2Count = 0;
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC546:" + ex.Message, false);
        }
    }

    private void Event_ClickOnCorrectBlock(Controller.InGame.Block userBlock)
    {
        // The block's combo level comes from the combo in force before this tap is scored, and the
        // per-combo counters feed the percentages in GameFinished.
        correctBlocksCount++;
        switch (scoreManager.GetComboType())
        {
            case ScoreManager.ComboType.NoCombo:
                clickedBlock.fastComboLevel = 1;
                break;
            case ScoreManager.ComboType.Combo1:
                clickedBlock.fastComboLevel = 2;
                Combo1Count++;
                break;
            case ScoreManager.ComboType.Combo2:
                clickedBlock.fastComboLevel = 3;
                Combo2Count++;
                break;
            default:
                clickedBlock.fastComboLevel = 1;
                break;
        }

        //set the block as clicked animation is active, no other actions are possible
        sfxController.PlaySFX(Controller.SFX.FastModeCorrectBlock, 1);
        // UserActionState stays set for a correct block, so it cannot be scored twice.
        clickedBlock.UserActionState = true;


        // An item is collected when the tapped block matches one of the item's answer blocks
        // tagged with this round's item type. The blocks SolveThisBlock returns for the tap join
        // that item's answer list with the same type, a marker is placed on the tapped cell and
        // itemExtraTimeValue seconds are animated in.
        try
        {
            //finding the item
            foreach (var item in itemsAnswerBlocksDict)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (userBlock.X == item.Value[i].X && userBlock.Y == item.Value[i].Y && item.Value[i].itemType == THIS_ROUND_ITEM_TYPE)
                    {
                        var solvedBlockList = board.SolveThisBlock(userBlock);
                        for (int k = 0; k < solvedBlockList.Count; k++)
                        {
                            item.Value.Add(solvedBlockList[k]);
                            item.Value.Last().itemType = THIS_ROUND_ITEM_TYPE;
                        }
                        if (isPowerUp)
                        {
                            // Marker position is the cell's grid coordinates scaled by
                            // board.interval from (xLow, yLow): with xLow -3, interval 1 and X 2
                            // the marker sits at x -1. Markers are parented to the first block's
                            // layer1 object.
                            var itemSpawned = ObjectPool.Spawn(ItemTimePowerUpPrefab, new Vector3(board.xLow + item.Value[i].X * board.interval, board.yLow + item.Value[i].Y * board.interval));
                            itemSpawned.transform.parent = board.BlockList[0].layer1GameObject.transform;

                            // Markers are grouped under the item's name so ConsumeTime can despawn
                            // them when that item expires.
                            if (itemsFoundList.ContainsKey(item.Key))
                            {
                                itemsFoundList[item.Key].Add(itemSpawned);
                            }
                            else
                            {
                                var newList = new List<GameObject>();
                                newList.Add(itemSpawned);
                                itemsFoundList.Add(item.Key, newList);
                            }
                        }
                        else
                        {
                            var itemSpawned = ObjectPool.Spawn(ItemTimePrefab, new Vector3(board.xLow + item.Value[i].X * board.interval, board.yLow + item.Value[i].Y * board.interval));
                            itemSpawned.transform.parent = board.BlockList[0].layer1GameObject.transform;
                            if (itemsFoundList.ContainsKey(item.Key))
                            {
                                itemsFoundList[item.Key].Add(itemSpawned);
                            }
                            else
                            {
                                var newList = new List<GameObject>();
                                newList.Add(itemSpawned);
                                itemsFoundList.Add(item.Key, newList);
                            }
                        }
                        AddTimeWithAnimation(itemExtraTimeValue);
                        // break leaves only the inner loop; the foreach goes on with the other
                        // items, so a tap matching several items collects each of them.
                        break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC601:" + ex.Message, false);
        }
        try
        {
            timerController.AddBlockTimer();
            // Score and bar fill are read before CalculateScore so the animation can run from the
            // old values to the new ones.
            int score = scoreManager.GetScore();
            float barFill = levelProgressImage.fillAmount;
            scoreManager.CalculateScore();
            Debug.Log(scoreManager.currentLevelNumber + " Curr level!!!!!!!!!!!!");
            int newScore = scoreManager.GetScore();
            // Bar fill is the score's place between the level-up score of the previous level and
            // GetLevelUpScore(); its difference from the old fill is what the animation adds.
            float newBarFill = (scoreManager.GetScore() - scoreManager.GetLevelUpScore(scoreManager.currentLevelNumber - 1)) / (scoreManager.GetLevelUpScore() - scoreManager.GetLevelUpScore(scoreManager.currentLevelNumber - 1));
            AddScoreWithAnimation(score, newScore, barFill, newBarFill - barFill);
            if (scoreManager.CheckHighScore())
            {
                Event_NewHighScore();
            }
            // A level-up is handled first; Event_LevelUpStarted ends in Event_LevelUpFinished,
            // which also loads a new puzzle when the board is already won, so a won board reaches
            // Event_PuzzleEnd on both paths.
            if (scoreManager.CheckLevelUp())
            {
                fastMode_InGame_State = FastMode_InGame_State.GameRunning;
                Event_LevelUpStarted();
            }
            else
            {
                if (board.IsWin())
                {
                    fastMode_InGame_State = FastMode_InGame_State.LoadPuzzle;
                    Debug.Log("PUZZLE IS FINISHED!!!!");
                    Event_PuzzleEnd();
                }
                else
                {
                    // Puzzle not finished yet, so nothing more happens for this tap.
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC658:" + ex.Message, false);
        }
    }

    private void Event_ClickOnWrongBlock()
    {
        sfxController.PlaySFX(Controller.SFX.FastModeWrongBlock, 1);

        // Wrong tap: the block is held for 0.5 s and the combo is reset, with no score or time
        // change here.
        clickedBlock.UserActionState = true;
        scoreManager.ResetCombo();
        StartCoroutine(FadeWrongBlocks_Croutine(clickedBlock));
    }

    private void Event_LevelUpStarted()
    {
        try
        {
            // LevelUp lasts only for this call, since Event_LevelUpFinished sets the next
            // sub-state at once. The bar is zeroed and levelUpExtraTime seconds are animated in.
            fastMode_InGame_State = FastMode_InGame_State.LevelUp;
            levelText.text = localizationManager.GetLocalizedValue(LocalizationManager.KEY_FAST_LEVEL) + scoreManager.currentLevelNumber;
            levelProgressImage.fillAmount = 0f;
            animationController.FastLevelUp();
            AddTimeWithAnimation(levelUpExtraTime);
            Event_LevelUpFinished();
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC713:" + ex.Message, false);
        }
    }

    private void Event_LevelUpFinished()
    {
        try
        {
            // After a level-up, either the next puzzle is loaded if the board is already solved,
            // or play goes on.
            if (board.IsWin())
            {
                fastMode_InGame_State = FastMode_InGame_State.LoadPuzzle;
                Event_PuzzleEnd();
            }
            else
            {
                fastMode_InGame_State = FastMode_InGame_State.GameRunning;
            }
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC743:" + ex.Message, false);
        }
    }

    private void Event_ReviveStarted()
    {

    }

    private void Event_ReviveFinished()
    {

    }

    private void Event_NewHighScore()
    {
        // Crown and highlighted score stay until StartNewGame, OnRefreshClicked or
        // DisableFastController resets them.
        crown.SetActive(true);
        scoreText.color = highscoreColor;
    }

    private void Event_NewCombo(ScoreManager.ComboType comboType, bool onStartPuzzle)
    {
        // The combo sound is skipped when this is called for a new round.
        fastModeCombo.GetComponent<FastComboParticle>().ChangeCombo(comboType);
        //if a new puzzle is being loaded we do not play tht combo sound
        if (!onStartPuzzle)
        {
            bgMusicController.PlayComboSound(comboType);
        }
    }
    #endregion

    #region Getter Setters

    /// <summary>
    /// When the app goes to the background during GameRunning with the menu closed, the in-game
    /// menu is opened through the same handler its button uses.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        //minimizing the app can cause fastMode hiding issues sometimes
        if (pauseStatus && !animationController.isMenuOpen)
        {
            if (FastModeState == FastModeState.InGame)
            {
                if (fastMode_InGame_State == FastMode_InGame_State.GameRunning)
                {
                    //call GameMenu for stopping the timers of fastmode
                    menuUIGlobalController.OnToggleMenuClicked();
                }
            }
        }
    }

    public void ReviveYes()
    {
        // justRevived blocks repeated taps after a revive. Under GameData.IsNBO the revive happens
        // at once; otherwise a rewarded video is requested.
        if (!justRevived)
        {
            sfxController.PlaySFX(Controller.SFX.ButtonSoft, 1);
            animationController.DisableReviveAnimations();
            if (GameData.IsNBO)
                Revive();
            else
                appodealManager.ShowRewardedVideo(AppodealManager.RewardedAd_Type.FastMode_Revive);
        }
    }

    public void Revive()
    {
        // Marks the revive, switches the music back to the game track and starts the revive camera
        // effect on both cameras.
        justRevived = true;
        bgMusicController.Transition_ReviveToFastGame();
        Utility.Get_CameraMain().gameObject.GetComponent<CameraEffects>().ReviveAnimation();
        animationController.cameraSpecial.gameObject.GetComponent<CameraEffects>().ReviveAnimation();
    }

    /// <summary>
    /// Declines the revive and finishes the round; withTimerEnd only silences the button sound.
    /// </summary>
    public void ReviveNo(bool withTimerEnd = false)
    {
        if (!justRevived)
        {
            if (!withTimerEnd)
                sfxController.PlaySFX(Controller.SFX.ButtonSoft, 1);
            animationController.DisableReviveAnimations();
            GameFinished();
        }
    }

    public void ReviveAnimationCallback()
    {
        try
        {
            boardParent.gameObject.SetActive(true);
            animationController.CanvasFastModeInGame.gameObject.SetActive(true);
            animationController.HideRevivePnl();

            // 2 s are added at once, before the sub-state returns to GameRunning, where
            // CheckGameOver runs every frame; the rest comes through the add-time animation. With
            // reviveAddTimeAmount 10 that is 2 s now and 8 s over 0.8 s.
            AddTime(2);
            AddTimeWithAnimation(reviveAddTimeAmount - 2);

            fastMode_InGame_State = FastMode_InGame_State.GameRunning;
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC838:" + ex.Message, false);
        }
    }

    public void GoBackToMainGame()
    {
        try
        {
            // Leaving fast mode: the board is hidden, this controller, the timer and the score
            // manager are disabled, and the world controller with its buttons takes over.
            if (board != null && board.gameObject != null)
            {
                board.gameObject.SetActive(false);
            }
            // Resets the last logged outer state used by LogFastModeState.
            exFastModeState = FastModeState.InGame;
            this.enabled = false;
            timerController.enabled = false;
            scoreManager.enabled = false;
            animationController.HideFastModePnl();
            animationController.ShowFloatingBtns();
            worldController.enabled = true;
            worldController.canvas_ZenButtons.SetActive(true);
            animationController.worldChangeAnimation();
            animationController.LoadZenArt();
        }
        catch (Exception e)
        {
            errorController.SubmitError("FC90:" + e.Message, false);
        }
    }

    public void GoToCountDown()
    {
        try
        {
            // Tuning values come from the GameData RM_fm fields first and must be in place before
            // Event_CountDownStart, because StartNewGame starts the timer with gameTimerValue and
            // LoadNewPuzzle places items with itemTimeProbability.
            gameTimerValue = GameData.RM_fm_GameTimerValue;
            scoreManager.BLOCK_SCORE_EACH = GameData.RM_fm_EachBlockScore;
            levelUpExtraTime = GameData.RM_fm_LevelUpExtraTime;
            scoreManager.COMBO_1_TIME = GameData.RM_fm_Combo1Time;
            scoreManager.COMBO_1_ALPHA = GameData.RM_fm_Combo1Alpha;
            scoreManager.COMBO_1_LAST_BLOCKS_COUNT = GameData.RM_fm_Combo1BlockCount;
            scoreManager.COMBO_1_ADVANTEGA = GameData.RM_fm_Combo1Advantega;
            scoreManager.COMBO_2_TIME = GameData.RM_fm_Combo2Time;
            scoreManager.COMBO_2_ALPHA = GameData.RM_fm_Combo2Alpha;
            scoreManager.COMBO_2_LAST_BLOCKS_COUNT = GameData.RM_fm_Combo2BlockCount;
            scoreManager.COMBO_2_ADVANTEGA = GameData.RM_fm_Combo2Advantega;
            scoreManager.LEVELUP_ALPHA = GameData.RM_fm_LevelUpAlpha;
            scoreManager.LEVELUP_POW = GameData.RM_fm_LevelUpPow;
            reviveAddTimeAmount = GameData.RM_fm_ReviveTime;
            // isPowerUp picks the item time and probability pair and sends the matching analytics
            // event.
            if (isPowerUp)
            {
                itemExtraTimeValue = GameData.RM_fm_PowerUpItemExtraTimeValue;
                itemTimeProbability = GameData.RM_fm_PowerUpItemTimeProbability;
                FirebaseAnalyticsController.SendEvent_Custom("FM_PlayWithPowerUp");
            }
                
            else
            {
                itemExtraTimeValue = GameData.RM_fm_NoPowerUpItemExtraTimeValue;
                itemTimeProbability = GameData.RM_fm_NoPowerUpItemTimeProbability;
                FirebaseAnalyticsController.SendEvent_Custom("FM_PlayWithNoPowerUp");
            }

            if (showCalibrationPanel)
            {
                // Calibration texts are saved before parsing, so text that fails to parse is still
                // kept for the next GoToCalibrationsPnl. A FormatException from any Parse lands in
                // the catch below, and the countdown is not started.
                PlayerPrefs.SetString("cal_fastmode_GameTimerValue", inputFieldGameTimerValue.text);
                PlayerPrefs.SetString("cal_fastmode_RunningOutOfTimeValue", inputFieldRunningOutOfTimeValue.text);
                PlayerPrefs.SetString("cal_fastmode_EachBlockScore", inputFieldEachBlockScore.text);
                PlayerPrefs.SetString("cal_fastmode_LevelUpExtraTime", inputFieldLevelUpExtraTime.text);
                PlayerPrefs.SetString("cal_fastmode_Combo1Time", inputFieldCombo1Time.text);
                PlayerPrefs.SetString("cal_fastmode_Combo1Alpha", inputFieldCombo1Aplpha.text);
                PlayerPrefs.SetString("cal_fastmode_Combo1BlockCount", inputFieldCombo1BlockCount.text);
                PlayerPrefs.SetString("cal_fastmode_Combo1Advantega", inputFieldCombo1Advantega.text);
                PlayerPrefs.SetString("cal_fastmode_Combo2Time", inputFieldCombo2Time.text);
                PlayerPrefs.SetString("cal_fastmode_Combo2Alpha", inputFieldCombo2Aplpha.text);
                PlayerPrefs.SetString("cal_fastmode_Combo2BlockCount", inputFieldCombo2BlockCount.text);
                PlayerPrefs.SetString("cal_fastmode_Combo2Advantega", inputFieldCombo2Advantega.text);
                PlayerPrefs.SetString("cal_fastmode_HasRevive", inputFieldHasRevive.text);
                PlayerPrefs.SetString("cal_fastmode_ReviveAddTimeAmount", inputFieldReviveAddTimeAmount.text);
                PlayerPrefs.SetString("cal_fastmode_LevelUpAlpha", inputFieldLevelUpAlpha.text);
                PlayerPrefs.SetString("cal_fastmode_LevelUpPow", inputFieldLevelUpPow.text);
                PlayerPrefs.SetString("cal_fastmode_ITEM_EXTRA_TIME_VALUE", inputFieldItemTypeExtraTime.text);
                PlayerPrefs.SetString("cal_fastmode_ITEM_TIME_PROBABILITY", inputFieldItemTypeProbability.text);

                // runningOutOfTimeValue and hasRevive are set only here; without calibration they
                // keep their earlier values.
                gameTimerValue = int.Parse(inputFieldGameTimerValue.text);
                runningOutOfTimeValue = int.Parse(inputFieldRunningOutOfTimeValue.text);
                scoreManager.BLOCK_SCORE_EACH = int.Parse(inputFieldEachBlockScore.text);
                levelUpExtraTime = int.Parse(inputFieldLevelUpExtraTime.text);
                hasRevive = int.Parse(inputFieldHasRevive.text) != 0 ? true : false;
                reviveAddTimeAmount = float.Parse(inputFieldReviveAddTimeAmount.text);

                scoreManager.COMBO_1_ALPHA = float.Parse(inputFieldCombo1Aplpha.text);
                scoreManager.COMBO_1_LAST_BLOCKS_COUNT = int.Parse(inputFieldCombo1BlockCount.text);
                scoreManager.COMBO_1_TIME = float.Parse(inputFieldCombo1Time.text);
                scoreManager.COMBO_1_ADVANTEGA = int.Parse(inputFieldCombo1Advantega.text);

                scoreManager.COMBO_2_ALPHA = float.Parse(inputFieldCombo2Aplpha.text);
                scoreManager.COMBO_2_LAST_BLOCKS_COUNT = int.Parse(inputFieldCombo2BlockCount.text);
                scoreManager.COMBO_2_ADVANTEGA = int.Parse(inputFieldCombo2Advantega.text);
                scoreManager.COMBO_2_TIME = float.Parse(inputFieldCombo2Time.text);

                scoreManager.LEVELUP_ALPHA = float.Parse(inputFieldLevelUpAlpha.text);
                scoreManager.LEVELUP_POW = float.Parse(inputFieldLevelUpPow.text);
                itemExtraTimeValue = float.Parse(inputFieldItemTypeExtraTime.text);
                itemTimeProbability = int.Parse(inputFieldItemTypeProbability.text);
            }

            // Game state is set up before the countdown animation, and isRevivePanelShown is
            // cleared so the new round may offer one revive.
            Event_CountDownStart();

            //We havent generated revive yet
            isRevivePanelShown = false;
            scoreText.gameObject.SetActive(false);
            // The score text that StartNewGame made visible is hidden again, then the countdown
            // animation starts with tickTockCount ticks over tickTockTime.
            animationController.StartCountDown(tickTockCount, tickTockTime);
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC879:" + ex.Message, false);
        }
    }

    public void GoToCalibrationsPnl()
    {
        // Each field shows its saved calibration text, or the current value when nothing is saved;
        // HasRevive falls back to 0.
        inputFieldGameTimerValue.text = PlayerPrefs.GetString("cal_fastmode_GameTimerValue", gameTimerValue.ToString());
        inputFieldRunningOutOfTimeValue.text = PlayerPrefs.GetString("cal_fastmode_RunningOutOfTimeValue", runningOutOfTimeValue.ToString());
        inputFieldEachBlockScore.text = PlayerPrefs.GetString("cal_fastmode_EachBlockScore", scoreManager.BLOCK_SCORE_EACH.ToString());
        inputFieldLevelUpExtraTime.text = PlayerPrefs.GetString("cal_fastmode_LevelUpExtraTime", levelUpExtraTime.ToString());
        inputFieldHasRevive.text = PlayerPrefs.GetString("cal_fastmode_HasRevive", "0");
        inputFieldReviveAddTimeAmount.text = PlayerPrefs.GetString("cal_fastmode_ReviveAddTimeAmount", reviveAddTimeAmount.ToString());
        inputFieldCombo1Aplpha.text = PlayerPrefs.GetString("cal_fastmode_Combo1Alpha", scoreManager.COMBO_1_ALPHA.ToString());
        inputFieldCombo1BlockCount.text = PlayerPrefs.GetString("cal_fastmode_Combo1BlockCount", scoreManager.COMBO_1_LAST_BLOCKS_COUNT.ToString());
        inputFieldCombo1Time.text = PlayerPrefs.GetString("cal_fastmode_Combo1Time", scoreManager.COMBO_1_TIME.ToString());
        inputFieldCombo1Advantega.text = PlayerPrefs.GetString("cal_fastmode_Combo1Advantega", scoreManager.COMBO_1_ADVANTEGA.ToString());
        inputFieldCombo2Aplpha.text = PlayerPrefs.GetString("cal_fastmode_Combo2Alpha", scoreManager.COMBO_2_ALPHA.ToString());
        inputFieldCombo2BlockCount.text = PlayerPrefs.GetString("cal_fastmode_Combo2BlockCount", scoreManager.COMBO_2_LAST_BLOCKS_COUNT.ToString());
        inputFieldCombo2Time.text = PlayerPrefs.GetString("cal_fastmode_Combo2Time", scoreManager.COMBO_2_TIME.ToString());
        inputFieldCombo2Advantega.text = PlayerPrefs.GetString("cal_fastmode_Combo2Advantega", scoreManager.COMBO_2_ADVANTEGA.ToString());
        inputFieldLevelUpAlpha.text = PlayerPrefs.GetString("cal_fastmode_LevelUpAlpha", scoreManager.LEVELUP_ALPHA.ToString());
        inputFieldLevelUpPow.text = PlayerPrefs.GetString("cal_fastmode_LevelUpPow", scoreManager.LEVELUP_POW.ToString());
        inputFieldItemTypeExtraTime.text = PlayerPrefs.GetString("cal_fastmode_ITEM_EXTRA_TIME_VALUE", itemExtraTimeValue.ToString());
        inputFieldItemTypeProbability.text = PlayerPrefs.GetString("cal_fastmode_ITEM_TIME_PROBABILITY", itemTimeProbability.ToString());
        animationController.ShowCalibrationsPnl();
    }

    public void PlayWithPowerUp()
    {
        animationController.HidePowerUpSpecialOffer();
        // isPowerUp must be set before GoToCountDown, which reads it to pick the item values.
        isPowerUp = true;
        SetBoardActive();
        GoToCountDown();
    }
    #endregion
    #region Functions
    public void AddTime(float timeAmount)
    {
        // Re-arms the running-out flag only when the added time lifts the timer above the mark.
        timerController.AddTimeToGameTimer(timeAmount);
        if (!CheckTimeIsRunningOut())
        {
            timeIsRunningOutFlag = true;
        }
    }

    //Called by Menu UI element
    public void PauseInGame()
    {
        bgMusicController.Transition_FastGameToPause();
        // Pause has no case in Update, so timers, taps and the add-time animation stop until
        // UnpauseInGame.
        fastMode_InGame_State = FastMode_InGame_State.Pause;
    }

    //Called by Menu UI element
    public void UnpauseInGame()
    {
        // Resumes through a coroutine that waits for the menu to finish closing.
        StartCoroutine(WaitForMenuCloseToUnPause());
    }

    public void On_BtnLeaderboardShow_Clicked()
    {
    }

    public void OnclickBackToHome_FromGame()
    {
        try
        {
            // Only sets the waiting state; Update leaves for the menu once no block is animating.
            fastMode_InGame_State =FastMode_InGame_State.WaitForAnimationEndOnBacktoMenu;
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC690:" + ex.Message, true);
        }
    }
    #endregion

    #region CLICKS
    public void OnRefreshClicked()
    {
        // Resets the HUD to its starting look, hides the board and finishes the round at once.
        timeImage.localPosition = new Vector3(0, -188, 0);
        boardParent.gameObject.SetActive(false);
        scoreText.text = "";
        scoreText.color = Color.white;
        crown.SetActive(false);
        GameFinished();
    }

    public void OnBtnStartPlay_Clicked()
    {
        // The offer can come only after the first play, when the key has been set, with a 1 in 3
        // roll from Random.Range(0, 3), a loaded rewarded ad and GameData.IsNBO false.
        if (PlayerPrefs.HasKey("is_the_first_time_playing_fastmode") && UnityEngine.Random.Range(0, 3) == 0 && appodealManager.IsRewardedAdLoaded() && !GameData.IsNBO)
        {
            animationController.ShowPowerUpSpecialOffer();
        }
        else
        {
            if (!PlayerPrefs.HasKey("is_the_first_time_playing_fastmode"))
                PlayerPrefs.SetInt("is_the_first_time_playing_fastmode", 1);
            StartPlay(false);
        }
    }

    public void OnBtnClosePowerupSpecialOffer()
    {
        animationController.HidePowerUpSpecialOffer();
        StartPlay(false);
    }
    
    public void OnBtnWatchAdPowerupSpecialOffer()
    {
        StartPlay(true);
    }

    void StartPlay(bool hasPowerup)
    {
        try
        {
            // With the menu open, the tap only closes it and nothing starts.
            if (animationController.isMenuOpen)
            {

                animationController.CloseMenu();
            }
            else
            {
                sfxController.PlaySFX(Controller.SFX.FastModeCorrectBlock, 1);
                // A power-up start under GameData.IsNBO skips the video; otherwise the rewarded
                // video is requested.
                if (GameData.IsNBO && hasPowerup)
                {
                    PlayWithPowerUp();
                }
                else if (hasPowerup)
                {
                    appodealManager.ShowRewardedVideo(AppodealManager.RewardedAd_Type.FastMode_Powerup);
                }
                else
                {
                    isPowerUp = false;
                    SetBoardActive();
                    if (showCalibrationPanel)
                        GoToCalibrationsPnl();
                    else
                        GoToCountDown();
                }
            }
        }
        catch
        {
            throw;
        }
    }

    public void OnBtnShowLeaderboard()
    {
        // As in StartPlay, a tap with the menu open only closes it. The rank is refreshed with no
        // delay before the leaderboard is shown.
        if (animationController.isMenuOpen)
        {
            animationController.CloseMenu();
        }
        else
        {
            SetTextNewDailyRankLeaderboard(false);
            playStore.ShowLeaderBoardUI();
        }
    }

    #endregion

    #region PUBLIC ENABLING & DISABLING
    public void EnableFastController()
    {
        try
        {
            // Reactivates a board left hidden by GoBackToMainGame.
            if (board != null && !board.gameObject.activeSelf)
            {
                board.gameObject.SetActive(true);
            }
            LoadCurrentLevelList();
            canvas_MainFastMode.SetActive(true);
            animationController.CanvasFastMode.GetComponent<RectTransform>().localScale = Vector3.one;
            animationController.LoadFastArt();
            animationController.HideFloatingBtns();
            // The panel flag is true when a rewarded ad is loaded or GameData.IsNBO holds,
            // computed the same way in ShowFastModePnl.
            ShowFastModePnl(appodealManager.IsRewardedAdLoaded() || GameData.IsNBO, false);
            // The board is built only on the first call and reused on later visits.
            if (board == null)
                board = new Board(boardParent, mirrorPrefab, animationController.BGLayer1.transform,
                   animationController.BGLayer2.transform, animationController.BGLayer3.transform, animationController.BGLayer4.transform,
                   animationController.BGFast.transform, animationController.cameraSpecial, shadowParticleEffect,
                   shadowParticleEffectWrong, fastCorrectCombo1, fastCorrectCombo2, fastCorrectCombo3, fastWrongPrefab);
            timeImage.localPosition = new Vector3(0, -188, 0);
            // A Level with only BoardX 8 and BoardY 6 set sizes the board grid; LoadNewPuzzle
            // later loads a picked puzzle into it.
            Level dummyLevel = new Level();
            dummyLevel.BoardX = 8;
            dummyLevel.BoardY = 6;
            board.SetNewLevel(dummyLevel, sprtBlock, sprtMirror2, sprtMirror3, sprtMirror4, highlightColor, blockColor, blockEffectMaterial, blockShadow, blockShadowTight, voidColor, blockCombo1Sprite, blockCombo2Sprite);
            // Same x of -80 as SetBoardActive.
            board.Transform.position = new Vector3(-80, board.Transform.position.y, board.Transform.position.z);

            // idle and ingame event handling
            if (!this.enabled)
                this.enabled = true;
            // Timer and score manager are turned on with this controller and stay on until
            // GoBackToMainGame.
            if (!this.timerController.enabled)
                this.timerController.enabled = true;
            if (!this.scoreManager.enabled)
                this.scoreManager.enabled = true;
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC878:" + ex.Message, false);
        }
    }

    public void DisableFastController()
    {
        try
        {
            // Clears the combo effect and sound, score display, crown and bubbles; the board
            // parent is made active again, since the end of a round may have hidden it, before
            // board.Clear empties the board.
            var fastModeComboParticle = fastModeCombo.GetComponent<FastComboParticle>();
            fastModeComboParticle.ChangeCombo(ScoreManager.ComboType.NoCombo);
            fastModeComboParticle.Clear();
            bgMusicController.PlayComboSound(ScoreManager.ComboType.NoCombo);
            scoreText.text = "";
            scoreText.color = Color.white;
            crown.SetActive(false);

            //Destroy the bubble elements
            for (int i = 0; i < board.fastModeBubbles.Count; i++)
            {
                if (board.fastModeBubbles[i] != null)
                {
					Destroy(board.fastModeBubbles[i]);
                }
            }
            board.fastModeBubbles.Clear();

            if (!boardParent.gameObject.activeSelf)
            {
                boardParent.gameObject.SetActive(true);
            }

            //idle and ingame event handling
            this.enabled = false;
            canvas_MainFastMode.SetActive(false);
            board.Clear();
            animationController.LoadZenArt();
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC890:" + ex.Message, false);
        }
    }

    private void SetBoardActive()
    {
        // Shows the board parent and places the board at x -80 before a round starts.
        boardParent.gameObject.SetActive(true);
        board.Transform.position = new Vector3(-80, board.Transform.position.y, board.Transform.position.z);
    }

    public void BackToHome(bool isBackDevice = false)
    {
        try
        {
            if (!isBackDevice)
            {
                animationController.CloseMenu();
            }
            // The world whose ID equals GameData.WorldProgress becomes current; First throws when
            // none matches, which the catch reports, and the transition is skipped.
            worldController.currentWorld = worldController.WorldBank.Worlds.First(w => w.ID == GameData.WorldProgress);
            worldController.newWorlds.Instant_GoToCurrentworld(worldController.currentWorld.ID);
            animationController.ShowTransitionFastToWorld();
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC728:" + ex.Message, false);
        }
    }
    #endregion
    #region PRIVATE FUNCTIONS

    //loads the level banks once
    private void LoadCurrentLevelList()
    {
        // Loads once; later calls return early. The order of these ten loads defines the indices
        // GetPuzzleFromLevelBank maps bank names to, so both must change together. Resources.Load
        // gives null for a missing asset, which surfaces later as a reported error in
        // GetPuzzleFromLevelBank.
        try
        {
            if (levelBankList != null && levelBankList.Count > 0)
            {
                return;
            }

            levelBankList = new List<LevelBank>();
            var pathLevelBankScriptable = "ScriptableObjects/FastModeLevelBanks/";
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Bonus_ez")); //0
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Hard")); //1
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Order_2_3_1Mirror")); //2
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Order_3_2Mirror")); //3
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Order_4_2Mirror")); //4
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Order_4_5_1Mirror")); //5
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Order_5")); //6
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Order_6")); //7
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Order_7")); //8
            levelBankList.Add(Resources.Load<LevelBank>(pathLevelBankScriptable + "Bonus")); //9
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC221:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Returns to the menu: outer state InMenu, high score and daily rank texts, level reset to 1,
    /// then the panel with the rewarded-ad or GameData.IsNBO flag.
    /// </summary>
    private void ShowFastModePnl(bool showScore, bool withAnim, bool withDelay = false)
    {
        //show the first fast mode screen
        fastModeState = FastModeState.InMenu;
        SetHighScoreTexts();
        scoreManager.currentLevelNumber = 1;
        animationController.ShowFastModePnl(appodealManager.IsRewardedAdLoaded() || GameData.IsNBO, withAnim, withDelay);
    }

    //used at the beginning of each puzzle
    private void LoadNewPuzzle()
    {
        // Order matters: the sub-state blocks input while the board is rebuilt, and items are
        // placed only once the new blocks exist. If picking fails, currentPuzzle keeps its
        // previous value and that puzzle is loaded again.
        fastMode_InGame_State = FastMode_InGame_State.LoadPuzzle;
        PickNewPuzzle();
        board.SetNewLevel(currentPuzzle, sprtBlock, sprtMirror2, sprtMirror3, sprtMirror4, highlightColor, blockColor, blockEffectMaterial, blockShadow, blockShadowTight, voidColor, blockCombo1Sprite, blockCombo2Sprite);
        Event_PuzzleStart();
        fastMode_InGame_State = FastMode_InGame_State.GameRunning;
        PlaceItemsOnboard();
    }

    private void PlaceItemsOnboard()
    {
        // Hints and the correct-block count are only logged here.
        var hints = board.FindAllCorrectHintParams();
        var count = board.CorrectBlockCount;
        Debug.Log("ALL HINTS: " + hints.Count + " correct block count: " + count);
        itemsGameObjectList.Clear();
        itemsAnswerBlocksDict.Clear();
        itemsFoundList.Clear();
        var fixedBlockList = board.BlockList.Where(b => b.IsFixedBlock);
        foreach (var item in fixedBlockList)
        {

            // Each fixed block gets an item with a chance of itemTimeProbability percent:
            // Random.Range(0, 100) gives 0 to 99, so 25 means 25 in 100, 0 never and 100 every
            // time.
            var randomNumber = UnityEngine.Random.Range(0, 100);
            if (randomNumber < itemTimeProbability)
            {
                var itemSpawned = ObjectPool.Spawn(isPowerUp ? ItemTimePowerUpPrefab : ItemTimePrefab, item.layer1GameObject.transform.position);
                itemsGameObjectList.Add(itemSpawned);
                itemsGameObjectList.Last().transform.parent = item.layer1GameObject.transform;
                if (THIS_ROUND_ITEM_TYPE == 1)
                {
                    itemsGameObjectList.Last().GetComponent<SpriteRenderer>().color = Color.red;
                }
                else if(THIS_ROUND_ITEM_TYPE == 2)
                {
                    itemsGameObjectList.Last().GetComponent<SpriteRenderer>().color = Color.blue;
                }
                // The blocks solved by this fixed block become the item's answer blocks, keyed by
                // the marker's name and tagged with this round's item type, and a timer under the
                // same name starts for the item.
                var answerList = board.SolveThisBlock(item);
                itemsAnswerBlocksDict.Add(itemSpawned.name, answerList);
                for (int i = 0; i < answerList.Count; i++)
                {
                    itemsAnswerBlocksDict[itemSpawned.name][i].itemType = THIS_ROUND_ITEM_TYPE;
                }
                timerController.StartItemTimer(itemsGameObjectList[itemsGameObjectList.Count-1].name);
            }
        }
    }

    //pick a random puzzle from a level bank chosen by the current level
    private void PickNewPuzzle()
    {
        try
        {
            var selector = 0; var index = 0;

            // Levels 2 to 10 take a Bonus_ez puzzle one time in ten, and levels above 10 a Bonus
            // puzzle one time in ten.
            if ((scoreManager.currentLevelNumber > 1 && scoreManager.currentLevelNumber <= 10) && UnityEngine.Random.Range(0, 10) == 0)
            {
                GetPuzzleFromLevelBank("Bonus_ez");
                return;
            }

            if (scoreManager.currentLevelNumber > 10 && UnityEngine.Random.Range(0, 10) == 0)
            {
                GetPuzzleFromLevelBank("Bonus");
                return;
            }

            // Above level 10 a Hard puzzle comes with a chance of 1 in index: 1 in 8 at level 11,
            // rising to 1 in 3 at level 16 and 1 in 2 from level 17 on.
            if (scoreManager.currentLevelNumber > 10)
            {
                switch (scoreManager.currentLevelNumber)
                {
                    case 11:
                        index = 8;
                        break;
                    case 12:
                        index = 7;
                        break;
                    case 13:
                        index = 6;
                        break;
                    case 14:
                        index = 5;
                        break;
                    case 15:
                        index = 4;
                        break;
                    case 16:
                        index = 3;
                        break;
                    default:
                        index = 2;
                        break;
                }
                if (UnityEngine.Random.Range(0, index) == 0)
                {
                    GetPuzzleFromLevelBank("Hard");//Any puzzle from 11 to 16
                    return;
                }
            }

            // selector runs from 0 to 99, so each threshold gap below is a percent; level 1 always
            // draws from Order_2_3_1Mirror, and levels above 10 that got no Hard puzzle use the
            // default branch.
            selector = UnityEngine.Random.Range(0, 100); // %

            switch (scoreManager.currentLevelNumber)
            {
                case 1:
                    GetPuzzleFromLevelBank("Order_2_3_1Mirror"); // %100 => 1
                    break;
                case 2:
                    if (selector < 60)
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); //%60 => 2
                    else
                        GetPuzzleFromLevelBank("Order_2_3_1Mirror"); // %40 => 2
                    break;
                case 3:
                    if (selector < 40)
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); // %40 => 3
                    else if (selector < 80)
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); //%40 => 3
                    else
                        GetPuzzleFromLevelBank("Order_2_3_1Mirror"); // %20 => 3
                    break;
                case 4:
                    if (selector < 20)
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); // %20 => 4
                    else if (selector < 60)
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); //%40 => 4
                    else if (selector < 90)
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); //%30 => 4
                    else
                        GetPuzzleFromLevelBank("Order_2_3_1Mirror"); // %10 => 4
                    break;
                case 5:
                    if (selector < 50)
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); // %50 => 5
                    else if (selector < 70)
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); //%20 => 5
                    else if (selector < 90)
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); //%20 => 5
                    else
                        GetPuzzleFromLevelBank("Order_2_3_1Mirror"); // %10 => 5
                    break;
                case 6:
                    if (selector < 20)
                        GetPuzzleFromLevelBank("Order_5"); // %20 => 6
                    else if (selector < 60)
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); //%40 => 6
                    else if (selector < 80)
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); //%20 => 6
                    else if (selector < 95)
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); //%15 => 6
                    else
                        GetPuzzleFromLevelBank("Order_2_3_1Mirror"); // %5 => 6
                    break;
                case 7:
                    if (selector < 40)
                        GetPuzzleFromLevelBank("Order_5"); // %40 => 7
                    else if (selector < 70)
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); //%30 => 7
                    else if (selector < 85)
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); //%15 => 7
                    else if (selector < 95)
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); //%10 => 7
                    else
                        GetPuzzleFromLevelBank("Order_2_3_1Mirror"); // %5 => 7
                    break;
                case 8:
                    if (selector < 20)
                        GetPuzzleFromLevelBank("Order_6"); // %20 => 8
                    else if (selector < 60)
                        GetPuzzleFromLevelBank("Order_5"); //%40 => 8
                    else if (selector < 80)
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); //%20 => 8
                    else if (selector < 90)
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); //%10 => 8
                    else
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); // %10 => 8
                    break;
                case 9:
                    if (selector < 40)
                        GetPuzzleFromLevelBank("Order_6"); // %40 => 9
                    else if (selector < 80)
                        GetPuzzleFromLevelBank("Order_5"); //%40 => 9
                    else if (selector < 90)
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); //%10 => 9
                    else if (selector < 95)
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); //%5 => 9
                    else
                        GetPuzzleFromLevelBank("Order_4_5_1Mirror"); //%5 => 9
                    break;
                case 10:
                    if (selector < 60)
                        GetPuzzleFromLevelBank("Order_6"); // %60 => 10
                    else if (selector < 90)
                        GetPuzzleFromLevelBank("Order_5"); //%30 => 10
                    else if (selector < 95)
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); //%5 => 10
                    else
                        GetPuzzleFromLevelBank("Order_3_2Mirror"); //%5 => 10
                    break;
                default:
                    if (selector < 40)
                        GetPuzzleFromLevelBank("Order_7"); // %40 => 11 - 12 - ..
                    else if (selector < 80)
                        GetPuzzleFromLevelBank("Order_6"); // %40 => 11
                    else if (selector < 90)
                        GetPuzzleFromLevelBank("Order_5"); // %10 => 11 -12 - ..
                    else
                        GetPuzzleFromLevelBank("Order_4_2Mirror"); //%10 => 11 - 12 - ..
                    break;
            }
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC225:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Maps a bank name to its index in levelBankList and takes the next puzzle from that bank in a
    /// shuffled order; an unknown name throws, the catch reports it, and currentPuzzle keeps its
    /// previous value.
    /// </summary>
    private void GetPuzzleFromLevelBank(string lvlBankName)
    {
        var index = 0;
        try
        {
            switch (lvlBankName)
            {
                case "Bonus_ez":
                    index = 0;
                    break;
                case "Hard":
                    index = 1;
                    break;
                case "Order_2_3_1Mirror":
                    index = 2;
                    break;
                case "Order_3_2Mirror":
                    index = 3;
                    break;
                case "Order_4_2Mirror":
                    index = 4;
                    break;
                case "Order_4_5_1Mirror":
                    index = 5;
                    break;
                case "Order_5":
                    index = 6;
                    break;
                case "Order_6":
                    index = 7;
                    break;
                case "Order_7":
                    index = 8;
                    break;
                case "Bonus":
                    index = 9;
                    break;
                default:
                    throw new Exception("Wrong lvlbank name:" + lvlBankName);
            }
            //to prevent array out of bounds exception
            if (currentIndexList_CurrentPuzzleList[index] >= levelBankList[index].Levels.Count - 1)
            {
                currentIndexList_CurrentPuzzleList[index] = 0;
            }
            else
            {
                currentIndexList_CurrentPuzzleList[index]++;
            }
            // The cursor has just advanced, wrapping to 0 after the last slot. A random level from
            // the cursor to the end is swapped into the cursor slot and played, so the slots after
            // the cursor hold the levels not yet drawn in this pass. With 5 levels: cursor 2
            // becomes 3 and slot 3 or 4 is swapped in; cursor 4 wraps to 0 and any of the 5 can be
            // drawn.
            var rndIndexPuzzle = UnityEngine.Random.Range(currentIndexList_CurrentPuzzleList[index], levelBankList[index].Levels.Count);
            Swap(levelBankList[index].Levels, currentIndexList_CurrentPuzzleList[index], rndIndexPuzzle);
            currentPuzzle = levelBankList[index].Levels[currentIndexList_CurrentPuzzleList[index]];
            Debug.Log("------------------scoreManager.currentLevelNumber: " + scoreManager.currentLevelNumber.ToString() + "------------------");
            Debug.Log("------------------lvlBankName: " + lvlBankName.ToString() + "------------------");
            Debug.Log("------------------rndIndexPuzzle: " + rndIndexPuzzle.ToString() + "------------------");
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC987:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Exchanges two entries of the bank's Levels list in place.
    /// </summary>
    private void Swap(List<Level> list, int indexA, int indexB)
    {
        Level temp = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = temp;
    }

    private void StartNewGame()
    {
        // Resets the HUD, starts the game timer with gameTimerValue, loads the first puzzle and
        // records the start time; levelText uses currentLevelNumber as ShowFastModePnl left it.
        timeImage.localPosition = new Vector3(0, -188, 0);
        scoreText.gameObject.SetActive(true);
        scoreText.text = "0";
        levelProgressImage.fillAmount = 0;
        levelText.text = localizationManager.GetLocalizedValue(LocalizationManager.KEY_FAST_LEVEL) + scoreManager.currentLevelNumber;
        crown.SetActive(false);
        scoreText.color = Color.white;
        timeIsRunningOutFlag = true;
        timerController.StartGameTimer(gameTimerValue);
        LoadNewPuzzle();
        sessionTime = Time.time;
        scoreManager.ResetGame();
    }

    private bool CheckTimeIsRunningOut()
    {
        return timerController.IsGameTimerRunningOut(runningOutOfTimeValue);
    }

    private bool CheckGameOver()
    {
        return timerController.IsGameTimerFinished();
    }

    private void ConsumeCombo()
    {
    }

    private void ConsumeTime()
    {
        try
        {
            // Ticks all timers, then removes each item whose timer is at or below zero: its marker
            // and the markers collected for it are despawned and its answer blocks lose their item
            // type, so later taps on them no longer collect it.
            timerController.ConsumeTimers();
            for (int i = 0; i < itemsGameObjectList.Count; i++)
            {
                if (timerController.GetItemTimer(itemsGameObjectList[i].name) <= 0)
                {
                    ObjectPool.Despawn(itemsGameObjectList[i]);
                    for (int h = 0; h < itemsAnswerBlocksDict[itemsGameObjectList[i].name].Count; h++)
                    {
                        itemsAnswerBlocksDict[itemsGameObjectList[i].name][h].itemType = EMPTY_POWERUP_TYPE;
                    }
                    if (itemsFoundList.ContainsKey(itemsGameObjectList[i].name))
                    {
                        for (int j = 0; j < itemsFoundList[itemsGameObjectList[i].name].Count; j++)
                        {
                            ObjectPool.Despawn(itemsFoundList[itemsGameObjectList[i].name][j]);
                        }
                    }
                    itemsGameObjectList.RemoveAt(i);
                    i = Math.Max(0, i - 1);
                }
            }
            ShowTimeArt();
        }
        catch (Exception ex)
        {
            errorController.SubmitError("FC777:" + ex.Message, false);
        }
    }

    //timer bar shrinking from bottom
    private void ShowTimeArt()
    {
        // The bar rises by up to 124 units as time runs out: with the timer full it sits at y
        // -188, and with no time left at -64.
        timeImage.localPosition = new Vector3(0, -188 + (gameTimerValue - timerController.GetGameTimerLeft()) / gameTimerValue * 124, 0);
    }

    //time addition animation
    private void AddTimeWithAnimation(float timeAmount)
    {
        sfxController.PlaySFX(Controller.SFX.AddedTime, 1);
        //if time anim is existing then add to animation
        if (addTime)
        {
            // A request during a running animation merges with what is still owed: 3 s requested,
            // 1.2 s fed, plus a new 5 s gives 6.8 s over a fresh 0.8 s.
            addTimeAmount = (addTimeAmount - cumulativeSteps) + timeAmount;
            cumulativeSteps = 0;
            addTimeAnimTime = 0;
            addTime = true;
        }
        else //else start new animation
        {
            cumulativeSteps = 0;
            addTimeAmount = timeAmount;
            addTimeAnimTime = 0;
            addTime = true;
        }
    }

    //score change
    private void ShowScore(int score)
    {
        scoreText.text = score.ToString();
    }

    //score and bar fill animation
    private void AddScoreWithAnimation(int firstScore, int secondScore, float firstFill, float secondFill)
    {
        // Stores start values and differences for Update to count over addScoreAnimMaxTime; a new
        // call restarts from the values passed in.
        this.initialScore = firstScore;
        this.addScoreAmount = secondScore - firstScore;
        this.initialBarFill = firstFill;
        this.barFillAmount = secondFill;
        addScoreAnimTime = 0;
        addScore = true;
    }
    #endregion
    #region DEBUG

    private void LogFastModeState()
    {
        if (logFastModeState)
        {
            // Logs only when the state differs from the last logged one.
            if (fastModeState == exFastModeState)
            {
                return;
            }
            Debug.Log("@@@@@@@@@@ fastModeState: " + fastModeState + " @@@@@@@@@@");
            exFastModeState = fastModeState;
        }
    }

    private void LogFastModeInGameState()
    {
        if (logFastModeInGameState)
        {
            if (fastMode_InGame_State == exFastModeInGameState)
            {
                return;
            }
            Debug.Log("*********** fastModeInGameState: " + fastMode_InGame_State + " ***********");
            exFastModeInGameState = fastMode_InGame_State;
        }
    }
    #endregion

    private void SetHighScoreTexts()
    {
        // Shows the stored high score and asks for the daily rank with the 3.1 s delay.
        TextHighScore.text = GameData.FastModeHighScore.ToString();
        SetTextNewDailyRankLeaderboard(true);
    }

    private void SetTextNewDailyRankLeaderboard(bool withDelay)
    {
        // Nothing happens when playStore is not authenticated; otherwise the rank request is sent
        // and, after the given delay, the label is updated from whatever
        // GameData.DailyRankFastMode holds then.
        if (playStore.Authenticated)
        {
            playStore.GetDailyRank_FastModeLeaderboard();
            if (withDelay)
                StartCoroutine(SetTextDailyRanking_withDelay(3.1f));
            else
                StartCoroutine(SetTextDailyRanking_withDelay(0));
        }
    }
}

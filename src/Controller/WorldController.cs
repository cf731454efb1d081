using System.Linq;
using UnityEngine;
using Common;
using DataStoredOnDevice;
using Entities;
using Localization;

namespace Controller
{
    /// <summary>
    /// The home world map: which world is current, what a tap on it, its preview button or the
    /// fast-mode button starts, and how the map comes back after play. The map itself, one WorldUI
    /// per world, is drawn by NewHomeController (newWorlds).
    /// </summary>
    public class WorldController : MonoBehaviour
    {
        public State state;
        /// <summary>
        /// The world the map shows and the game plays. When the map is idle it is the world
        /// GameData.WorldProgress names.
        /// </summary>
        public World currentWorld;
        public WorldBank WorldBank;
        public NewHomeController newWorlds;
        public ShopUIController shopUIController;
        /// <summary>
        /// The home screen's buttons, shown only while the world map is up.
        /// </summary>
        public GameObject canvas_ZenButtons;
        public AnimationController animationController;
        public InGameController inGameController;
        public AppodealManager appodealManager;
        public DragManager dragManager;
        public SFXController SFXController;
        public ErrorController errorController;
        private LocalizationManager localizationManager;

        /// <summary>
        /// NewHomeController places world N at x = (N - 1) * 1300 in its panel.
        /// </summary>
        private const float DIST_BETWEEN_WORLDS = 1300f;
        private const int LEVELS_PER_WORLD = 50;

        private void Awake()
        {
            // NewHomeController.Awake builds the map from the bank and AnimationController.Start
            // reads currentWorld, so it is set here, before any Start.
            currentWorld = WorldBank.Worlds.First(w => w.ID == GameData.WorldProgress);
            state = State.LoadWorldMenu;
        }

        private void Start()
        {
            try
            {
                localizationManager = GameObject.Find("LocalizationManager").GetComponent<LocalizationManager>();
                newWorlds.Instant_GoToCurrentworld(currentWorld.ID);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC100:" + ex.Message);
            }
        }

        private void Update()
        {
            try
            {
                switch (state)
                {
                    case State.LoadWorldMenu:
                        // The map takes input only once the transition cover is gone.
                        if (!animationController.isAnimating)
                        {
                            state = State.WorldChanging;
                        }
                        break;
                    case State.WorldChanging:
                        // A change is over when the map is on the world the progress names and no
                        // slide, unlock or transition runs. Purchases and NewHomeController's line
                        // animation also set WorldChanging and rely on this to end it.
                        if (currentWorld.ID == GameData.WorldProgress && !animationController.isAnimating && !newWorlds.isMovingWorlds)
                        {
                            state = State.WorldIdle;
                        }
                        break;
                    case State.WorldIdle:
                        // After the map is dragged, the world nearest its position becomes current;
                        // a drag too short to reach another world slides the map back.
                        if (!dragManager.isDragging && !newWorlds.isMovingWorlds)
                        {
                            float x = newWorlds.worldsUIPanel.localPosition.x;
                            int shownWorldID = Mathf.Clamp(Mathf.RoundToInt(-x / DIST_BETWEEN_WORLDS) + 1, 1, newWorlds.worldCount);
                            if (shownWorldID != currentWorld.ID)
                            {
                                GoToWorld(shownWorldID);
                            }
                            else if (Mathf.Abs(x + (currentWorld.ID - 1) * DIST_BETWEEN_WORLDS) > 1f)
                            {
                                newWorlds.GoToCurrentworld(currentWorld.ID);
                            }
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC101:" + ex.Message);
            }
        }

        /// <summary>
        /// Makes worldID the current world: the map slides to it and its background is loaded
        /// behind the world-to-world cover (BackfromWorldChanging).
        /// </summary>
        private void GoToWorld(int worldID)
        {
            currentWorld = WorldBank.Worlds.First(w => w.ID == worldID);
            GameData.WorldProgress = worldID;
            state = State.WorldChanging;
            SFXController.PlaySFX(SFX.Swipe);
            newWorlds.GoToCurrentworld(worldID);
            animationController.ShowTransitionWorldtoWorld();
        }

        /// <summary>
        /// The next level to play in a world: its progress, or once the world is finished (progress
        /// above 50) the second progress, which starts over at 1 after a second run is finished.
        /// </summary>
        private int NextLevelInWorld(int worldID)
        {
            int level = Progress.GetProgressInWorld(worldID);
            if (level > LEVELS_PER_WORLD)
            {
                level = Progress.GetSecondProgressInWorld(worldID);
                if (level > LEVELS_PER_WORLD)
                {
                    level = 1;
                    Progress.SetSecondProgress(worldID, level);
                }
            }
            return level;
        }

        #region Entering a level

        /// <summary>
        /// The tap on the current world. An unlocked world fades into its next level
        /// (StartChapter); a locked one offers its purchase.
        /// </summary>
        public void StartGameInCurrentWorld()
        {
            try
            {
                if (!enabled || state != State.WorldIdle)
                {
                    return;
                }

                if (currentWorld.ID > GameData.UnlockedWorlds)
                {
                    SFXController.PlaySFX(SFX.ChapterLocked);
                    animationController.ShowUnlockThisPanel();
                    return;
                }

                SFXController.PlaySFX(SFX.ChapterPicker);
                state = State.NotInWorldMenu;
                animationController.ShowTransitionWorldtoGame(NextLevelInWorld(currentWorld.ID));
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC102:" + ex.Message);
            }
        }

        /// <summary>
        /// Called by the world-to-game transition once its cover is opaque.
        /// </summary>
        public void StartChapter(int levelID)
        {
            inGameController.LoadInGame(levelID, currentWorld.ID);
        }

        /// <summary>
        /// Called by the world-to-game transition once its cover is opaque and by the transitions
        /// to fast mode.
        /// </summary>
        public void DisableWorldController()
        {
            enabled = false;
            canvas_ZenButtons.SetActive(false);
            state = State.NotInWorldMenu;
        }

        #endregion

        #region Preview of a locked world

        /// <summary>
        /// The preview button of a locked world (wired by WorldUI): the rewarded video, after which
        /// OnRewardedVideoFinished_PreviewWorld opens the preview. An unavailable video shows
        /// AD_NotAvailable.
        /// </summary>
        public void OnBtn_Preview_Clicked()
        {
            try
            {
                if (!enabled || state != State.WorldIdle || currentWorld.ID <= GameData.UnlockedWorlds)
                {
                    return;
                }

                SFXController.PlaySFX(SFX.ButtonSoft);
                appodealManager.ShowRewardedVideo(AppodealManager.RewardedAd_Type.PreviewWorld);
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC103:" + ex.Message);
            }
        }

        /// <summary>
        /// Goes through NewHomeController, which keeps the world's progress for the animation on the
        /// way back.
        /// </summary>
        public void OnRewardedVideoFinished_PreviewWorld()
        {
            try
            {
                newWorlds.StartGameInCurrentWorld_Preview();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC104:" + ex.Message);
            }
        }

        public void StartGameInCurrentWorld_Preview()
        {
            try
            {
                if (!enabled)
                {
                    return;
                }

                state = State.NotInWorldMenu;
                animationController.ShowTransitionWorldtoGame_Preview();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC105:" + ex.Message);
            }
        }

        public void StartChapter_Preview()
        {
            inGameController.LoadInGamePreview(currentWorld.ID);
        }

        #endregion

        #region Fast mode

        /// <summary>
        /// The home screen's fast-mode button. Fast mode opens once world 1 is finished (progress
        /// 51), which is when FastModeButton shows it unlocked; before that its condition is shown.
        /// </summary>
        public void OnBtn_FastMode_Clicked()
        {
            try
            {
                if (!enabled || state != State.WorldIdle)
                {
                    return;
                }

                if (GameData.ProgressWorld1 <= LEVELS_PER_WORLD)
                {
                    SFXController.PlaySFX(SFX.ChapterLocked);
                    animationController.ShowUnlockDescPanel(0);
                    return;
                }

                SFXController.PlaySFX(SFX.ButtonSoft);
                state = State.NotInWorldMenu;
                animationController.ShowTransitionWorldtoFastMenu();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC106:" + ex.Message);
            }
        }

        #endregion

        #region Coming back

        /// <summary>
        /// Called by InGameController once the game-to-world cover is opaque. worldID is the world
        /// to go on with; after level 50 it is already the next world. The map then stays on the
        /// world just played, whose progress animation runs first, and GoToNextWorldAnimations moves
        /// it on. A second run through a world has no progress animation, so the map goes straight
        /// to worldID.
        /// </summary>
        public void LoadWorldUIs(int worldID, bool isSecondTimeFinished, bool isChapterChanging, int currentLevel, bool unlockNextWorld)
        {
            try
            {
                if (isSecondTimeFinished && worldID != currentWorld.ID)
                {
                    currentWorld = WorldBank.Worlds.First(w => w.ID == worldID);
                    animationController.worldChangeAnimation();
                }
                newWorlds.Instant_GoToCurrentworld(currentWorld.ID);
                EnableWorldController();
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC107:" + ex.Message);
            }
        }

        /// <summary>
        /// The map is back: it takes input once the transition cover is gone.
        /// </summary>
        public void EnableWorldController()
        {
            enabled = true;
            canvas_ZenButtons.SetActive(true);
            state = State.LoadWorldMenu;
        }

        /// <summary>
        /// After a finished world's progress animation (WorldUI, FastModeButton or
        /// InstrumentController, possibly more than one for the same world): the map moves on to
        /// the world GameData.WorldProgress names. The next world's unlock, when
        /// isUnlockNextWorld, is played by its WorldUI when NewHomeController's line fills.
        /// </summary>
        public void GoToNextWorldAnimations(bool isUnlockNextWorld)
        {
            try
            {
                if (currentWorld.ID != GameData.WorldProgress)
                {
                    GoToWorld(GameData.WorldProgress);
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC108:" + ex.Message);
            }
        }

        /// <summary>
        /// Called by the world-to-world transition once its cover is opaque.
        /// </summary>
        public void BackfromWorldChanging()
        {
            animationController.worldChangeAnimation();
        }

        /// <summary>
        /// Called by AnimationController's world unlock animation: the unlocked world, stored as
        /// GameData.WorldProgress, becomes the current world.
        /// </summary>
        public void WorldUnlocked()
        {
            GoToNextWorldAnimations(true);
        }

        /// <summary>
        /// The end of a home-screen animation (progress, line or unlock). It frees the map, which a
        /// purchased world's unlock leaves marked as animating, and shows the rate panel once
        /// GameData.Rate_VIPVersion has counted down to 0; InGameController.SetRateRatio answers it.
        /// </summary>
        public void ShowRatePanel()
        {
            try
            {
                animationController.isAnimating = false;
                if (GameData.Rate_VIPVersion <= 0)
                {
                    animationController.ShowRatePanel();
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC109:" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// A localized message in AnimationController's message panel, in the error colour unless it
        /// reports a success.
        /// </summary>
        public void ShowMessageBox(MessageBoxReason reason)
        {
            try
            {
                switch (reason)
                {
                    case MessageBoxReason.IAP_NotInitialized:
                        animationController.ShowMessagePanel(localizationManager.GetLocalizedValue(LocalizationManager.KEY_MESSAGE_BOX_IAP_WENT_WRONG), true);
                        break;
                    case MessageBoxReason.IAP_Restored_Successfull:
                        animationController.ShowMessagePanel(localizationManager.GetLocalizedValue(LocalizationManager.KEY_IAP_RESTORED_SUCCESSFULL), false);
                        break;
                    case MessageBoxReason.AD_NotAvailable:
                        animationController.ShowMessagePanel(localizationManager.GetLocalizedValue(LocalizationManager.KEY_MESSAGE_BOX_ADS_NOT_AVAILABLE), true);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                errorController.SubmitError("WC110:" + ex.Message);
            }
        }

        /// <summary>
        /// NotInWorldMenu while a level or fast mode is up; LoadWorldMenu while the map is coming
        /// back; WorldIdle when it takes taps; WorldChanging while it moves, unlocks or waits for
        /// the next world.
        /// </summary>
        public enum State
        {
            NotInWorldMenu,
            LoadWorldMenu,
            WorldIdle,
            WorldChanging
        }

        public enum MessageBoxReason
        {
            IAP_NotInitialized,
            IAP_Restored_Successfull,
            AD_NotAvailable
        }
    }
}

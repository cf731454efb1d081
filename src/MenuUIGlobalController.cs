/*
 * Runs the in-game pop-up menu. Each frame it matches the Google Play button pair to the sign-in
 * state reported by playStore, spins the active sound button after a sound toggle, and handles the
 * Escape key and taps outside the menu buttons. OnToggleMenuClicked picks which menu buttons are
 * visible for the current mode (world menu, normal game or fast mode), then asks
 * animationController to play the toggle animation. Sound and Google Play preferences are stored
 * in DataStoredOnDevice.GameData, and the buttons are set from those values. When the set of
 * visible buttons changes, UpdateMenuButtonsforAnimation rebuilds animationController.menuChilds
 * from the active children of menuButtonsParent.
 */
using Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every public field is a serialized reference assigned outside this class. None is null-checked
/// before use, so a missing reference throws in Update or in a handler; only some handlers catch
/// the error and report it.
/// </summary>
public class MenuUIGlobalController : MonoBehaviour
{
    #region "Public-Fields"
    /// <summary>
    /// The mode is worked out from which of worldController, gameController and fastModeController
    /// is enabled, plus that controller's own state value.
    /// </summary>
    public WorldController worldController;
    public InGameController gameController;
    public FastModeController fastModeController;
    public AnimationController animationController;
    public ErrorController errorController;
    public SFXController sFXController;
    public PlayStore playStore;
    public BGMusicController bGMusicController;

    /// <summary>
    /// These four buttons match the four SoundState values, and SetSoundStateButton keeps exactly
    /// one of them active.
    /// </summary>
    public GameObject btnSound_MusicOn;
    public GameObject btnSound_SoundOn;
    public GameObject btnSound_SoundOff;
    public GameObject btnSound_SoundMusicOn;
    
    /// <summary>
    /// At most one of this pair is active. On iPhone and OSX players OnToggleMenuClicked hides
    /// both, and the restore-purchase button is shown instead.
    /// </summary>
    public GameObject btnGooglePlayOn;
    public GameObject btnGooglePlayOff;
    public GameObject btnLeaderBoard;
    public GameObject btnAchievements;
    public GameObject btnBacktoMenu;
    public GameObject btnResetBlocks;
    public GameObject btnShop;
    public GameObject btnRestorePurchase;

    /// <summary>
    /// The active direct children of this transform become animationController.menuChilds.
    /// </summary>
    public Transform menuButtonsParent;
    #endregion "Public-Fields"

    #region "Private-Meambers"
    /// <summary>
    /// Written each frame that Escape is not pressed, and read only in Update.
    /// </summary>
    bool isMouseButtonDown = false;
    #endregion "Private-Members"
    #region "Public Methods"

    /// <summary>
    /// Each value is one combination of the SoundOn and MusicOn flags. SoundOnOffToggle steps
    /// through them in the order SoundMusicOn, SoundOff, SoundOn, MusicOn, then back to
    /// SoundMusicOn.
    /// </summary>
    private enum SoundState
    {
        MusicOn = 0,
        SoundOn = 1,
        SoundOff = 2,
        SoundMusicOn = 3,
    }

    /// <summary>
    /// Polled every frame from Update, and acts only while the menu is open. If the visible button
    /// disagrees with playStore.Authenticated, it swaps the pair: it resets both rotations, moves
    /// the newly shown button to the hidden one's position, writes the stored flag and rebuilds
    /// menuChilds. The second check cannot also fire in the same call, because the first check
    /// leaves the On button active only when Authenticated is true. When both buttons are hidden,
    /// as on Apple platforms, neither branch runs.
    /// </summary>
    public void SetGoogleButtonsWhenMenuOpen()
    {
        if (animationController.isMenuOpen)
        {
            if (btnGooglePlayOff.activeSelf && playStore.Authenticated)
            {
                btnGooglePlayOff.SetActive(false);
                btnGooglePlayOn.SetActive(true);

                btnGooglePlayOff.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                btnGooglePlayOn.GetComponent<RectTransform>().localRotation = Quaternion.identity;

                btnGooglePlayOn.transform.position = btnGooglePlayOff.transform.position;
                DataStoredOnDevice.GameData.GooglePlayOn = true;

                UpdateMenuButtonsforAnimation();
            }

            if (btnGooglePlayOn.activeSelf && !playStore.Authenticated)
            {
                btnGooglePlayOff.SetActive(true);
                btnGooglePlayOn.SetActive(false);

                btnGooglePlayOff.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                btnGooglePlayOn.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                
                btnGooglePlayOff.transform.position = btnGooglePlayOn.transform.position;
                DataStoredOnDevice.GameData.GooglePlayOn = false;

                UpdateMenuButtonsforAnimation();
            }
        }
    }

    /// <summary>
    /// Spin state for the sound button. SoundOnOffToggle sets soundChangeTime to 0 and
    /// soundChanging to true, and Update advances both.
    /// </summary>
    bool soundChanging= false;
    float soundChangeTime = 0;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the Escape and click handling on every frame, whether or not the menu is
        // open.
        SetGoogleButtonsWhenMenuOpen();

        // Frames with deltaTime of 0.1 seconds or more add nothing, so the spin pauses on slow
        // frames. Each counted frame adds 30 degrees. For example, after 12 frames the total is
        // 360, which is not over 360, so the button has made one full turn. On frame 13 the total
        // is 390, so the rotation snaps back to identity and the spin stops.
        if (soundChanging && Time.deltaTime < 0.1f)
        {
            float speed = 30;

            soundChangeTime += speed;

            if (soundChangeTime > 360)
            {
                soundChanging = false;
                //increase until 360
                switch (GetSoundState())
                {
                    case SoundState.MusicOn:
                        btnSound_MusicOn.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                        break;
                    case SoundState.SoundOn:
                        btnSound_SoundOn.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                        break;
                    case SoundState.SoundOff:
                        btnSound_SoundOff.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                        break;
                    case SoundState.SoundMusicOn:
                        btnSound_SoundMusicOn.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                        break;
                }
            }
            else
            {
                switch (GetSoundState())
                {
                    case SoundState.MusicOn:
                        btnSound_MusicOn.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, speed));
                        break;
                    case SoundState.SoundOn:
                        btnSound_SoundOn.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, speed));
                        break;
                    case SoundState.SoundOff:
                        btnSound_SoundOff.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, speed));
                        break;
                    case SoundState.SoundMusicOn:
                        btnSound_SoundMusicOn.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, speed));
                        break;
                }
            }
        }

        // Input.ResetInputAxes clears the current input state, so scripts that read input later in
        // the same frame see no key press.
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            Input.ResetInputAxes();

            // Each Escape press closes only the first open item in this chain: overlays and
            // tutorials first, then the menu itself, then the mode-specific back action.
            if (animationController.canvasCrossPromo.activeSelf)
                animationController.HidewCrossPromotion();

            else if (animationController.canvasMessageBox.activeSelf == true)
                animationController.HideMessagePanel();
            else if (animationController.canvasRate.activeSelf == true)
                animationController.HideRatePanel();
            else if (animationController.CanvasShop.activeSelf == true)
                animationController.HideShopPanel(false);
            else if (animationController.canvasUnlockAll.activeSelf == true)
                animationController.HideUnlockAllPanel();
            else if (animationController.canvasUnlockThis.activeSelf == true)
                animationController.HideUnlockThisPanel();
            else if (animationController.canvasExit.activeSelf == true)
                animationController.HideExitPanel();
            else if (animationController.blockCountTutorial == true)
                animationController.HideBlockCountTutorial();
            else if (animationController.hintTutorialAnim == true)
                animationController.HideHintTutorial();
            else if (animationController.canvasUnlockInstrumentDetailLarge.activeSelf == true)
                animationController.HideInstrumentDetailsPanel(false);
            else if (animationController.canvasUnlockInstrumentDetailSmall.activeSelf == true)
                animationController.HideInstrumentDetailsPanel(false);
            else if (animationController.canvasUnlockDesc.activeSelf == true)
                animationController.HideUnlockDescPanel();
            else if (animationController.isMenuOpen == true)
            {
                // In fast mode's Count_300 state, Escape leaves an open menu open.
                if (!fastModeController.enabled || fastModeController.FastModeState != FastMode.FastModeState.Count_300)
                    OnToggleMenuClicked();
            }
            else
            {
                // With the menu closed, Escape does different things by mode. In the world (except
                // the NotInWorldMenu and LoadWorldMenu states) it opens the exit panel. In a
                // non-idle game it returns to the menu. In a running fast game it opens the menu.
                // In Count_300 it calls BackToHome(true).
                if (worldController.enabled == true && worldController.state != WorldController.State.NotInWorldMenu && worldController.state != WorldController.State.LoadWorldMenu)
                    animationController.ShowExitPanel();
                else if (this.gameController.enabled == true && gameController.state != InGameController.State.Idle)
                    gameController.BackToMenu(gameController.isWorldFinished, gameController.isChapterFinished);
                else if (fastModeController.enabled == true && fastModeController.FastModeState == FastMode.FastModeState.InGame && fastModeController.FastMode_InGame_State == FastMode.FastMode_InGame_State.GameRunning)
                    OnToggleMenuClicked();
                else if (fastModeController.enabled == true && fastModeController.FastModeState == FastMode.FastModeState.Count_300)
                    fastModeController.BackToHome(true);
            }
        }
        else
        {
            // Click handling is skipped on frames where Escape was pressed.
            isMouseButtonDown = Input.GetMouseButtonDown(0);

            if (isMouseButtonDown)
            {
                // Any primary-button press closes the cross-promotion canvas, even when the menu
                // is closed.
                if (animationController.canvasCrossPromo.activeSelf)
                {
                    animationController.HidewCrossPromotion();
                }

                if (animationController.isMenuOpen)
                {
                    // IsAnyWhereExceptButtonsClicked looks only at touches. A mouse press with no
                    // active touch therefore never closes the menu here.
                    if (IsAnyWhereExceptButtonsClicked())
                        OnToggleMenuClicked();

                }
            }
        }
    }

    /// <summary>
    /// Maps the two stored flags to one state. For example, SoundOn true and MusicOn false gives
    /// SoundState.SoundOn, and both false gives SoundOff.
    /// </summary>
    SoundState GetSoundState()
    {
        SoundState currentSoundState;

        var sfx = DataStoredOnDevice.GameData.SoundOn;
        var bgm = DataStoredOnDevice.GameData.MusicOn;

        if (sfx && bgm)
            currentSoundState = SoundState.SoundMusicOn;
        else if (sfx && !bgm)
            currentSoundState = SoundState.SoundOn;
        else if (!sfx && bgm)
            currentSoundState = SoundState.MusicOn;
        else
            currentSoundState = SoundState.SoundOff;

        return currentSoundState;
    }

    /// <summary>
    /// Activates the one button for the stored state and deactivates the other three. It does not
    /// rebuild menuChilds; callers that change the visible set do that.
    /// </summary>
    void SetSoundStateButton()
    {
        var state = GetSoundState();

        switch (state)
        {
            case SoundState.MusicOn:
                btnSound_MusicOn.SetActive(true);
                btnSound_SoundOn.SetActive(false);
                btnSound_SoundOff.SetActive(false);
                btnSound_SoundMusicOn.SetActive(false);
                break;
            case SoundState.SoundOn:
                btnSound_MusicOn.SetActive(false);
                btnSound_SoundOn.SetActive(true);
                btnSound_SoundOff.SetActive(false);
                btnSound_SoundMusicOn.SetActive(false);
                break;
            case SoundState.SoundOff:
                btnSound_MusicOn.SetActive(false);
                btnSound_SoundOn.SetActive(false);
                btnSound_SoundOff.SetActive(true);
                btnSound_SoundMusicOn.SetActive(false);
                break;
            case SoundState.SoundMusicOn:
                btnSound_MusicOn.SetActive(false);
                btnSound_SoundOn.SetActive(false);
                btnSound_SoundOff.SetActive(false);
                btnSound_SoundMusicOn.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Sets the Google pair from the stored GooglePlayOn flag rather than from
    /// playStore.Authenticated.
    /// </summary>
    void SetGoogleButton()
    {
        if (DataStoredOnDevice.GameData.GooglePlayOn)
        {
            btnGooglePlayOff.SetActive(false);
            btnGooglePlayOn.SetActive(true);
        }
        else
        {
            btnGooglePlayOff.SetActive(true);
            btnGooglePlayOn.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true only when there is at least one touch, the first touch began this frame, and
    /// EventSystem reports that finger is not over a UI object. Every other case returns false,
    /// including mouse-only input.
    /// </summary>
    public bool IsAnyWhereExceptButtonsClicked()
    {
        bool rValue = false;

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    rValue = false;
                }
                else
                {
                    rValue = true;
                }
            }
        }
        else
        {
            rValue = false;
        }

        return rValue;
    }
    
    /// <summary>
    /// Opens or closes the menu. This is called by Escape, by outside taps and presumably by the
    /// menu button. Blocked cases return early without any change.
    /// </summary>
    public void OnToggleMenuClicked()
    {
        try
        {
            // During the hint tutorial, step 5 hides the tutorial and continues, step 3 continues
            // without hiding it, and any other step returns without toggling.
            if (animationController.hintTutorialAnim)
            {
                // *---* HINT TUTORIAL PHASE *--*

                if (animationController.hintAnimStepCounter == 5)
                    animationController.HideHintTutorial();
                else if (animationController.hintAnimStepCounter == 3)
                {
                }
                else
                    return;
            }

            // Toggling is refused while a panel, message box or animation is active, while a new
            // game is starting, or during the fast-mode countdown. This applies to both opening
            // and closing.
            if (
                animationController.panelIsOpen || animationController.messageBoxIsOpen || animationController.isAnimating ||
                gameController.state == InGameController.State.NewGameStarting ||
                gameController.state == InGameController.State.NewGameStarting_Preview ||
                fastModeController.FastModeState == FastMode.FastModeState.Countdown
               )
                return;

            // Opening: the visible buttons depend on the mode. If no case below matches, nothing
            // opens.
            if (!animationController.isMenuOpen)
            {
                #region WorldMenu

                // World idle: achievements, leaderboard and shop are shown, and reset and back are
                // hidden. On Apple players the Google pair is replaced by restore purchase;
                // elsewhere the Google button follows playStore.Authenticated.
                if (this.worldController.enabled == true && worldController.state == WorldController.State.WorldIdle)
                {
                    btnResetBlocks.SetActive(false);
                    btnBacktoMenu.SetActive(false);

                    btnAchievements.SetActive(true);
                    btnLeaderBoard.SetActive(true);

                    btnShop.SetActive(true); //Show ShopButton

                    if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                    {
                        btnRestorePurchase.SetActive(true);
                        btnGooglePlayOff.SetActive(false);   // Hide GooglePlayOffButton
                        btnGooglePlayOn.SetActive(false);    // Hide GooglePlayOnButton
                    }
                    else
                    {
                        btnRestorePurchase.SetActive(false);
                        if (playStore.Authenticated)        //Google authenticated
                        {
                            btnGooglePlayOff.SetActive(false);   // Hide GooglePlayOffButton
                            btnGooglePlayOn.SetActive(true);    // show GooglePlayOnButton
                        }
                        else
                        {
                            btnGooglePlayOff.SetActive(true);   // show GooglePlayOffButton
                            btnGooglePlayOn.SetActive(false);    // Hide GooglePlayOnButton
                        }
                    }

                    // Sets the sound button from stored data before the animation starts.
                    SetSoundStateButton();

                    // Passes the current isMenuOpen value, which is false on every opening path.
                    animationController.toggleMenuAnimation(animationController.isMenuOpen);
                }
                #endregion WorldMenu
                else
                {
                    #region InGame

                    // These are the gameController states in which the menu may open.
                    // Achievements, leaderboard and Google buttons are hidden; back and shop are
                    // shown.
                    if (this.gameController.enabled == true && (gameController.state == InGameController.State.InGame || gameController.state == InGameController.State.InGame_Preview || gameController.state == InGameController.State.InTutorial || gameController.state == InGameController.State.LevelFinished || gameController.state == InGameController.State.LevelFinished_Preview))
                    {
                        btnAchievements.SetActive(false);
                        btnLeaderBoard.SetActive(false);
                        btnGooglePlayOff.SetActive(false);
                        btnGooglePlayOn.SetActive(false);

                        btnBacktoMenu.SetActive(true);
                        btnShop.SetActive(true);

                        // Reset is shown in InGame and InGame_Preview and hidden in InTutorial. In
                        // the LevelFinished states it keeps whatever it was last set to.
                        if (gameController.state == InGameController.State.InGame || gameController.state == InGameController.State.InGame_Preview)
                        {
                            btnResetBlocks.SetActive(true);
                        }
                        else if (gameController.state == InGameController.State.InTutorial)
                        {
                            btnResetBlocks.SetActive(false);
                        }

                        SetSoundStateButton();

                        animationController.toggleMenuAnimation(animationController.isMenuOpen);
                    }
                    else if (this.fastModeController.enabled == true)
                    {
                        //Fast Mode
                        if (fastModeController.FastModeState == FastMode.FastModeState.InGame)
                        {
                            // In fast-mode InGame the menu opens only while the game is running.
                            // The game is paused first, and in other in-game sub-states nothing
                            // happens.
                            if (fastModeController.FastMode_InGame_State == FastMode.FastMode_InGame_State.GameRunning)
                            {
                                fastModeController.PauseInGame();

                                btnAchievements.SetActive(false);
                                btnLeaderBoard.SetActive(false);
                                btnGooglePlayOff.SetActive(false);
                                btnGooglePlayOn.SetActive(false);

                                btnBacktoMenu.SetActive(true);

                                btnShop.SetActive(true);
                                btnResetBlocks.SetActive(true);

                                SetSoundStateButton();

                                animationController.toggleMenuAnimation(animationController.isMenuOpen);
                            }
                        }
                        else if (fastModeController.FastModeState == FastMode.FastModeState.Count_300)
                        {
                            // For Count_300 the menu shows only back, shop and sound. Reset is
                            // hidden because no round is running.
                            btnAchievements.SetActive(false);
                            btnLeaderBoard.SetActive(false);
                            btnGooglePlayOff.SetActive(false);
                            btnGooglePlayOn.SetActive(false);
                            btnResetBlocks.SetActive(false);

                            btnBacktoMenu.SetActive(true);
                            btnShop.SetActive(true);

                            SetSoundStateButton();

                            animationController.toggleMenuAnimation(animationController.isMenuOpen);

                            //Menu Oponed From FastModeController Count_300
                        }
                    }
                    #endregion InGame
                }
            }
            else
            {
                //MENU IS OPEN;

                if (this.fastModeController.enabled == true && fastModeController.FastModeState == FastMode.FastModeState.InGame)
                {
                    //Unpause Game Audio and Countdown
                    fastModeController.UnpauseInGame();
                    //Transition Music Pause to Active again
                    bGMusicController.Transition_PauseToFastGame();
                }

                // Closing: in fast-mode InGame, the game and its music are resumed first. Every
                // closing path then runs the toggle animation with isMenuOpen as true.
                animationController.toggleMenuAnimation(animationController.isMenuOpen);
            }
        }
        catch (Exception e)
        {
            // Any exception is caught and sent to errorController with a fixed code prefix and the
            // flag true.
            errorController.SubmitError("MUGC308:" + e.Message, true);
        }
    }

    /// <summary>
    /// Does nothing while a panel or message box is open. The tab is chosen in this order: the hint
    /// tutorial gives Hints; having NoAds gives VIP unless the player is already VIP, then Hints;
    /// otherwise forceHint gives Hints; otherwise the tab is NoAds. forceHint only matters when
    /// NoAds is not owned.
    /// </summary>
    public void OnBtnShop_Clicked(bool forceHint)
    {
        try
        {
            if (!animationController.panelIsOpen && !animationController.messageBoxIsOpen)
            {
                sFXController.PlaySFX(SFX.ButtonSoft);

                if (animationController.hintTutorialAnim)
                    animationController.ShowShopPanel(ShopUIController.ShopTabs.Hints);
                else if (DataStoredOnDevice.GameData.IsNoAds)
                {
                    if (!DataStoredOnDevice.GameData.IsVIP)
                        animationController.ShowShopPanel(ShopUIController.ShopTabs.VIP);
                    else
                        animationController.ShowShopPanel(ShopUIController.ShopTabs.Hints);
                }
                else if (forceHint)
                    animationController.ShowShopPanel(ShopUIController.ShopTabs.Hints);
                else
                    animationController.ShowShopPanel(ShopUIController.ShopTabs.NoAds);
            }
        }
        catch (Exception e)
        {
            errorController.SubmitError("GC246:" + e.Message, true);
        }
    }

    /// <summary>
    /// The two checks are independent. If both controllers qualify, both reset actions run and the
    /// click sound plays twice.
    /// </summary>
    public void OnBtnRefresh_Clicked()
    {
        if (gameController.enabled == true)
        {
            sFXController.PlaySFX(SFX.ButtonSoft);
            gameController.OnclickResetBlocks(true);
        }

        if (fastModeController.enabled == true && fastModeController.FastModeState == FastMode.FastModeState.InGame)
        {
            sFXController.PlaySFX(SFX.ButtonSoft);
            fastModeController.OnRefreshClicked();
        }

    }

    /// <summary>
    /// Each block is checked on its own. Only the gameController path also switches the background
    /// music back to the home track.
    /// </summary>
    public void OnBtnBack_Clicked()
    {
        if (gameController.enabled == true)
        {
            bGMusicController.Transition_ZenToHome();
            sFXController.PlaySFX(SFX.ButtonSoft);
            gameController.OnclickBackToMenu();
        }

        if (fastModeController.enabled == true && fastModeController.FastModeState == FastMode.FastModeState.InGame)
        {
            sFXController.PlaySFX(SFX.ButtonSoft);
            fastModeController.OnclickBackToHome_FromGame();
        }

        if (fastModeController.enabled == true && fastModeController.FastModeState == FastMode.FastModeState.Count_300)
        {
            sFXController.PlaySFX(SFX.ButtonSoft);
            fastModeController.BackToHome(false);
        }
    }

    /// <summary>
    /// Toggle Sound On with Audio
    /// </summary>
    public void SoundOnOffToggle()
    {
        // Moves to the next state in the cycle. It places the next state's button at the current
        // button's position before SetSoundStateButton activates it, so the visible button stays
        // in place. The click sound is played only in the two cases that turn sound effects on,
        // after the flag has been written.
        try
        {
            var state = GetSoundState();

            switch (state)
            {
                case SoundState.MusicOn:
                    btnSound_SoundMusicOn.transform.position = btnSound_MusicOn.transform.position;
                    DataStoredOnDevice.GameData.MusicOn = true;
                    DataStoredOnDevice.GameData.SoundOn = true;
                    sFXController.PlaySFX(SFX.ButtonSoft);

                    // This reads as (!enabled) == true, so BGMusicOnOff is called here only when
                    // gameController is disabled. The same holds in the SoundOn case below.
                    if (!gameController.enabled == true)
                        bGMusicController.BGMusicOnOff();
                    break;
                case SoundState.SoundOn:
                    btnSound_MusicOn.transform.position = btnSound_SoundOn.transform.position;
                    DataStoredOnDevice.GameData.MusicOn = true;
                    DataStoredOnDevice.GameData.SoundOn = false;

                    if (!gameController.enabled == true)
                        bGMusicController.BGMusicOnOff();
                    break;
                case SoundState.SoundOff:
                    btnSound_SoundOn.transform.position = btnSound_SoundOff.transform.position;
                    DataStoredOnDevice.GameData.MusicOn = false;
                    DataStoredOnDevice.GameData.SoundOn = true;
                    sFXController.PlaySFX(SFX.ButtonSoft);

                    bGMusicController.BGMusicOnOff();
                    break;
                case SoundState.SoundMusicOn:
                    btnSound_SoundOff.transform.position = btnSound_SoundMusicOn.transform.position;
                    DataStoredOnDevice.GameData.MusicOn = false;
                    DataStoredOnDevice.GameData.SoundOn = false;

                    bGMusicController.BGMusicOnOff();
                    break;
            }

            // Order matters: the buttons are updated from the new flags first, then menuChilds is
            // rebuilt to include the newly active button, and only then does the spin begin in
            // Update.
            SetSoundStateButton();
            UpdateMenuButtonsforAnimation();

            soundChangeTime = 0;
            soundChanging = true;
        }
        catch (Exception e)
        {
            // This handler reports with the flag false, while the other handlers pass true.
            errorController.SubmitError("AC111:" + e.Message, false);
        }
    }

    /// <summary>
    /// Replaces menuChilds with a new list each call. The list holds the RectTransforms of active
    /// direct children in sibling order, and it checks activeSelf, not activeInHierarchy. With no
    /// active children the list is empty.
    /// </summary>
    public void UpdateMenuButtonsforAnimation()
    {
        animationController.menuChilds = new List<RectTransform>();

        for (int i = 0; i < menuButtonsParent.childCount; i++)
        {
            if (menuButtonsParent.GetChild(i).gameObject.activeSelf)
            {
                animationController.menuChilds.Add(menuButtonsParent.GetChild(i).gameObject.GetComponent<RectTransform>());
            }
        }
    }

    /// <summary>
    /// The click sound plays at once, and the stored flag is changed only after the coroutine's
    /// 0.2-second wait.
    /// </summary>
    public void GooglePlayOnOffToggle()
    {
        sFXController.PlaySFX(SFX.ButtonSoft);
        StartCoroutine(GooglePlayOnOffToggleDelay());
    }

    IEnumerator GooglePlayOnOffToggleDelay()
    {
        yield return new WaitForSeconds(0.2f);

        // Flips the stored flag and passes the new value to playStore.
        var isGooglePlaySign_in = DataStoredOnDevice.GameData.GooglePlayOn;
        isGooglePlaySign_in = !isGooglePlaySign_in;
        DataStoredOnDevice.GameData.GooglePlayOn = isGooglePlaySign_in;

        playStore.OnGooglePlayBtnClicked(isGooglePlaySign_in);

        // The pair is swapped here only if Authenticated already matches the new flag. Otherwise,
        // while the menu stays open, the per-frame check in SetGoogleButtonsWhenMenuOpen swaps the
        // buttons once Authenticated changes, and it rewrites the stored flag from Authenticated.
        if (btnGooglePlayOff.activeSelf && isGooglePlaySign_in && playStore.Authenticated)
        {
            btnGooglePlayOff.SetActive(false);
            btnGooglePlayOn.SetActive(true);

            btnGooglePlayOn.transform.position = btnGooglePlayOff.transform.position;
            DataStoredOnDevice.GameData.GooglePlayOn = true;

            UpdateMenuButtonsforAnimation();
        }

        if (btnGooglePlayOn.activeSelf && !isGooglePlaySign_in && !playStore.Authenticated)
        {
            btnGooglePlayOff.SetActive(true);
            btnGooglePlayOn.SetActive(false);

            btnGooglePlayOff.transform.position = btnGooglePlayOn.transform.position;
            DataStoredOnDevice.GameData.GooglePlayOn = false;

            UpdateMenuButtonsforAnimation();
        }
    }

    #endregion "Public Methods"
}

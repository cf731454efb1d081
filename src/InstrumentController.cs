/*
 * Runs the instrument picker: a scrolled strip of seven instruments, each with an icon and a
 * selection frame, and, except piano, a progress bar plus name and info panels. Start snaps the
 * scroller to the saved instrument. InitializePanel then paints every icon as selected, unselected
 * or locked from saved flags and levels played. A button handler calls GoToScroll, which arms a
 * 0.2 second slide that Update runs, and then a Select method that swaps sprites, saves the choice
 * and switches the music. StartInstrumentProgresses arms fill animations that Update also runs; a
 * full bar leads to a fade-and-grow unlock, a repaint and, for four instruments, a delayed world
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Controller;


/// <summary>
/// Holds all picker state in one component. lastInstrument keeps the icon visuals in step with the
/// saved instrument, and each locked instrument has a fill flag, an unlock flag and a target count
/// that Update reads on every frame.
/// </summary>
public class InstrumentController : MonoBehaviour
{
    /// <summary>
    /// These controller references are dereferenced without null checks throughout, so they must be
    /// assigned before Start runs.
    /// </summary>
    public AnimationController AnimationController;
    public MusicController MusicController;
    public SFXController SFXController;
    /// <summary>
    /// Receives BuyNonConsumable calls with the product ID constants it exposes as static fields.
    /// </summary>
    public IAP.Purchaser purchaser;
    /// <summary>
    /// Every catch block here reports the exception message through this, prefixed with a short
    /// code.
    /// </summary>
    public ErrorController errorController;
    
    /// <summary>
    /// Only SelectPanflute reads this: when the panel is active it ends the FingerGuide animation
    /// on it.
    /// </summary>
    public GameObject GuidePanel;

    /// <summary>
    /// Piano has no progress image or panels because nothing here ever treats it as locked.
    /// </summary>
    public Image PianoImage;
    public Image PianoSelectionImage;
    
    public Image PanFluteImage;
    /// <summary>
    /// The fill fraction shows progress toward unlocking. The same image is faded and enlarged
    /// during the unlock animation.
    /// </summary>
    public Image PanFluteProgressImage;
    public Image PanFluteSelectionImage;
    public GameObject PanFluteNamePanel;
    public GameObject PanFluteInfoPanel;
    /// <summary>
    /// The first flag marks the fill phase and the second marks the fade phase that follows it.
    /// panFluteProgress is the level count the fill runs toward. Each instrument below repeats this
    /// trio.
    /// </summary>
    private bool panFluteProgressAnimation;
    private bool panFluteUnlockAnimation;
    private int panFluteProgress;
    
    public Image SanturImage;
    public Image SanturProgressImage;
    public Image SanturSelectionImage;
    public GameObject SanturNamePanel;
    public GameObject SanturInfoPanel;
    private bool santurProgressAnimation;
    private bool santurUnlockAnimation;
    private int santurProgress;
    
    public Image BellsImage;
    public Image BellsProgressImage;
    public Image BellsSelectionImage;
    public GameObject BellsNamePanel;
    public GameObject BellsInfoPanel;
    private bool bellsProgressAnimation;
    private bool bellsUnlockAnimation;
    private int bellsProgress;
    
    public Image HangDrumImage;
    public Image HangDrumProgressImage;
    public Image HangDrumSelectionImage;
    public GameObject HangDrumNamePanel;
    public GameObject HangDrumInfoPanel;
    private bool hangDrumProgressAnimation;
    private bool hangDrumUnlockAnimation;
    private int hangDrumProgress;
    
    public Image WhistleImage;
    public Image WhistleProgressImage;
    public Image WhistleSelectionImage;
    public GameObject WhistleNamePanel;
    public GameObject WhistleInfoPanel;
    private bool whistleProgressAnimation;
    private bool whistleUnlockAnimation;
    private int whistleProgress;
    
    public Image GuitarImage;
    public Image GuitarProgressImage;
    public Image GuitarSelectionImage;
    public GameObject GuitarNamePanel;
    public GameObject GuitarInfoPanel;
    private bool guitarProgressAnimation;
    private bool guitarUnlockAnimation;
    private int guitarProgress;

    //Colors & Sprites
    public Sprite selectedInstrument;
    /// <summary>
    /// The selected and not-selected sprites go on the frame image behind each unlocked icon.
    /// </summary>
    public Sprite notSelectedInstrument;
    /// <summary>
    /// The two tint colours are used for unlocked icons. lockColor also acts as the lock marker:
    /// StartInstrumentProgresses compares each icon colour with it to decide which bars to animate.
    /// </summary>
    public Color selectedColor;
    public Color notSelectedColor;
    public Color lockColor;
    /// <summary>
    /// This is the scale added per second during the unlock fade. Alpha drops by 0.6 per second, so
    /// a fade from alpha 1 lasts about 1.67 s and the bar grows by about 1.17 in x and y.
    /// </summary>
    private float unlockAnimScaleSign = 0.7f;

    /// <summary>
    /// This is the instrument whose icon is currently drawn as selected. The Select methods
    /// deselect it after selecting the new one, and InitializePanel resets it from saved data.
    /// </summary>
    private Instrument lastInstrument;
    
    //Character Scroll
    public RectTransform scroller;                                      //Access scroller so that it can be scrolled
    /// <summary>
    /// These fields hold the slide state. The elapsed time runs up to autoScrollMaxTime seconds,
    /// and x moves from the start captured by GoToScroll to the destination.
    /// </summary>
    private bool autoScrolling;
    private float autoScrollTime;
    private float autoScrollMaxTime = 0.2f;
    private float autoScrollInitialX;
    private float autoScrollDestinationX;
    
    /// <summary>
    /// These are scroller local x positions that centre each instrument. Piano and pan flute share
    /// 495, and whistle and guitar share -495, so a slide between two members of a pair leaves the
    /// scroller where it is.
    /// </summary>
    private float pianoPosition = 495;
    private float panFlutePosition = 495;
    private float santurPosition = 300;
    private float bellsPosition = 20;
    private float hangDrumPosition = -250;
    private float whistlePosition = -495;
    private float guitarPosition = -495;
    
    /// <summary>
    /// The unlock thresholds are totals of levels played. Each one divided by LEVELS_PER_WORLD and
    /// rounded gives the number of worlds counted: santur 1, bells 3, hang drum 10, whistle 16,
    /// guitar 20. Pan flute always counts only world 1.
    /// </summary>
    [HideInInspector]
    public int PANFLUTE_LEVELS_TO_UNLOCK = 10;
    [HideInInspector]
    public int SANTUR_LEVELS_TO_UNLOCK = 50;
    [HideInInspector]
    public int BELLS_LEVELS_TO_UNLOCK = 150;
    [HideInInspector]
    public int HANGDRUM_LEVELS_TO_UNLOCK = 500;
    [HideInInspector]
    public int WHISTLE_LEVELS_TO_UNLOCK = 800;
    [HideInInspector]
    public int GUITAR_LEVELS_TO_UNLOCK = 1000;
    /// <summary>
    /// Start overwrites this with 50, so any Inspector value is discarded. The world counts used
    /// for each instrument depend on it.
    /// </summary>
    public int LEVELS_PER_WORLD;

    /// <summary>
    /// StartInstrumentProgresses sets this, and StartWorldAnimation reads it one second after an
    /// unlock finishes.
    /// </summary>
    private bool isUnlockNextWorld;

    /// <summary>
    /// The order matters. LEVELS_PER_WORLD must be 50 before InitializePanel, because the Update
    /// methods for the paid instruments divide by it to choose how many worlds to count.
    /// </summary>
    void Start()
    {
        LEVELS_PER_WORLD = 50;
        InitialPositionScroll();
        InitializePanel();
    }

    /// <summary>
    /// Every block below skips frames with deltaTime of 0.1 s or more. A long frame therefore
    /// neither jumps the slide nor the bars; it just does not advance them.
    /// </summary>
    void Update()
    {
        if (autoScrolling)
        {
            // protect from hanging when back from Game page
            if (Time.deltaTime < 0.1f)
            {
                // The elapsed time is clamped to autoScrollMaxTime on the last step, so the final
                // frame lands exactly on the destination and stops the slide.
                autoScrollTime += Time.deltaTime;
                if (autoScrollTime >= autoScrollMaxTime)
                {
                    autoScrollTime = autoScrollMaxTime;
                    autoScrolling = false;
                }

                // This is linear interpolation. Example: from 495 toward 20, at 0.1 s of 0.2 s, x
                // = 495 + 0.5 × (20 − 495) = 257.5.
                float x = autoScrollInitialX +
                          (autoScrollTime / autoScrollMaxTime) * (autoScrollDestinationX - autoScrollInitialX);
                scroller.localPosition = new Vector3(x, scroller.localPosition.y, scroller.localPosition.z);
            }
        }
        
        // The pan flute bar grows by one third per second, so empty to full takes three seconds.
        // Because the test is <=, filling stops only after the bar passes progress / 10. With 4
        // levels it stops just past 0.4, overshooting by at most one frame's step.
        if (panFluteProgressAnimation && Time.deltaTime < 0.1f)
        {
            // fill
            if (PanFluteProgressImage.fillAmount <= (float) panFluteProgress / (float) PANFLUTE_LEVELS_TO_UNLOCK)
            {
                PanFluteProgressImage.fillAmount += Time.deltaTime / 3;
            }
            else
            {
                panFluteProgressAnimation = false;
            }

            // Unlock
            if (PanFluteProgressImage.fillAmount >= 1)
            {
                // A full bar slides the strip to the pan flute, ends the fill, plays the success
                // sound and starts the unlock phase, all in the same frame.
                GoToScroll(Instrument.PanFlute);
                panFluteProgressAnimation = false;
                SFXController.PlaySFX(SFX.SuccessPanel);
                panFluteUnlockAnimation = true;
            }
            
            // This clears AnimationController's unlocking flag once neither phase is running. It
            // is only reached while the fill flag was set at the top of this block.
            if (!panFluteProgressAnimation && !panFluteUnlockAnimation)
                AnimationController.panFluteIsUnlocking = false;
        }

        // unlock Animation
        if (panFluteUnlockAnimation && Time.deltaTime < 0.1f)
        {
            // During the fade the colour is rebuilt from a Vector4 with white RGB, alpha drops by
            // 0.6 per second, and x and y scale grow by unlockAnimScaleSign per second until alpha
            // reaches zero.
            if (PanFluteProgressImage.color.a > 0)
            {
                PanFluteProgressImage.color = new Vector4(1, 1, 1,
                    PanFluteProgressImage.color.a - Time.deltaTime * 0.6f);
                PanFluteProgressImage.transform.localScale = new Vector3(
                    PanFluteProgressImage.transform.localScale.x + Time.deltaTime * unlockAnimScaleSign,
                    PanFluteProgressImage.transform.localScale.y + Time.deltaTime * unlockAnimScaleSign, 1);
            }
            else
            {
                // Once the fade is done, the panel is repainted from saved data, the unlock
                // description panel opens for the pan flute, and the unlocking flag is cleared.
                panFluteUnlockAnimation = false;
                InitializePanel();
                AnimationController.ShowUnlockDescPanel((int) Instrument.PanFlute);
                AnimationController.panFluteIsUnlocking = false;
            }
        }
        
        // The santur bar fills at a tenth per second (ten seconds for a full bar) toward
        // santurProgress / 50. santurProgress is not capped, so a count of 50 or more reaches 1
        // and unlocks.
        if (santurProgressAnimation && Time.deltaTime < 0.1f)
        {
            // fill
            if (SanturProgressImage.fillAmount <= (float) santurProgress / (float) SANTUR_LEVELS_TO_UNLOCK)
            {
                SanturProgressImage.fillAmount += Time.deltaTime / 10;
            }
            else
            {
                santurProgressAnimation = false;
            }

            // Unlock
            if (SanturProgressImage.fillAmount >= 1)
            {
                // This is the same hand-off as the pan flute: slide, stop filling, play the
                // success sound, begin the fade.
                GoToScroll(Instrument.Santur);
                santurProgressAnimation = false;
                SFXController.PlaySFX(SFX.SuccessPanel);
                santurUnlockAnimation = true;
            }
        }

        // unlock Animation
        if (santurUnlockAnimation && Time.deltaTime < 0.1f)
        {
            if (SanturProgressImage.color.a > 0)
            {
                SanturProgressImage.color = new Vector4(1, 1, 1,
                    SanturProgressImage.color.a - Time.deltaTime * 0.6f);
                SanturProgressImage.transform.localScale = new Vector3(
                    SanturProgressImage.transform.localScale.x + Time.deltaTime * unlockAnimScaleSign,
                    SanturProgressImage.transform.localScale.y + Time.deltaTime * unlockAnimScaleSign, 1);
            }
            else
            {
                // A finished santur fade only repaints. It opens no description panel and starts
                // no world animation.
                santurUnlockAnimation = false;
                InitializePanel();
            }
        }
        
        // The bells target is bellsProgress / 150. StartBellsProgressAnimation has already capped
        // any count other than exactly 150 below the threshold, so a partial count stops the bar
        // short of 1.
        if (bellsProgressAnimation && Time.deltaTime < 0.1f)
        {
            // fill
            if (BellsProgressImage.fillAmount <= (float) bellsProgress / (float) BELLS_LEVELS_TO_UNLOCK)
            {
                BellsProgressImage.fillAmount += Time.deltaTime / 10;
            }
            else
            {
                bellsProgressAnimation = false;
            }

            // Unlock
            if (BellsProgressImage.fillAmount >= 1)
            {
                // This branch is reached only when the fill passes 1, which needs an uncapped
                // target of exactly 150 levels.
                GoToScroll(Instrument.Bells);
                bellsProgressAnimation = false;
                SFXController.PlaySFX(SFX.SuccessPanel);
                bellsUnlockAnimation = true;
            }
        }

        // unlock Animation
        if (bellsUnlockAnimation && Time.deltaTime < 0.1f)
        {
            if (BellsProgressImage.color.a > 0)
            {
                BellsProgressImage.color = new Vector4(1, 1, 1,
                    BellsProgressImage.color.a - Time.deltaTime * 0.6f);
                BellsProgressImage.transform.localScale = new Vector3(
                    BellsProgressImage.transform.localScale.x + Time.deltaTime * unlockAnimScaleSign,
                    BellsProgressImage.transform.localScale.y + Time.deltaTime * unlockAnimScaleSign, 1);
            }
            else
            {
                // The coroutine waits one second before running the world animations, while the
                // repaint happens at once.
                bellsUnlockAnimation = false;
                StartCoroutine(StartWorldAnimation());
                InitializePanel();
            }
        }
        
        // The hang drum bar fills toward hangDrumProgress / 500 at a tenth per second. Example: a
        // capped target of 475 stops the bar just past 0.95.
        if (hangDrumProgressAnimation && Time.deltaTime < 0.1f)
        {
            // fill
            if (HangDrumProgressImage.fillAmount <= (float) hangDrumProgress / (float) HANGDRUM_LEVELS_TO_UNLOCK)
            {
                HangDrumProgressImage.fillAmount += Time.deltaTime / 10;
            }
            else
            {
                hangDrumProgressAnimation = false;
            }

            // Unlock
            if (HangDrumProgressImage.fillAmount >= 1)
            {
                GoToScroll(Instrument.HangDrum);
                hangDrumProgressAnimation = false;
                SFXController.PlaySFX(SFX.SuccessPanel);
                hangDrumUnlockAnimation = true;
            }
        }

        // unlock Animation
        if (hangDrumUnlockAnimation && Time.deltaTime < 0.1f)
        {
            if (HangDrumProgressImage.color.a > 0)
            {
                HangDrumProgressImage.color = new Vector4(1, 1, 1,
                    HangDrumProgressImage.color.a - Time.deltaTime * 0.6f);
                HangDrumProgressImage.transform.localScale = new Vector3(
                    HangDrumProgressImage.transform.localScale.x + Time.deltaTime * unlockAnimScaleSign,
                    HangDrumProgressImage.transform.localScale.y + Time.deltaTime * unlockAnimScaleSign, 1);
            }
            else
            {
                // This ends the fade like bells does: the world animation is queued and the panel
                // is repainted.
                hangDrumUnlockAnimation = false;
                StartCoroutine(StartWorldAnimation());
                InitializePanel();
            }
        }
        
        // The whistle bar fills toward whistleProgress / 800 at a tenth per second, with the same
        // cap rule as bells.
        if (whistleProgressAnimation && Time.deltaTime < 0.1f)
        {
            // fill
            if (WhistleProgressImage.fillAmount <= (float) whistleProgress / (float) WHISTLE_LEVELS_TO_UNLOCK)
            {
                WhistleProgressImage.fillAmount += Time.deltaTime / 10;
            }
            else
            {
                whistleProgressAnimation = false;
            }

            // Unlock
            if (WhistleProgressImage.fillAmount >= 1)
            {
                GoToScroll(Instrument.Whistle);
                whistleProgressAnimation = false;
                SFXController.PlaySFX(SFX.SuccessPanel);
                whistleUnlockAnimation = true;
            }
        }

        // unlock Animation
        if (whistleUnlockAnimation && Time.deltaTime < 0.1f)
        {
            if (WhistleProgressImage.color.a > 0)
            {
                WhistleProgressImage.color = new Vector4(1, 1, 1,
                    WhistleProgressImage.color.a - Time.deltaTime * 0.6f);
                WhistleProgressImage.transform.localScale = new Vector3(
                    WhistleProgressImage.transform.localScale.x + Time.deltaTime * unlockAnimScaleSign,
                    WhistleProgressImage.transform.localScale.y + Time.deltaTime * unlockAnimScaleSign, 1);
            }
            else
            {
                // This finishes the whistle unlock the same way as bells and hang drum.
                whistleUnlockAnimation = false;
                StartCoroutine(StartWorldAnimation());
                InitializePanel();
            }
        }
        
        // The guitar bar fills toward guitarProgress / 1000 at a tenth per second. It unlocks only
        // when the target is exactly 1000.
        if (guitarProgressAnimation && Time.deltaTime < 0.1f)
        {
            // fill
            if (GuitarProgressImage.fillAmount <= (float) guitarProgress / (float) GUITAR_LEVELS_TO_UNLOCK)
            {
                GuitarProgressImage.fillAmount += Time.deltaTime / 10;
            }
            else
            {
                guitarProgressAnimation = false;
            }

            // Unlock
            if (GuitarProgressImage.fillAmount >= 1)
            {
                GoToScroll(Instrument.Guitar);
                guitarProgressAnimation = false;
                SFXController.PlaySFX(SFX.SuccessPanel);
                guitarUnlockAnimation = true;
            }
        }

        // unlock Animation
        if (guitarUnlockAnimation && Time.deltaTime < 0.1f)
        {
            if (GuitarProgressImage.color.a > 0)
            {
                GuitarProgressImage.color = new Vector4(1, 1, 1,
                    GuitarProgressImage.color.a - Time.deltaTime * 0.6f);
                GuitarProgressImage.transform.localScale = new Vector3(
                    GuitarProgressImage.transform.localScale.x + Time.deltaTime * unlockAnimScaleSign,
                    GuitarProgressImage.transform.localScale.y + Time.deltaTime * unlockAnimScaleSign, 1);
            }
            else
            {
                // This finishes the guitar unlock: the world animation is queued and the panel is
                // repainted.
                guitarUnlockAnimation = false;
                StartCoroutine(StartWorldAnimation());
                InitializePanel();
            }
        }
    }

    /// <summary>
    /// Repaints all seven icons, passing true only for the saved instrument. Each Update method
    /// still draws a locked instrument as locked whatever flag it gets. A saved value that matches
    /// no case is drawn as piano, and lastInstrument becomes Piano, while the saved value itself
    /// stays unchanged.
    /// </summary>
    public void InitializePanel()
    {
        switch (DataStoredOnDevice.GameData.Instrument)
        {
            case (int) Instrument.Piano:
                UpdatePiano(true);
                UpdatePanFlute(false);
                UpdateSantur(false);
                UpdateBells(false);
                UpdateHangDrum(false);
                UpdateWhistle(false);
                UpdateGuitar(false);
                lastInstrument = Instrument.Piano;
                break;
            case (int) Instrument.Santur:
                UpdatePiano(false);
                UpdatePanFlute(false);
                UpdateSantur(true);
                UpdateBells(false);
                UpdateHangDrum(false);
                UpdateWhistle(false);
                UpdateGuitar(false);
                lastInstrument = Instrument.Santur;
                break;
            case (int) Instrument.PanFlute:
                UpdatePiano(false);
                UpdatePanFlute(true);
                UpdateSantur(false);
                UpdateBells(false);
                UpdateHangDrum(false);
                UpdateWhistle(false);
                UpdateGuitar(false);
                lastInstrument = Instrument.PanFlute;
                break;
            case (int) Instrument.Bells:
                UpdatePiano(false);
                UpdatePanFlute(false);
                UpdateSantur(false);
                UpdateBells(true);
                UpdateHangDrum(false);
                UpdateWhistle(false);
                UpdateGuitar(false);
                lastInstrument = Instrument.Bells;
                break;
            case (int) Instrument.HangDrum:
                UpdatePiano(false);
                UpdatePanFlute(false);
                UpdateSantur(false);
                UpdateBells(false);
                UpdateHangDrum(true);
                UpdateWhistle(false);
                UpdateGuitar(false);
                lastInstrument = Instrument.HangDrum;
                break;
            case (int) Instrument.Whistle:
                UpdatePiano(false);
                UpdatePanFlute(false);
                UpdateSantur(false);
                UpdateBells(false);
                UpdateHangDrum(false);
                UpdateWhistle(true);
                UpdateGuitar(false);
                lastInstrument = Instrument.Whistle;
                break;
            case (int) Instrument.Guitar:
                UpdatePiano(false);
                UpdatePanFlute(false);
                UpdateSantur(false);
                UpdateBells(false);
                UpdateHangDrum(false);
                UpdateWhistle(false);
                UpdateGuitar(true);
                lastInstrument = Instrument.Guitar;
                break;
            default:
                UpdatePiano(true);
                UpdatePanFlute(false);
                UpdateSantur(false);
                UpdateBells(false);
                UpdateHangDrum(false);
                UpdateWhistle(false);
                UpdateGuitar(false);
                lastInstrument = Instrument.Piano;
                break;
        }
    }

    /// <summary>
    /// Records the purchase. On a fresh purchase it selects the bells through the click handler
    /// with justPurchased true, so no click sound plays. A restore leaves the current choice alone.
    /// If a menu is open, the handler only closes it and nothing is selected. The details panel is
    /// hidden in both cases.
    /// </summary>
    public void Bought_Bells(bool isRestore)
    {
        try
        {
            DataStoredOnDevice.GameData.BoughtBells = true;
            if (!isRestore)
            {
                On_BtnBells_Clicked(true); 
            }
            AnimationController.HideInstrumentDetailsPanel(isSoftSound:false);
        }
        catch (System.Exception e)
        {
           
            errorController.SubmitError("IC206:" + e.Message, false);
        }
    }   
    /// <summary>
    /// Follows the same pattern as Bought_Bells for the hang drum: set the flag, select unless
    /// restoring, hide the details panel, and report any exception.
    /// </summary>
    public void Bought_HangDrum(bool isRestore)
    {
        try
        {
            DataStoredOnDevice.GameData.BoughtHangDrum = true;
            if (!isRestore)
            {
                On_BtnHangDrum_Clicked(true);
            }
            AnimationController.HideInstrumentDetailsPanel(isSoftSound:false);
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC207:" + e.Message, false);
        }
    }   
    /// <summary>
    /// Applies the Bought_Bells pattern to the whistle.
    /// </summary>
    public void Bought_Whistle(bool isRestore)
    {
        try
        {
            DataStoredOnDevice.GameData.BoughtWhistle = true;
            if (!isRestore)
            {
                On_BtnWhistle_Clicked(true);
            }
            AnimationController.HideInstrumentDetailsPanel(isSoftSound:false);
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC208:" + e.Message, false);
        }
    }   
    /// <summary>
    /// Applies the Bought_Bells pattern to the guitar.
    /// </summary>
    public void Bought_Guitar(bool isRestore)
    {
        try
        {
            DataStoredOnDevice.GameData.BoughtGuitar = true;
            if (!isRestore)
            {
                On_BtnGuitar_Clicked(true);
            }
            AnimationController.HideInstrumentDetailsPanel(isSoftSound:false);
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC209:" + e.Message, false);
        }
    }   

    #region SELECT INSTRUMENT

    

    /// <summary>
    /// An open menu swallows the tap: it is closed and neither the slide nor the selection happens.
    /// Every handler below starts with the same guard.
    /// </summary>
    public void On_BtnPiano_Clicked()
    {
        if( AnimationController.isMenuOpen)
        {
            AnimationController.CloseMenu();
            return;
        }
        GoToScroll(Instrument.Piano);
        SelectPiano();
    }

    /// <summary>
    /// Pan flute has no purchase path here, so the handler records nothing in PlayerPrefs and
    /// always passes false.
    /// </summary>
    public void On_BtnPanFlute_Clicked()
    {
        if (AnimationController.isMenuOpen)
        {
            AnimationController.CloseMenu();
            return;
        }
        GoToScroll(Instrument.PanFlute);
        SelectPanflute(false);
    }
    
    /// <summary>
    /// Unlike the four handlers after it, this one does not write the PlayerPrefs key that the buy
    /// button reads.
    /// </summary>
    public void On_BtnSantur_Clicked(bool justPurchased)
    {
        if (AnimationController.isMenuOpen)
        {
            AnimationController.CloseMenu();
            return;
        }
        GoToScroll(Instrument.Santur);
        SelectSantur(justPurchased);
    }
    public void On_BtnBells_Clicked(bool justPurchased)
    {
        if (AnimationController.isMenuOpen)
        {
            AnimationController.CloseMenu();
            return;
        }
        // The tapped paid instrument is saved under this key before selection. If it is locked,
        // the details panel opens, and On_Click_BuyInstrument later reads the same key. The key
        // string must match exactly in both places.
        PlayerPrefs.SetInt("on_which_intrument_clicked_for_buy", (int) Instrument.Bells);
        GoToScroll(Instrument.Bells);
        SelectBells(justPurchased);
    }
    public void On_BtnHangDrum_Clicked(bool justPurchased)
    {
        if (AnimationController.isMenuOpen)
        {
            AnimationController.CloseMenu();
            return;
        }
        PlayerPrefs.SetInt("on_which_intrument_clicked_for_buy", (int) Instrument.HangDrum);
        GoToScroll(Instrument.HangDrum);
        SelectHangDrum(justPurchased);
    }
    public void On_BtnWhistle_Clicked(bool justPurchased)
    {
        if (AnimationController.isMenuOpen)
        {
            AnimationController.CloseMenu();
            return;
        }
        PlayerPrefs.SetInt("on_which_intrument_clicked_for_buy", (int) Instrument.Whistle);
        GoToScroll(Instrument.Whistle);
        SelectWhistle(justPurchased);
    }
    public void On_BtnGuitar_Clicked(bool justPurchased)
    {
        if (AnimationController.isMenuOpen)
        {
            AnimationController.CloseMenu();
            return;
        }
        PlayerPrefs.SetInt("on_which_intrument_clicked_for_buy", (int) Instrument.Guitar);
        GoToScroll(Instrument.Guitar);
        SelectGuitar(justPurchased);
    }
    
    /// <summary>
    /// Plays the click sound straight away, then reads the remembered instrument, with a fallback
    /// of 0 when no key has been written.
    /// </summary>
    public void On_Click_BuyInstrument()
    {
        SFXController.PlaySFX(SFX.ButtonSoft);
        StartCoroutine(On_Click_BuyInstrument_Delay(PlayerPrefs.GetInt("on_which_intrument_clicked_for_buy", 0)));
    }

    /// <summary>
    /// After a 0.2 s wait, this maps the instrument value to its product ID. A value that matches
    /// none of the four cases starts no purchase.
    /// </summary>
    private IEnumerator On_Click_BuyInstrument_Delay(int instrument)
    {
        yield return new WaitForSeconds(0.2f); 
        switch (instrument)
        {
            case (int) Instrument.Bells:
                purchaser.BuyNonConsumable(IAP.Purchaser.Bells_ProductIDNonConsumable);
                break;
            case (int) Instrument.HangDrum:
                purchaser.BuyNonConsumable(IAP.Purchaser.HangDrum_ProductIDNonConsumable);
                break;
            case (int) Instrument.Whistle:
                purchaser.BuyNonConsumable(IAP.Purchaser.Whistle_ProductIDNonConsumable);
                break;
            case (int) Instrument.Guitar:
                purchaser.BuyNonConsumable(IAP.Purchaser.Guitar_ProductIDNonConsumable);
                break;
        }
    }

    #endregion
    
    #region New Instrument Selection

    /// <summary>
    /// Besides the tint and frame sprite, this empties the progress bar and shows the name panel
    /// instead of the info panel, because an unlocked instrument no longer shows progress. An
    /// instrument value not listed changes nothing.
    /// </summary>
    public void SetSpritesforSelectInstrument(Instrument instrument)
    {
        switch(instrument)
        {
            case Instrument.Piano:
                PianoImage.color = selectedColor;
                PianoSelectionImage.sprite = selectedInstrument;
                break;
            case Instrument.Santur:
                SanturProgressImage.fillAmount = 0;
                SanturImage.color = selectedColor;
                SanturSelectionImage.sprite = selectedInstrument;
                SanturInfoPanel.SetActive(false);
                SanturNamePanel.SetActive(true);
                break;
            case Instrument.PanFlute:
                PanFluteProgressImage.fillAmount = 0;
                PanFluteImage.color = selectedColor;
                PanFluteSelectionImage.sprite = selectedInstrument;
                PanFluteInfoPanel.SetActive(false);
                PanFluteNamePanel.SetActive(true);
                break;
            case Instrument.Bells:
                BellsProgressImage.fillAmount = 0;
                BellsImage.color = selectedColor;
                BellsSelectionImage.sprite = selectedInstrument;
                BellsInfoPanel.SetActive(false);
                BellsNamePanel.SetActive(true);
                break;
            case Instrument.HangDrum:
                HangDrumProgressImage.fillAmount = 0;
                HangDrumImage.color = selectedColor;
                HangDrumSelectionImage.sprite = selectedInstrument;
                HangDrumInfoPanel.SetActive(false);
                HangDrumNamePanel.SetActive(true);
                break;
            case Instrument.Whistle:
                WhistleProgressImage.fillAmount = 0;
                WhistleImage.color = selectedColor;
                WhistleSelectionImage.sprite = selectedInstrument;
                WhistleInfoPanel.SetActive(false);
                WhistleNamePanel.SetActive(true);
                break;
            case Instrument.Guitar:
                GuitarProgressImage.fillAmount = 0;
                GuitarImage.color = selectedColor;
                GuitarSelectionImage.sprite = selectedInstrument;
                GuitarInfoPanel.SetActive(false);
                GuitarNamePanel.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// This mirrors the select method with the not-selected tint and sprite, and it also clears the
    /// bar and shows the name panel. Callers pass only unlocked instruments or lastInstrument.
    /// </summary>
    public void SetSpritesforRemoveSelectInstrument(Instrument instrument)
    {
        switch(instrument)
        {
            case Instrument.Piano:
                PianoImage.color = notSelectedColor;
                PianoSelectionImage.sprite = notSelectedInstrument;
                break;
            case Instrument.Santur:
                SanturProgressImage.fillAmount = 0;
                SanturImage.color = notSelectedColor;
                SanturSelectionImage.sprite = notSelectedInstrument;
                SanturInfoPanel.SetActive(false);
                SanturNamePanel.SetActive(true);
                break;
            case Instrument.PanFlute:
                PanFluteProgressImage.fillAmount = 0;
                PanFluteImage.color = notSelectedColor;
                PanFluteSelectionImage.sprite = notSelectedInstrument;
                PanFluteInfoPanel.SetActive(false);
                PanFluteNamePanel.SetActive(true);
                break;
            case Instrument.Bells:
                BellsProgressImage.fillAmount = 0;
                BellsImage.color = notSelectedColor;
                BellsSelectionImage.sprite = notSelectedInstrument;
                BellsInfoPanel.SetActive(false);
                BellsNamePanel.SetActive(true);
                break;
            case Instrument.HangDrum:
                HangDrumProgressImage.fillAmount = 0;
                HangDrumImage.color = notSelectedColor;
                HangDrumSelectionImage.sprite = notSelectedInstrument;
                HangDrumInfoPanel.SetActive(false);
                HangDrumNamePanel.SetActive(true);
                break;
            case Instrument.Whistle:
                WhistleProgressImage.fillAmount = 0;
                WhistleImage.color = notSelectedColor;
                WhistleSelectionImage.sprite = notSelectedInstrument;
                WhistleInfoPanel.SetActive(false);
                WhistleNamePanel.SetActive(true);
                break;
            case Instrument.Guitar:
                GuitarProgressImage.fillAmount = 0;
                GuitarImage.color = notSelectedColor;
                GuitarSelectionImage.sprite = notSelectedInstrument;
                GuitarInfoPanel.SetActive(false);
                GuitarNamePanel.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Piano skips any unlock check and is always drawn as unlocked.
    /// </summary>
    private void UpdatePiano(bool selected)
    {
        if (selected)
        {
            SetSpritesforSelectInstrument(Instrument.Piano);
        }
        else
        {
            SetSpritesforRemoveSelectInstrument(Instrument.Piano);
        }
    }

    /// <summary>
    /// An unlocked pan flute gets select or deselect visuals. A locked one gets lock visuals and a
    /// bar driven only by world 1 levels against 10.
    /// </summary>
    private void UpdatePanFlute(bool selected)
    {
        if (HasPanFlute())
        {
            if (selected)
            {
                SetSpritesforSelectInstrument(Instrument.PanFlute);
            }
            else
            {
                SetSpritesforRemoveSelectInstrument(Instrument.PanFlute);
            }
        }
        else
        {
            // A locked icon takes lockColor, which StartInstrumentProgresses later tests, and the
            // info panel replaces the name panel.
            PanFluteImage.color = lockColor;
            PanFluteInfoPanel.SetActive(true);
            PanFluteNamePanel.SetActive(false);
            // The pan flute bar is only ever empty or full, with no partial fill.
            PanFluteProgressImage.fillAmount = CalculateLevelsPlayedUntil(1) < PANFLUTE_LEVELS_TO_UNLOCK ? 0 : 1;
        }
    }

    /// <summary>
    /// Counts levels in round(50 / 50) = 1 world and divides by 50. Examples: 30 levels gives 0.6;
    /// 49 gives 0.98, capped to 0.95; 50 or more gives 1. The cap stops a locked bar from looking
    /// complete.
    /// </summary>
    private void UpdateSantur(bool selected)
    {
        if (HasSantur())
        {
            if (selected)
            {
                SetSpritesforSelectInstrument(Instrument.Santur);
            }
            else
            {
                SetSpritesforRemoveSelectInstrument(Instrument.Santur);
            }
        }
        else
        {
            SanturImage.color = lockColor;
            SanturInfoPanel.SetActive(true);
            SanturNamePanel.SetActive(false);
            var progress = (float) CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)SANTUR_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) / (float) SANTUR_LEVELS_TO_UNLOCK;
            if (progress < 1)
                SanturProgressImage.fillAmount = Mathf.Min(0.95f, progress);

            else
                SanturProgressImage.fillAmount = 1;
        }
    }
    
    /// <summary>
    /// Counts levels in round(150 / 50) = 3 worlds against 150. Example: 120 levels gives a fill of
    /// 0.8, and 145 is capped at 0.95.
    /// </summary>
    private void UpdateBells(bool selected)
    {
        if (HasBells())
        {
            if (selected)
            {
                SetSpritesforSelectInstrument(Instrument.Bells);
            }
            else
            {
                SetSpritesforRemoveSelectInstrument(Instrument.Bells);
            }
        }
        else
        {
            BellsImage.color = lockColor;
            BellsInfoPanel.SetActive(true);
            BellsNamePanel.SetActive(false);
            var progress = (float) CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)BELLS_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) / (float) BELLS_LEVELS_TO_UNLOCK;
            if (progress < 1)
                BellsProgressImage.fillAmount = Mathf.Min(0.95f, progress);

            else
                BellsProgressImage.fillAmount = 1;
        }
    }
    
    /// <summary>
    /// Counts levels in round(500 / 50) = 10 worlds against 500. Example: 490 levels is 0.98, so
    /// the bar shows 0.95.
    /// </summary>
    private void UpdateHangDrum(bool selected)
    {
        if (HasHangDrum())
        {
            if (selected)
            {
                SetSpritesforSelectInstrument(Instrument.HangDrum);
            }
            else
            {
                SetSpritesforRemoveSelectInstrument(Instrument.HangDrum);
            }
        }
        else
        {
            HangDrumImage.color = lockColor;
            HangDrumInfoPanel.SetActive(true);
            HangDrumNamePanel.SetActive(false);
            var progress = (float) CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)HANGDRUM_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) / (float) HANGDRUM_LEVELS_TO_UNLOCK;
            if (progress < 1)
                HangDrumProgressImage.fillAmount = Mathf.Min(0.95f, progress);

            else
                HangDrumProgressImage.fillAmount = 1;
        }
    }
    
    /// <summary>
    /// Counts levels in round(800 / 50) = 16 worlds against 800, with the same 0.95 cap below a
    /// full count.
    /// </summary>
    private void UpdateWhistle(bool selected)
    {
        if (HasWhistle())
        {
            if (selected)
            {
                SetSpritesforSelectInstrument(Instrument.Whistle);
            }
            else
            {
                SetSpritesforRemoveSelectInstrument(Instrument.Whistle);
            }
        }
        else
        {
            WhistleImage.color = lockColor;
            WhistleInfoPanel.SetActive(true);
            WhistleNamePanel.SetActive(false);
            var progress = (float) CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)WHISTLE_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) / (float) WHISTLE_LEVELS_TO_UNLOCK;
            if (progress < 1)
                WhistleProgressImage.fillAmount = Mathf.Min(0.95f, progress);

            else
                WhistleProgressImage.fillAmount = 1;
        }
    }
    
    /// <summary>
    /// Counts levels in round(1000 / 50) = 20 worlds against 1000. This is the most worlds any
    /// caller asks for, still inside the 24-world range CalculateLevelsPlayedUntil accepts.
    /// </summary>
    private void UpdateGuitar(bool selected)
    {
        if (HasGuitar())
        {
            if (selected)
            {
                SetSpritesforSelectInstrument(Instrument.Guitar);
            }
            else
            {
                SetSpritesforRemoveSelectInstrument(Instrument.Guitar);
            }
        }
        else
        {
            GuitarImage.color = lockColor;
            GuitarInfoPanel.SetActive(true);
            GuitarNamePanel.SetActive(false);
            var progress = (float) CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)GUITAR_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) / (float) GUITAR_LEVELS_TO_UNLOCK;
            if (progress < 1)
                GuitarProgressImage.fillAmount = Mathf.Min(0.95f, progress);

            else
                GuitarProgressImage.fillAmount = 1;
        }
    }
    
    #endregion


    /// <summary>
    /// Unlocked by 10 levels counted in world 1 or by either account flag. Pan flute has no
    /// purchase flag.
    /// </summary>
    public bool HasPanFlute()
    {
        return CalculateLevelsPlayedUntil(1) >= PANFLUTE_LEVELS_TO_UNLOCK ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    /// <summary>
    /// World 1 is passed directly here, which matches the round(50 / 50) used in UpdateSantur only
    /// while LEVELS_PER_WORLD is 50.
    /// </summary>
    public bool HasSantur()
    {
        return CalculateLevelsPlayedUntil(1) >= SANTUR_LEVELS_TO_UNLOCK ||
               DataStoredOnDevice.GameData.BoughtSantur ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }
    /// <summary>
    /// Unlocked by 150 levels over the first three worlds, by a bought bells flag, or by either
    /// account flag.
    /// </summary>
    public bool HasBells()
    {
        return CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)BELLS_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) >= BELLS_LEVELS_TO_UNLOCK ||
               DataStoredOnDevice.GameData.BoughtBells ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    /// <summary>
    /// Same rule with 500 levels over ten worlds or the hang drum purchase flag.
    /// </summary>
    public bool HasHangDrum()
    {
        return CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)HANGDRUM_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) >= HANGDRUM_LEVELS_TO_UNLOCK ||
               DataStoredOnDevice.GameData.BoughtHangDrum ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    /// <summary>
    /// Same rule with 800 levels over sixteen worlds or the whistle purchase flag.
    /// </summary>
    public bool HasWhistle()
    {
        return CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)WHISTLE_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) >= WHISTLE_LEVELS_TO_UNLOCK ||
               DataStoredOnDevice.GameData.BoughtWhistle ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    /// <summary>
    /// Same rule with 1000 levels over twenty worlds or the guitar purchase flag.
    /// </summary>
    public bool HasGuitar()
    {
        return CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)GUITAR_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)) >= GUITAR_LEVELS_TO_UNLOCK ||
               DataStoredOnDevice.GameData.BoughtGuitar ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }



    /// <summary>
    /// These Special variants ignore levels played and return true only for a purchase or an
    /// account flag. Pan flute has no purchase flag, so only the account flags count for it.
    /// </summary>
    public bool HasPanFluteSpecial()
    {
        return DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    public bool HasSanturSpecial()
    {
        return DataStoredOnDevice.GameData.BoughtSantur || 
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }
    public bool HasBellsSpecial()
    {
        return DataStoredOnDevice.GameData.BoughtBells ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    public bool HasHangDrumSpecial()
    {
        return DataStoredOnDevice.GameData.BoughtHangDrum ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    public bool HasWhistleSpecial()
    {
        return DataStoredOnDevice.GameData.BoughtWhistle ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }    
    public bool HasGuitarSpecial()
    {
        return DataStoredOnDevice.GameData.BoughtGuitar ||
               DataStoredOnDevice.GameData.IsVIP || DataStoredOnDevice.GameData.IsNBO;
    }
    
    
    /// <summary>
    /// The early return matters. The new icon is selected before lastInstrument is deselected, so
    /// reselecting the same instrument would undo its own highlight. After the visuals, the choice
    /// is saved and then the music is switched.
    /// </summary>
    private void SelectPiano()
    {
        try
        {
            if (lastInstrument == Instrument.Piano)
            {
                return;
            }
            
            SFXController.PlaySFX(SFX.ButtonSoft);
            SetSpritesforSelectInstrument(Instrument.Piano);
            SetSpritesforRemoveSelectInstrument(lastInstrument);
            lastInstrument = Instrument.Piano;
            DataStoredOnDevice.GameData.Instrument = (int) Instrument.Piano;
            MusicController.SwitchInstrument(Instrument.Piano);
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC104:" + e.Message, true);
        }
    }
    
    /// <summary>
    /// The guide animation ends before the already-selected check, so even tapping the selected pan
    /// flute stops it. justUnlocked only suppresses the click sound.
    /// </summary>
    private void SelectPanflute(bool justUnlocked)
    {
        try
        {
            if (HasPanFlute())
            {
                if (GuidePanel.activeSelf)
                {
                    GuidePanel.GetComponent<FingerGuide>().EndAnim();
                }
                
                if (lastInstrument == Instrument.PanFlute)
                {
                    return;
                }
                
                if (!justUnlocked)
                {
                    SFXController.PlaySFX(SFX.ButtonSoft);
                }
                SetSpritesforSelectInstrument(Instrument.PanFlute);
                SetSpritesforRemoveSelectInstrument(lastInstrument);
                lastInstrument = Instrument.PanFlute;
                DataStoredOnDevice.GameData.Instrument = (int) Instrument.PanFlute;
                MusicController.SwitchInstrument(Instrument.PanFlute);
            }
            else
            {
                // A locked instrument plays the locked sound and opens its details panel instead
                // of being selected.
                SFXController.PlaySFX(SFX.ChapterLocked);
                AnimationController.ShowInstrumentDetailsPanel(Instrument.PanFlute);
            }
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC102:" + e.Message, true);
        }
    }
    
    /// <summary>
    /// Follows the same flow as the pan flute without the guide check: return if already selected,
    /// select, deselect the previous one, save, switch music. When locked, it shows the details
    /// panel instead.
    /// </summary>
    private void SelectSantur(bool justUnlocked)
    {
        try
        {
            if (HasSantur())
            {
                if (lastInstrument == Instrument.Santur)
                {
                    return;
                }
                
                if (!justUnlocked)
                {
                    SFXController.PlaySFX(SFX.ButtonSoft);
                }

                
                SetSpritesforSelectInstrument(Instrument.Santur);
                SetSpritesforRemoveSelectInstrument(lastInstrument);
                lastInstrument = Instrument.Santur;
                DataStoredOnDevice.GameData.Instrument = (int) Instrument.Santur;
                MusicController.SwitchInstrument(Instrument.Santur);

            }
            else
            {
                SFXController.PlaySFX(SFX.ChapterLocked);
                AnimationController.ShowInstrumentDetailsPanel(Instrument.Santur);
            }
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC103:" + e.Message, true);
        }
    }

    
    /// <summary>
    /// After a purchase, Bought_Bells reaches this with justUnlocked true, so the selection happens
    /// silently.
    /// </summary>
    private void SelectBells(bool justUnlocked)
    {
        try
        {
            if (HasBells())
            {
                if (lastInstrument == Instrument.Bells)
                {
                    return;
                }
                
                if (!justUnlocked)
                {
                    SFXController.PlaySFX(SFX.ButtonSoft);
                }

                
                SetSpritesforSelectInstrument(Instrument.Bells);
                SetSpritesforRemoveSelectInstrument(lastInstrument);
                lastInstrument = Instrument.Bells;
                DataStoredOnDevice.GameData.Instrument = (int) Instrument.Bells;
                MusicController.SwitchInstrument(Instrument.Bells);
            }
            else
            {
                SFXController.PlaySFX(SFX.ChapterLocked);
                AnimationController.ShowInstrumentDetailsPanel(Instrument.Bells);
            }
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC104:" + e.Message, true);
        }
    }
    
    /// <summary>
    /// Same selection flow for the hang drum, which Bought_HangDrum also reaches with justUnlocked
    /// true.
    /// </summary>
    private void SelectHangDrum(bool justUnlocked)
    {
        try
        {
            if (HasHangDrum())
            {
                if (lastInstrument == Instrument.HangDrum)
                {
                    return;
                }
                
                if (!justUnlocked)
                {
                    SFXController.PlaySFX(SFX.ButtonSoft);
                }

                
                SetSpritesforSelectInstrument(Instrument.HangDrum);
                SetSpritesforRemoveSelectInstrument(lastInstrument);
                lastInstrument = Instrument.HangDrum;
                DataStoredOnDevice.GameData.Instrument = (int) Instrument.HangDrum;
                MusicController.SwitchInstrument(Instrument.HangDrum);
            }
            else
            {
                 SFXController.PlaySFX(SFX.ChapterLocked);
                AnimationController.ShowInstrumentDetailsPanel(Instrument.HangDrum);
            }
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC105:" + e.Message, true);
        }
    }
    
    /// <summary>
    /// Same selection flow for the whistle. A locked whistle opens the details panel, whose buy
    /// button uses the key saved in On_BtnWhistle_Clicked.
    /// </summary>
    private void SelectWhistle(bool justUnlocked)
    {
        try
        {
            if (HasWhistle())
            {
                if (lastInstrument == Instrument.Whistle)
                {
                    return;
                }
                
                if (!justUnlocked)
                {
                    SFXController.PlaySFX(SFX.ButtonSoft);
                }

                
                SetSpritesforSelectInstrument(Instrument.Whistle);
                SetSpritesforRemoveSelectInstrument(lastInstrument);
                lastInstrument = Instrument.Whistle;
                DataStoredOnDevice.GameData.Instrument = (int) Instrument.Whistle;
                MusicController.SwitchInstrument(Instrument.Whistle);
            }
            else
            {
                SFXController.PlaySFX(SFX.ChapterLocked);
                AnimationController.ShowInstrumentDetailsPanel(Instrument.Whistle);
            }
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC106:" + e.Message, true);
        }
    }
    
    /// <summary>
    /// Same selection flow for the guitar, gated by HasGuitar's 1000-level, purchase or
    /// account-flag check.
    /// </summary>
    private void SelectGuitar(bool justUnlocked)
    {
        try
        {
            if (HasGuitar())
            {
                if (lastInstrument == Instrument.Guitar)
                {
                    return;
                }
                
                if (!justUnlocked)
                {
                    SFXController.PlaySFX(SFX.ButtonSoft);
                }

                
                SetSpritesforSelectInstrument(Instrument.Guitar);
                SetSpritesforRemoveSelectInstrument(lastInstrument);
                lastInstrument = Instrument.Guitar;
                DataStoredOnDevice.GameData.Instrument = (int) Instrument.Guitar;
                MusicController.SwitchInstrument(Instrument.Guitar);
            }
            else
            {
                SFXController.PlaySFX(SFX.ChapterLocked);
                AnimationController.ShowInstrumentDetailsPanel(Instrument.Guitar);
            }
        }
        catch (System.Exception e)
        {
            errorController.SubmitError("IC107:" + e.Message, true);
        }
    }
    
    /// <summary>
    /// Waits 0.2 s, then starts the santur purchase, the same delay On_Click_BuyInstrument_Delay
    /// uses.
    /// </summary>
    private IEnumerator OnBtnBuySanturDelay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.Santur_ProductIDNonConsumable); 
    }

    /// <summary>
    /// isUnlockNextWorld is read after the one-second wait, so a StartInstrumentProgresses call
    /// within that second changes what is passed. The line animation index is WorldProgress − 1;
    /// for example, a WorldProgress of 4 animates index 3.
    /// </summary>
    private IEnumerator StartWorldAnimation()
    {
        yield return new WaitForSeconds(1f); 

        AnimationController.WorldController.GetComponent<WorldController>().GoToNextWorldAnimations(isUnlockNextWorld);
        AnimationController.newHomeController.StartWorldLineAnimation(DataStoredOnDevice.GameData.WorldProgress - 1, isUnlockNextWorld);
    }

    /// <summary>
    /// Raises AnimationController.panFluteIsUnlocking, which Update clears when both phases end.
    /// The count is stored uncapped, so 10 or more levels fills and unlocks.
    /// </summary>
    public void StartPanFluteProgressAnimation(int prog)
    {
        AnimationController.panFluteIsUnlocking = true;
        panFluteProgressAnimation = true;
        panFluteProgress = prog;
    }

    /// <summary>
    /// No cap is applied, so the bar's end point is simply prog / 50.
    /// </summary>
    public void StartSanturProgressAnimation(int prog)
    {
        santurProgressAnimation = true;
        santurProgress = prog;
    }
    
    /// <summary>
    /// Only a count exactly equal to 150 passes through uncapped. Any other value is limited to 95%
    /// of the threshold rounded to an int, which keeps the bar below 1 and so prevents the unlock
    /// phase.
    /// </summary>
    public void StartBellsProgressAnimation(int prog)
    {
        if (prog == BELLS_LEVELS_TO_UNLOCK)
        {
            bellsProgress = prog;
        }
        else
        {
            bellsProgress = System.Math.Min(prog, Mathf.RoundToInt(0.95f * BELLS_LEVELS_TO_UNLOCK));
        }
        bellsProgressAnimation = true;
    }
    
    /// <summary>
    /// Example with a threshold of 500 and a cap of round(475) = 475: 480 becomes 475, 500 stays
    /// 500, and 520 also becomes 475.
    /// </summary>
    public void StartHangDrumProgressAnimation(int prog)
    {
        if (prog == HANGDRUM_LEVELS_TO_UNLOCK)
        {
            hangDrumProgress = prog;
        }
        else
        {
            hangDrumProgress = System.Math.Min(prog, Mathf.RoundToInt(0.95f * HANGDRUM_LEVELS_TO_UNLOCK));
        }
        hangDrumProgressAnimation = true;
    }
    
    /// <summary>
    /// The cap is round(0.95 × 800) = 760 unless prog is exactly 800.
    /// </summary>
    public void StartWhistleProgressAnimation(int prog)
    {
        if (prog == WHISTLE_LEVELS_TO_UNLOCK)
        {
            whistleProgress = prog;
        }
        else
        {
            whistleProgress = System.Math.Min(prog, Mathf.RoundToInt(0.95f * WHISTLE_LEVELS_TO_UNLOCK));
        }
        whistleProgressAnimation = true;
    }
    
    /// <summary>
    /// The cap is round(0.95 × 1000) = 950 unless prog is exactly 1000.
    /// </summary>
    public void StartGuitarProgressAnimation(int prog)
    {
        if (prog == GUITAR_LEVELS_TO_UNLOCK)
        {
            guitarProgress = prog;
        }
        else
        {
            guitarProgress = System.Math.Min(prog, Mathf.RoundToInt(0.95f * GUITAR_LEVELS_TO_UNLOCK));
        }
        guitarProgressAnimation = true;
    }


    

    /// <summary>
    /// Captures the current x as the start, resets the clock and arms the slide that Update runs.
    /// An instrument value not listed keeps the previous destination.
    /// </summary>
    private void GoToScroll(Instrument selectedInstrument)
    {
        switch (selectedInstrument)
        {
            case Instrument.Piano:
                autoScrollDestinationX = pianoPosition;
                break;
            case Instrument.Santur:
                autoScrollDestinationX = santurPosition;
                break;
            case Instrument.PanFlute:
                autoScrollDestinationX = panFlutePosition;
                break;
            case Instrument.Bells:
                autoScrollDestinationX = bellsPosition;
                break;
            case Instrument.HangDrum:
                autoScrollDestinationX = hangDrumPosition;
                break;
            case Instrument.Whistle:
                autoScrollDestinationX = whistlePosition;
                break;
            case Instrument.Guitar:
                autoScrollDestinationX = guitarPosition;
                break;
        }

        autoScrollInitialX = scroller.localPosition.x;
        autoScrollTime = 0f;
        autoScrolling = true;
    }


    /// <summary>
    /// Places the strip instantly, with no animation, at the saved instrument's position. Unknown
    /// values fall back to the piano position, as InitializePanel does.
    /// </summary>
    private void InitialPositionScroll()
    {
        Debug.Log("GameData.Instrument: " + DataStoredOnDevice.GameData.Instrument);
        switch (DataStoredOnDevice.GameData.Instrument)
        {
            case (int)Instrument.Piano:
                scroller.localPosition = new Vector3(pianoPosition, scroller.localPosition.y, scroller.localPosition.z);
                break;

            case (int)Instrument.Santur:
                scroller.localPosition = new Vector3(santurPosition, scroller.localPosition.y, scroller.localPosition.z);
                break;

            case (int)Instrument.PanFlute:
                scroller.localPosition = new Vector3(panFlutePosition, scroller.localPosition.y, scroller.localPosition.z);
                break;

            case (int)Instrument.Bells:
                scroller.localPosition = new Vector3(bellsPosition, scroller.localPosition.y, scroller.localPosition.z);
                break;
            case (int)Instrument.HangDrum:
                scroller.localPosition = new Vector3(hangDrumPosition, scroller.localPosition.y, scroller.localPosition.z);
                break;
            case (int)Instrument.Whistle:
                scroller.localPosition = new Vector3(whistlePosition, scroller.localPosition.y, scroller.localPosition.z);
                break;
            case (int)Instrument.Guitar:
                scroller.localPosition = new Vector3(guitarPosition, scroller.localPosition.y, scroller.localPosition.z);
                break;
            default:
                scroller.localPosition = new Vector3(pianoPosition, scroller.localPosition.y, scroller.localPosition.z);
                break;
        }
    }




    #region NewProgresses

    /// <summary>
    /// Stores unlockNextWorld for the world animation. It then starts a fill for each instrument
    /// whose icon still has lockColor from the last repaint, passing the levels counted over that
    /// instrument's worlds.
    /// </summary>
    public void StartInstrumentProgresses(int worldID, int progressInThisWorld, bool isWorldChanging, bool unlockNextWorld)
    {
        isUnlockNextWorld = unlockNextWorld;

        if (PanFluteImage.color == lockColor)
        {
            StartPanFluteProgressAnimation(CalculateLevelsPlayedUntil(1));
        }
        if (SanturImage.color == lockColor)
        {
            StartSanturProgressAnimation(CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)SANTUR_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)));
        }
        if (BellsImage.color == lockColor)
        {
            StartBellsProgressAnimation(CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)BELLS_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)));
        }
        if (HangDrumImage.color == lockColor)
        {
            StartHangDrumProgressAnimation(CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)HANGDRUM_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)));
        }
        if (WhistleImage.color == lockColor)
        {
            StartWhistleProgressAnimation(CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)WHISTLE_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)));
        }
        if (GuitarImage.color == lockColor)
        {
            StartGuitarProgressAnimation(CalculateLevelsPlayedUntil(Mathf.RoundToInt((float)GUITAR_LEVELS_TO_UNLOCK / (float)LEVELS_PER_WORLD)));
        }
    }
    
    /// <summary>
    /// Sums levels played over worlds 1 through worldNum. Example: worldNum 3, ProgressWorld1 of
    /// 20, UnlockedWorlds of 2, and world values of 20 and 5 give 19 + 4 = 23. World 3 is past the
    /// unlocked count, so the sum stops there.
    /// </summary>
    private int CalculateLevelsPlayedUntil(int worldNum)
    {
        // Numbers outside 1 to 24 count as no levels, so the level check in HasX fails for them.
        if(worldNum < 1 || worldNum > 24)
        {
            return 0;
        }

        int ret = 0;
        try
        {
            int firstWorldProgressCarry = DataStoredOnDevice.GameData.ProgressWorld1;
            int maxUnlocked = DataStoredOnDevice.GameData.UnlockedWorlds;
            for (int i = 1; i <= worldNum; i++)
            {
                // World 1 contributes nothing while ProgressWorld1 is below 11, but the loop
                // continues with world 2.
                if (i == 1 && firstWorldProgressCarry < 11)
                {
                    continue;
                }

                // The first world beyond UnlockedWorlds ends the sum, so later worlds are never
                // read.
                if (i <= maxUnlocked)
                {
                    // One is subtracted from each world's progress value before adding it.
                    ret += Common.Progress.GetProgressInWorld(i) - 1;
                }
                else
                {
                    return ret;
                }
            }
            
            return ret;
        }
        catch (System.Exception e)
        {
            // Any exception is reported and the result is 0, which every caller reads as no levels
            // played.
            errorController.SubmitError("IC1637:" + e.Message, true);
            return 0;
        }
    }
    
    #endregion



    
}

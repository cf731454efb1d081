/*
 * Drives three music layers on one GameObject, a background loop and two combo layers, by ramping
 * exposed AudioMixer parameters every frame instead of changing AudioSource volumes. The public
 * Transition_ methods and PlayComboSound mostly store durations, target volumes and flags. Update
 * then runs HandleFading, which eases each layer's volume toward its target, and
 * HandleBGParametersChanging, which swaps or ramps the background's pitch, filter and reverb
 * settings. A fade duration must be assigned before its trigger or flag is set, because the
 * per-frame code reads it later. Background fades and the game-over and revive ramps share one
 * clock, timeAdding.
 */
using Controller;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class BGMusicController : MonoBehaviour
{
    // Managament Components
    public ErrorController errorController;
    
    // Custom Components
    public SFXController sfxController;
    
    // Components
    public AudioMixer mixer;
    
    
    // 0=> BG Music
    // 1=> Combo 1 Music
    // 2=> Combo 2 Music
    private AudioSource[] audioSources;
    /// <summary>
    /// Cached from audioSources so nothing else indexes the array; which clip each field holds
    /// depends on the component order on the GameObject.
    /// </summary>
    private AudioSource bgMusic;
    private AudioSource combo1Music;
    private AudioSource combo2Music;


    /// <summary>
    /// Triggers clear the opposite flag of the same layer when they set one, so a layer has at most
    /// one fade direction set at a time.
    /// </summary>
    private bool isBGFadingOut = false;
    private bool isBGFadingIn = false;
    /// <summary>
    /// HandleBGParametersChanging checks these in an else-if chain in the order fast, pause, game
    /// over, revive, so only the first true flag is handled in a frame.
    /// </summary>
    private bool isParametersChangingForFast = false;
    private bool isParametersChangingForGameOver = false;
    private bool isParametersChangingForRevive = false;
    private bool isParametersChangingForPause = false;
    private bool isCombo1FadingOut = false;
    private bool isCombo1FadingIn = false;
    private bool isCombo2FadingOut = false;
    private bool isCombo2FadingIn = false;
    
    /// <summary>
    /// Home values are the mixer settings read in Awake and are used as the restore target. Initial
    /// and Final bound the fade in progress, and Current holds the last value written to the mixer.
    /// </summary>
    private float bgHomeVol;
    private float bgInitialVol;
    private float bgFinalVol;
    private float bgCurrentVol;
    
    private float combo1InitialVol;
    private float combo1FinalVol;
    private float combo1CurrentVol;
    
    private float combo2InitialVol;
    private float combo2FinalVol;
    private float combo2CurrentVol;

    /// <summary>
    /// Volumes are mixer decibels, and -80 dB is the floor of Unity's mixer attenuation, used here
    /// as silence. The fast and pause branches wait for bgCurrentVol to equal BG_MIN_VOL, so a
    /// fade-out before a parameter swap has to target this value.
    /// </summary>
    private const float BG_MIN_VOL = -80f;
    private const float BG_FAST_VOL = -8f;
    private const float COMBO1_MIN_VOL = -80.0f;
    private const float COMBO1_MAX_VOL = -32.0f;
    private const float COMBO2_MIN_VOL = -80.0f;
    private const float COMBO2_MAX_VOL = -35.0f;
    
    private float bgHomePitch;
    private float bgCurrentPitch;
    private const float BG_FAST_PITCH = 1f;
    
    private float bgHomeHighpass;
    private float bgCurrentHighpass;
    private const float BG_FAST_HIGHPASS = 500f;
    
    /// <summary>
    /// Reverb settings captured at startup so the pause branch can put them back after fast-mode
    /// values were applied.
    /// </summary>
    private float bgHomeDryLevel;
    private float bgHomeRoom;
    private float bgHomeRoomHF;
    private float bgHomeDecayTime;
    private float bgHomeHFReference;
    private float bgHomeRoomLF;
    private float bgHomeLFReference;
    
    private float bgCurrentDryLevel;
    private float bgCurrentRoom;
    private float bgCurrentRoomHF;
    private float bgCurrentDecayTime;
    private float bgCurrentHFReference;
    private float bgCurrentRoomLF;
    private float bgCurrentLFReference;

    /// <summary>
    /// Fast-mode targets, either written all at once while the background is silent or approached
    /// gradually by the revive ramp.
    /// </summary>
    private const float BG_FAST_DRY_LEVEL = 0f;
    private const float BG_FAST_ROOM = -10000f;
    private const float BG_FAST_ROOM_HF = 0f;
    private const float BG_FAST_DECAY_TIME = 1f;
    private const float BG_FAST_HF_REFERENCE = 5000f;
    private const float BG_FAST_ROOM_LF = 0f;
    private const float BG_FAST_LF_REFERENCE = 250f;
    
    private float bgHomeCenterFreq;
    private float bgCurrentCenterFreq;
    private const float BG_FAST_CENTER_FREQUENCY = 8000f;

    /// <summary>
    /// timeAdding is the elapsed-time clock for background fades and for the game-over and revive
    /// ramps; resetting it for one resets it for the others. timeAdding1 and timeAdding2 time the
    /// combo fades.
    /// </summary>
    private float timeAdding = 0f;
    private float timeAdding1 = 0f;
    private float timeAdding2 = 0f;
    private float timeAdding3 = 0f;
    
    /// <summary>
    /// Durations in seconds. They start at 0 and must be given a positive value before use, because
    /// the elapsed time is divided by them.
    /// </summary>
    private float bgFadeOutTransitionTime = 0f;
    private float bgFadeInTransitionTime = 0f;
    private float bgParametersChangingTransitionTime = 0f;
    
    private float combo1FadeOutTransitionTime = 0f;
    private float combo1FadeInTransitionTime = 0f;
    private float combo2FadeOutTransitionTime = 0f;
    private float combo2FadeInTransitionTime = 0f;

    /// <summary>
    /// Runs before any Update, so the home snapshot comes from the mixer's authored state before
    /// any transition changes it.
    /// </summary>
    void Awake()
    {
        try
        {
            // GetComponents returns sources in component order. With fewer than three, indexing
            // throws, the error is reported as BGM100, and the mixer snapshot below is skipped.
            audioSources = GetComponents<AudioSource>();
            bgMusic = audioSources[0];
            combo1Music = audioSources[1];
            combo2Music = audioSources[2];
            
            // These names must match the mixer's exposed parameters, and the same strings are used
            // by every SetFloat in the class.
            mixer.GetFloat("BGVolume", out bgHomeVol);
            mixer.GetFloat("BGPitch", out bgHomePitch);
            mixer.GetFloat("BGHighpass", out bgHomeHighpass);
            mixer.GetFloat("BGDryLevel", out bgHomeDryLevel);
            mixer.GetFloat("BGRoom", out bgHomeRoom);
            mixer.GetFloat("BGRoomHF", out bgHomeRoomHF);
            mixer.GetFloat("BGDecayTime", out bgHomeDecayTime);
            mixer.GetFloat("BGHFReference", out bgHomeHFReference);
            mixer.GetFloat("BGRoomLF", out bgHomeRoomLF);
            mixer.GetFloat("BGLFReference", out bgHomeLFReference);
            mixer.GetFloat("BGCenterFreq", out bgHomeCenterFreq);
            
            // Combo volumes go straight into the Current fields so the first combo fade starts
            // from whatever level the mixer holds.
            mixer.GetFloat("Combo1Volume", out combo1CurrentVol);
            mixer.GetFloat("Combo2Volume", out combo2CurrentVol);
            
            // Current values begin at home so the first fade or ramp starts from the authored mix.
            bgCurrentVol = bgHomeVol;
            bgCurrentPitch = bgHomePitch;
            bgCurrentHighpass = bgHomeHighpass;
            bgCurrentDryLevel = bgHomeDryLevel;
            bgCurrentRoom = bgHomeRoom;
            bgCurrentRoomHF = bgHomeRoomHF;
            bgCurrentDecayTime = bgHomeDecayTime;
            bgCurrentHFReference = bgHomeHFReference;
            bgCurrentRoomLF = bgHomeRoomLF;
            bgCurrentLFReference = bgHomeLFReference;
            bgCurrentCenterFreq = bgHomeCenterFreq;
            
            
            // Only the background starts here; combo layers are started by PlayComboSound.
            if(DataStoredOnDevice.GameData.MusicOn)
                bgMusic.Play();
        }
        catch (System.Exception ex)
        {
            // Each catch reports a distinct code prefix (BGM100, BGM110, BGM111, BGM120, BGM130)
            // with the exception message, and the component keeps running.
            errorController.SubmitError("BGM100:" + ex.Message, false);
        }
    }

    /// <summary>
    /// HandleFading runs first, so a fade that ends this frame has already written its final volume
    /// when the parameter code checks for silence.
    /// </summary>
    void Update()
    {
        HandleFading();
        HandleBGParametersChanging();
    }

    void HandleFading()
    {
        try
        {
            if (isBGFadingOut)
            {
                // Elapsed time is clamped to the duration on the last frame, so the progress ratio
                // reaches exactly 1 and the volume lands on its target before the flag clears.
                timeAdding += Time.deltaTime;
                if (timeAdding >= bgFadeOutTransitionTime)
                {
                    timeAdding = bgFadeOutTransitionTime;
                    isBGFadingOut = false;
                }

                // Fade-out eases with the square of progress, slow then fast. From 0 to -80 dB
                // over 2 s, at 1 s the ratio 0.5 squares to 0.25, giving -20 dB.
                bgCurrentVol = bgInitialVol - (bgInitialVol - bgFinalVol) * Mathf.Pow(timeAdding / bgFadeOutTransitionTime, 2f);
                mixer.SetFloat("BGVolume", bgCurrentVol);
            }
            else if (isBGFadingIn)
            {
                timeAdding += Time.deltaTime;
                if (timeAdding >= bgFadeInTransitionTime)
                {
                    timeAdding = bgFadeInTransitionTime;
                    isBGFadingIn = false;
                }

                // Fade-in uses the square root, fast then slow. From -80 to -8 dB over 2 s, at 0.5
                // s the ratio 0.25 becomes 0.5, so -80 + 72 × 0.5 = -44 dB.
                bgCurrentVol = bgInitialVol - (bgInitialVol - bgFinalVol) * Mathf.Pow(timeAdding / bgFadeInTransitionTime, 0.5f);
                mixer.SetFloat("BGVolume", bgCurrentVol);
            }


            if (isCombo1FadingOut)
            {
                timeAdding1 += Time.deltaTime;
                if (timeAdding1 >= combo1FadeOutTransitionTime)
                {
                    timeAdding1 = combo1FadeOutTransitionTime;
                    isCombo1FadingOut = false;
                    // The combo source is stopped only when its fade-out completes, so until then
                    // it keeps playing at a falling level.
                    combo1Music.Stop();
                }

                combo1CurrentVol = combo1InitialVol - (combo1InitialVol - combo1FinalVol) * Mathf.Pow(timeAdding1 / combo1FadeOutTransitionTime, 2f);
                mixer.SetFloat("Combo1Volume", combo1CurrentVol);
            }
            else if (isCombo1FadingIn)
            {
                timeAdding1 += Time.deltaTime;
                if (timeAdding1 >= combo1FadeInTransitionTime)
                {
                    timeAdding1 = combo1FadeInTransitionTime;
                    isCombo1FadingIn = false;
                }

                combo1CurrentVol = combo1InitialVol - (combo1InitialVol - combo1FinalVol) * Mathf.Pow(timeAdding1 / combo1FadeInTransitionTime, 0.5f);
                mixer.SetFloat("Combo1Volume", combo1CurrentVol);
            }


            if (isCombo2FadingOut)
            {
                timeAdding2 += Time.deltaTime;
                if (timeAdding2 >= combo2FadeOutTransitionTime)
                {
                    timeAdding2 = combo2FadeOutTransitionTime;
                    isCombo2FadingOut = false;
                    combo2Music.Stop();
                }

                combo2CurrentVol = combo2InitialVol - (combo2InitialVol - combo2FinalVol) * Mathf.Pow(timeAdding2 / combo2FadeOutTransitionTime, 2f);
                mixer.SetFloat("Combo2Volume", combo2CurrentVol);
            }
            else if (isCombo2FadingIn)
            {
                timeAdding2 += Time.deltaTime;
                if (timeAdding2 >= combo2FadeInTransitionTime)
                {
                    timeAdding2 = combo2FadeInTransitionTime;
                    isCombo2FadingIn = false;
                }

                combo2CurrentVol = combo2InitialVol - (combo2InitialVol - combo2FinalVol) * Mathf.Pow(timeAdding2 / combo2FadeInTransitionTime, 0.5f);
                mixer.SetFloat("Combo2Volume", combo2CurrentVol);
            }
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("BGM110:" + ex.Message, false);
        }
    }

    /// <summary>
    /// The fast and pause branches do nothing until the background has faded to silence. They then
    /// set every parameter in one frame, so the jump in pitch and filtering happens while the layer
    /// is inaudible, and start a fade-in using the duration the transition stored in
    /// bgFadeInTransitionTime.
    /// </summary>
    void HandleBGParametersChanging()
    {
        try
        {
            if (isParametersChangingForFast)
            {
                // Waits for the fade-out started by the transition to bring bgCurrentVol to
                // BG_MIN_VOL; until then the branch returns without changes each frame.
                if (bgCurrentVol == BG_MIN_VOL)
                {
                    mixer.SetFloat("BGPitch", BG_FAST_PITCH);
                    mixer.SetFloat("BGHighpass", BG_FAST_HIGHPASS);
                
                    mixer.SetFloat("BGDryLevel", BG_FAST_DRY_LEVEL);
                    mixer.SetFloat("BGRoom", BG_FAST_ROOM);
                    mixer.SetFloat("BGRoomHF", BG_FAST_ROOM_HF);
                    mixer.SetFloat("BGDecayTime", BG_FAST_DECAY_TIME);
                    mixer.SetFloat("BGHFReference", BG_FAST_HF_REFERENCE);
                    mixer.SetFloat("BGRoomLF", BG_FAST_ROOM_LF);
                    mixer.SetFloat("BGLFReference", BG_FAST_LF_REFERENCE);
                    
                    mixer.SetFloat("BGCenterFreq", BG_FAST_CENTER_FREQUENCY);
                    
                    // The flag clears before FadeInTrigger, so the swap runs once, and the fade-in
                    // then rises toward the fast volume of -8 dB.
                    isParametersChangingForFast = false;
                    
                    FadeInTrigger(MusicType.BGMusic, BG_FAST_VOL);
                }
            }
            else if (isParametersChangingForPause)
            {
                if (bgCurrentVol == BG_MIN_VOL)
                {
                    // Writes back the snapshot taken in Awake, undoing the fast-mode settings,
                    // then fades up to the home volume.
                    mixer.SetFloat("BGPitch", bgHomePitch);
                    mixer.SetFloat("BGHighpass", bgHomeHighpass);
                
                    mixer.SetFloat("BGDryLevel", bgHomeDryLevel);
                    mixer.SetFloat("BGRoom", bgHomeRoom);
                    mixer.SetFloat("BGRoomHF", bgHomeRoomHF);
                    mixer.SetFloat("BGDecayTime", bgHomeDecayTime);
                    mixer.SetFloat("BGHFReference", bgHomeHFReference);
                    mixer.SetFloat("BGRoomLF", bgHomeRoomLF);
                    mixer.SetFloat("BGLFReference", bgHomeLFReference);
                    
                    mixer.SetFloat("BGCenterFreq", bgHomeCenterFreq);
                    
                    isParametersChangingForPause = false;
                    
                    FadeInTrigger(MusicType.BGMusic, bgHomeVol);
                }
            }
            else if (isParametersChangingForGameOver)
            {
                // The game-over ramp slides pitch linearly from BG_FAST_PITCH back to the home
                // pitch over bgParametersChangingTransitionTime, which Transition_FastGameToRevive
                // sets to 2.5 s.
                timeAdding += Time.deltaTime;
                if (timeAdding >= bgParametersChangingTransitionTime)
                {
                    timeAdding = bgParametersChangingTransitionTime;
                    isParametersChangingForGameOver = false;

                    // Play Game Over Sound and come back into original condition.
                    bgFadeOutTransitionTime = 0.1f;
                    // When the ramp ends, the code chains a 0.1 s fade to silence, the Refresh
                    // effect and a 2 s fade-in. FadeOutTrigger also resets timeAdding.
                    FadeOutTrigger(MusicType.BGMusic, BG_MIN_VOL);
                    sfxController.PlaySFX(SFX.Refresh, 1);
                    
                    bgFadeInTransitionTime = 2.0f;
                    // From the next frame this branch is inactive, and the pause branch restores
                    // home settings once the fade-out reaches BG_MIN_VOL.
                    isParametersChangingForPause = true;
                }

                
                // Once the ramp has ended the fade-out has reset timeAdding, so the end pitch is home.
                bgCurrentPitch = BG_FAST_PITCH - (BG_FAST_PITCH - bgHomePitch) * (isParametersChangingForGameOver ? timeAdding / bgParametersChangingTransitionTime : 1f);
                mixer.SetFloat("BGPitch", bgCurrentPitch);
            }
            else if (isParametersChangingForRevive)
            {
                // The revive ramp moves every background setting from its home value toward its
                // fast-mode value; when the flag clears, the fast values stay in place.
                timeAdding += Time.deltaTime;
                if (timeAdding >= bgParametersChangingTransitionTime)
                {
                    timeAdding = bgParametersChangingTransitionTime;
                    isParametersChangingForRevive = false;
                }


                // The 0.1 exponent puts most of the change at the start. At 0.2 s of 2 s the ratio
                // is 0.1, and 0.1^0.1 ≈ 0.79 of the distance is already covered.
                bgCurrentVol = bgHomeVol - (bgHomeVol - BG_FAST_VOL) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                
                // Pitch alone moves linearly, reaching BG_FAST_PITCH at the end.
                bgCurrentPitch = bgHomePitch - (bgHomePitch - BG_FAST_PITCH) * timeAdding / bgParametersChangingTransitionTime;

                bgCurrentHighpass = bgHomeHighpass - (bgHomeHighpass - BG_FAST_HIGHPASS) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);

                bgCurrentDryLevel = bgHomeDryLevel - (bgHomeDryLevel - BG_FAST_DRY_LEVEL) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                bgCurrentRoom = bgHomeRoom - (bgHomeRoom - BG_FAST_ROOM) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                bgCurrentRoomHF = bgHomeRoomHF - (bgHomeRoomHF - BG_FAST_ROOM_HF) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                bgCurrentDecayTime = bgHomeDecayTime - (bgHomeDecayTime - BG_FAST_DECAY_TIME) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                bgCurrentHFReference = bgHomeHFReference - (bgHomeHFReference - BG_FAST_HF_REFERENCE) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                bgCurrentRoomLF = bgHomeRoomLF - (bgHomeRoomLF - BG_FAST_ROOM_LF) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                bgCurrentLFReference = bgHomeLFReference - (bgHomeLFReference - BG_FAST_LF_REFERENCE) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                    
                bgCurrentCenterFreq = bgHomeCenterFreq - (bgHomeCenterFreq - BG_FAST_CENTER_FREQUENCY) * Mathf.Pow(timeAdding / bgParametersChangingTransitionTime, 0.1f);
                
                // Every value is written on each frame of the ramp, including the clamped last
                // one, so the mixer ends on the final computed values.
                mixer.SetFloat("BGVolume", bgCurrentVol);
                mixer.SetFloat("BGPitch", bgCurrentPitch);
                mixer.SetFloat("BGHighpass", bgCurrentHighpass);
                
                mixer.SetFloat("BGDryLevel", bgCurrentDryLevel);
                mixer.SetFloat("BGRoom", bgCurrentRoom);
                mixer.SetFloat("BGRoomHF", bgCurrentRoomHF);
                mixer.SetFloat("BGDecayTime", bgCurrentDecayTime);
                mixer.SetFloat("BGHFReference", bgCurrentHFReference);
                mixer.SetFloat("BGRoomLF", bgCurrentRoomLF);
                mixer.SetFloat("BGLFReference", bgCurrentLFReference);
                   
                mixer.SetFloat("BGCenterFreq", bgCurrentCenterFreq);
            }
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("BGM111:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Starts a fade from the layer's current volume, so a trigger during a running fade continues
    /// from the level already reached. It resets that layer's clock and cancels a fade in the other
    /// direction. The duration is not a parameter; it must already be in the layer's
    /// transition-time field.
    /// </summary>
    void FadeOutTrigger(MusicType musicType, float volume)
    {
        switch (musicType)
        {
            case MusicType.BGMusic:
                // For the background this also restarts the clock used by the game-over and revive
                // ramps.
                timeAdding = 0f;
                bgInitialVol = bgCurrentVol;
                bgFinalVol = volume;
                isBGFadingOut = true;
                isBGFadingIn = false;
                break;
            
            case MusicType.Combo1:
                timeAdding1 = 0f;
                combo1InitialVol = combo1CurrentVol;
                combo1FinalVol = volume;
                isCombo1FadingOut = true;
                isCombo1FadingIn = false;
                break;
            
            case MusicType.Combo2:
                timeAdding2 = 0f;
                combo2InitialVol = combo2CurrentVol;
                combo2FinalVol = volume;
                isCombo2FadingOut = true;
                isCombo2FadingIn = false;
                break;
        }
    }

    /// <summary>
    /// Mirrors FadeOutTrigger; only the easing curve in HandleFading differs, and a fade-in never
    /// starts or stops an AudioSource.
    /// </summary>
    void FadeInTrigger(MusicType musicType, float volume)
    {
        switch (musicType)
        {
            case MusicType.BGMusic:
                timeAdding = 0f;
                bgInitialVol = bgCurrentVol;
                bgFinalVol = volume;
                isBGFadingIn = true;
                isBGFadingOut = false;
                break;
            
            case MusicType.Combo1:
                timeAdding1 = 0f;
                combo1InitialVol = combo1CurrentVol;
                combo1FinalVol = volume;
                isCombo1FadingIn = true;
                isCombo1FadingOut = false;
                break;
            
            case MusicType.Combo2:
                timeAdding2 = 0f;
                combo2InitialVol = combo2CurrentVol;
                combo2FinalVol = volume;
                isCombo2FadingIn = true;
                isCombo2FadingOut = false;
                break;
        }
    }

    /// <summary>
    /// Applies the stored music setting by muting rather than stopping, so sources keep their
    /// playback position and mixer fades keep running while muted. Only the background is started
    /// here if it is not playing.
    /// </summary>
    public void BGMusicOnOff()
    {
        try
        {
            if (DataStoredOnDevice.GameData.MusicOn)
            {
                if(!bgMusic.isPlaying)
                    bgMusic.Play();

                bgMusic.mute = false;
                combo1Music.mute = false;
                combo2Music.mute = false;
            }
            else
            {
                bgMusic.mute = true;
                combo1Music.mute = true;
                combo2Music.mute = true;
            }
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("BGM120:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Fades out only; the background keeps playing at -80 dB until a later transition raises it.
    /// </summary>
    public void Transition_HomeToZen()
    {
        bgFadeOutTransitionTime = 3f;
        FadeOutTrigger(MusicType.BGMusic, BG_MIN_VOL);
    }
    
    /// <summary>
    /// BGMusicOnOff runs first so that, when music is on, the background is playing and unmuted
    /// before the 3 s fade back to the home volume.
    /// </summary>
    public void Transition_ZenToHome()
    {
        BGMusicOnOff();
        bgFadeInTransitionTime = 3.0f;
        FadeInTrigger(MusicType.BGMusic, bgHomeVol);
    }
    
    /// <summary>
    /// The background fades to silence over 2 s. The fast branch then swaps in the fast settings
    /// and fades in to -8 dB over the stored 2 s.
    /// </summary>
    public void Transition_FastMenuToFastGame()
    {
        bgFadeOutTransitionTime = 2.0f;
        FadeOutTrigger(MusicType.BGMusic, BG_MIN_VOL);
        
        bgFadeInTransitionTime = 2.0f;
        isParametersChangingForFast = true;
    }
    
    /// <summary>
    /// Cancels any revive ramp and starts the 2.5 s game-over pitch ramp from a reset clock. Combo
    /// layers get a 0.5 s fade-out only if they are playing, and HandleFading stops each one when
    /// its fade ends.
    /// </summary>
    public void Transition_FastGameToRevive()
    {
        isParametersChangingForRevive = false;
        
        //BG Music fadeout
        timeAdding = 0;
        bgParametersChangingTransitionTime = 2.5f;
        isParametersChangingForGameOver = true;
        
        
        //Combo Music fadeout
        if (combo1Music.isPlaying)
        {
            combo1FadeOutTransitionTime = 0.5f;
            FadeOutTrigger(MusicType.Combo1, COMBO1_MIN_VOL);
        }

        if (combo2Music.isPlaying)
        {
            combo2FadeOutTransitionTime = 0.5f;
            FadeOutTrigger(MusicType.Combo2, COMBO2_MIN_VOL);
        }
    }
    
    /// <summary>
    /// Stops the game-over ramp and starts the 2 s revive ramp from a reset clock. The revive
    /// branch runs only on frames where no fast or pause change is pending, because those come
    /// earlier in the chain.
    /// </summary>
    public void Transition_ReviveToFastGame()
    {
        timeAdding = 0;
        bgParametersChangingTransitionTime = 2.0f;
        isParametersChangingForGameOver = false;
        isParametersChangingForRevive = true;
    }

    /// <summary>
    /// Fades to silence in 0.01 s. The pause branch then restores the home settings and fades back
    /// to the home volume in 0.01 s. Combo layers are muted instead of faded, so they keep playing
    /// silently and resume in place.
    /// </summary>
    public void Transition_FastGameToPause()
    {
        bgFadeOutTransitionTime = 0.01f;
        FadeOutTrigger(MusicType.BGMusic, BG_MIN_VOL);
        
        bgFadeInTransitionTime = 0.01f;
        isParametersChangingForPause = true;

        if (combo1Music.isPlaying)
        {
            combo1Music.mute = true;
        }

        if (combo2Music.isPlaying)
        {
            combo2Music.mute = true;
        }
    }
    
    /// <summary>
    /// Reverses the pause: a 0.1 s fade to silence, the fast branch swaps in the fast settings,
    /// then a 0.01 s fade-in to -8 dB.
    /// </summary>
    public void Transition_PauseToFastGame()
    {
        bgFadeOutTransitionTime = 0.1f;
        FadeOutTrigger(MusicType.BGMusic, BG_MIN_VOL);
        
        bgFadeInTransitionTime = 0.01f;
        isParametersChangingForFast = true;
        
        // Combo layers stay muted while the music is off.
        if (combo1Music.isPlaying)
        {
            combo1Music.mute = !DataStoredOnDevice.GameData.MusicOn;
        }

        if (combo2Music.isPlaying)
        {
            combo2Music.mute = !DataStoredOnDevice.GameData.MusicOn;
        }
    }

    /// <summary>
    /// NoCombo fades both combo layers out over 7 s, and each source stops when its fade ends.
    /// Combo1 and Combo2 call Play only when music is on; calling Play on a source that is already
    /// playing restarts its clip. The 0.5 s mixer fade-in runs either way.
    /// </summary>
    public void PlayComboSound(ScoreManager.ComboType comboType)
    {
        try
        {
            switch (comboType)
            {
                case ScoreManager.ComboType.NoCombo:
                    combo1FadeOutTransitionTime = 7.0f;
                    FadeOutTrigger(MusicType.Combo1, COMBO1_MIN_VOL);
                    combo2FadeOutTransitionTime = 7.0f;
                    FadeOutTrigger(MusicType.Combo2, COMBO2_MIN_VOL);
                    break;
                case ScoreManager.ComboType.Combo1:
                    if (DataStoredOnDevice.GameData.MusicOn)
                    {
                        combo1Music.Play();
                    }
                    combo1FadeInTransitionTime = 0.5f;
                    FadeInTrigger(MusicType.Combo1, COMBO1_MAX_VOL);
                    break;
                case ScoreManager.ComboType.Combo2:
                    if (DataStoredOnDevice.GameData.MusicOn)
                    {
                        combo2Music.Play();
                    }
                    combo2FadeInTransitionTime = 0.5f;
                    FadeInTrigger(MusicType.Combo2, COMBO2_MAX_VOL);
                    break;
            }
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("BGM130:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Selects which layer a trigger acts on; the values match the audioSources indices used in
    /// Awake.
    /// </summary>
    private enum MusicType
    {
        BGMusic = 0,
        Combo1 = 1,
        Combo2 = 2
    }
}

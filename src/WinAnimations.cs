/*
 * Plays the win effect at the end of a step. WinAnimationStart strips mirror shading and block
 * shadows, spawns one tinted sprite per eligible block and records each in winAnimationList.
 * Update then advances every sprite frame by frame, fading and enlarging it after an optional
 * per-block delay, while fading all active mirrors in step with one reference mirror. Once every
 * sprite has finished and that mirror is invisible, AllAnimsFinished hides everything, destroys
 * the sprites over several frames and hands control back to the game controller through
 * WinAnimationEnd. A mouse press during the effect triples the sprite animation speed and marks
 * the finish as fast-clicked, and Start must have run before WinAnimationStart because it fetches
 * the controllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Controller.InGame;
using Controller;



public class WinAnimations : MonoBehaviour {

    #region PRIVATE VARIABLES
    /// <summary>
    /// Cleared to false by every WinAnimationStart and only read elsewhere in this class, so the
    /// branches guarded by its negation are the ones that run.
    /// </summary>
    private bool winHasNextStep = false;
    /// <summary>
    /// The hasNext argument as passed in; WinAnimationEnd uses it to choose between advancing to
    /// the next step and finishing the level.
    /// </summary>
    private bool winHasNextStepReal = false;
    /// <summary>
    /// Selects which of the two fade-rate tables Update applies to the sprites.
    /// </summary>
    private bool winIsP = false;
    /// <summary>
    /// One entry per spawned win sprite; rebuilt by WinAnimationStart and walked every frame by
    /// Update.
    /// </summary>
    private List<WinAnimObject> winAnimationList = new List<WinAnimObject>();
    /// <summary>
    /// True from a successful start until WinAnimationEnd; gates the click check, the mirror fade
    /// and the completion test.
    /// </summary>
    private bool winAnimGeneral = false;
    /// <summary>
    /// Completion needs finishedBlocks to equal this; each entry adds one to finishedBlocks when
    /// its time runs out, its alpha goes negative or its sprite is gone.
    /// </summary>
    private int totalBlocks = 0;
    private int finishedBlocks = 0;
    /// <summary>
    /// Scratch values recomputed every frame before being written to a mirror or sprite.
    /// </summary>
    private Color newColorWinAnim;
    private Color newColorBlock1WinAnim;
    private Color newColorBlock2WinAnim;
    private Color newColorBlock3WinAnim;
    private Vector3 newTransformWinAnim;
    /// <summary>
    /// Set once the reference mirror's alpha reaches zero; part of the completion condition.
    /// </summary>
    private bool isMirrorsInvivsible = false;
    /// <summary>
    /// The mirror whose Step equals the controller's currentStep; its alpha drives the fade of all
    /// active mirrors.
    /// </summary>
    private Mirror mirrorIndexWinAnim;
    private  Color transparentWinAnim = new Color(0, 0, 0, 0);
    /// <summary>
    /// Per-frame increment for delays, timers, alpha loss and growth: 1 normally, 3 after a press.
    /// Example: an entry with 66 ticks lasts 66 frames at 1 but 22 frames at 3.
    /// </summary>
    private float winAnimScaleFactor = 1;

    /// <summary>
    /// 1, 2 or 3 picks the starting alpha and fade column; any other value falls back to the start
    /// alpha of 2 and the fade column of 1.
    /// </summary>
    private int currentWorldIntesity = 2;

    #endregion

    #region PRIVATE METHODS
    private AnimationController animationController;
    private InGameController GameController;
    private ErrorController errorController;
    /// <summary>
    /// Both controllers come from the AnimationController on the same GameObject, so this must have
    /// run before WinAnimationStart is called.
    /// </summary>
    void Start () {
        animationController = GetComponent<AnimationController>();
        GameController = animationController.GameController;
        errorController = animationController.errorController;
    }
    // Update is called once per frame
    void Update () {
        for (int i = 0; i < winAnimationList.Count; i++)
        {
            // Frames longer than 0.1 s are skipped for every entry, so a hitch pauses the effect
            // rather than jumping it ahead; progress counts frames, not seconds.
            if (winAnimationList[i].winAnim && Time.deltaTime < .1f)
            {
                // Unity's null check is false for a destroyed renderer, and that case is counted
                // as finished in the else branch below.
                if (winAnimationList[i].winAnimSpriteRenderer)
                {
                    // The entry waits until its delay counter reaches winDelayMaxTime before its
                    // own timer starts.
                    if(winAnimationList[i].winDelayTime >= winAnimationList[i].winDelayMaxTime)
                    {
                        winAnimationList[i].winAnimTime += winAnimScaleFactor;
                        // An entry ends after winAnimMaxTime ticks or once its alpha is below
                        // zero, whichever comes first. Example: a P-level sprite, instrument 2,
                        // intensity 1 starts at .2 and loses .003 per tick, so after 66 ticks it
                        // sits near .002 and ends by time.
                        if (winAnimationList[i].winAnimTime >= winAnimationList[i].winAnimMaxTime || winAnimationList[i].winAnimSpriteRenderer.color.a < 0f)
                        {
                            finishedBlocks++;
                            winAnimationList[i].winAnim = false;
                        }
                        else if (!winHasNextStep)
                        {
                            // Each branch builds all three intensity colours from the board's
                            // block colour and the sprite's current alpha, and the switch below
                            // keeps one; the instrument picks the fade rates and the growth per
                            // tick of 0.06, 0.1 or 0.08.
                            if (winIsP)
                            {
                                if (DataStoredOnDevice.GameData.Instrument == 2)
                                {
                                    newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r,
                        GameController.board.BlockColor.g,
                        GameController.board.BlockColor.b,
                        winAnimationList[i].winAnimSpriteRenderer.color.a - 0.003f * winAnimScaleFactor);
                                    newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r,
                                   GameController.board.BlockColor.g,
                                   GameController.board.BlockColor.b,
                                   winAnimationList[i].winAnimSpriteRenderer.color.a - 0.005f * winAnimScaleFactor);
                                    newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r,
                                  GameController.board.BlockColor.g,
                                  GameController.board.BlockColor.b,
                                  winAnimationList[i].winAnimSpriteRenderer.color.a - 0.012f * winAnimScaleFactor);
                                    newTransformWinAnim = new Vector3(winAnimationList[i].winAnimTransform.localScale.x + 0.06f * winAnimScaleFactor, winAnimationList[i].winAnimTransform.localScale.y + 0.06f * winAnimScaleFactor, 1);

                                }
                                else if (DataStoredOnDevice.GameData.Instrument == 5)
                                {
                                    newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r,
                      GameController.board.BlockColor.g,
                      GameController.board.BlockColor.b,
                      winAnimationList[i].winAnimSpriteRenderer.color.a - 0.007f * winAnimScaleFactor);
                                    newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r,
                                   GameController.board.BlockColor.g,
                                   GameController.board.BlockColor.b,
                                   winAnimationList[i].winAnimSpriteRenderer.color.a - 0.015f * winAnimScaleFactor);
                                    newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r,
                                  GameController.board.BlockColor.g,
                                  GameController.board.BlockColor.b,
                                  winAnimationList[i].winAnimSpriteRenderer.color.a - 0.028f * winAnimScaleFactor);
                                    newTransformWinAnim = new Vector3(winAnimationList[i].winAnimTransform.localScale.x + 0.1f * winAnimScaleFactor, winAnimationList[i].winAnimTransform.localScale.y + 0.1f * winAnimScaleFactor, 1);
                                }
                                else
                                {
                                    newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r,
                        GameController.board.BlockColor.g,
                        GameController.board.BlockColor.b,
                        winAnimationList[i].winAnimSpriteRenderer.color.a - 0.005f * winAnimScaleFactor);
                                    newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r,
                                   GameController.board.BlockColor.g,
                                   GameController.board.BlockColor.b,
                                   winAnimationList[i].winAnimSpriteRenderer.color.a - 0.008f * winAnimScaleFactor);
                                    newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r,
                                  GameController.board.BlockColor.g,
                                  GameController.board.BlockColor.b,
                                  winAnimationList[i].winAnimSpriteRenderer.color.a - 0.02f * winAnimScaleFactor);
                                    newTransformWinAnim = new Vector3(winAnimationList[i].winAnimTransform.localScale.x + 0.08f * winAnimScaleFactor, winAnimationList[i].winAnimTransform.localScale.y + 0.08f * winAnimScaleFactor, 1);
                                }
                                // The default case uses the first-intensity colour, the slowest
                                // fade in this table.
                                switch (currentWorldIntesity)
                                {
                                    case 1:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock1WinAnim;
                                        break;
                                    case 2:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock2WinAnim;
                                        break;
                                    case 3:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock3WinAnim;
                                        break;
                                    default:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock1WinAnim;
                                        break;
                                }
                                // Only x and y grow, with z pinned at 1. Example: growing 0.06 per
                                // tick for 66 ticks adds 3.96 to each axis.
                                winAnimationList[i].winAnimTransform.localScale = newTransformWinAnim;
                            }
                            else
                            {
                                // The non-P table has the same layout as the one above; its rates
                                // differ and are mostly faster.
                                if (DataStoredOnDevice.GameData.Instrument == 2)
                                {
                                    newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r,
                        GameController.board.BlockColor.g,
                        GameController.board.BlockColor.b,
                        winAnimationList[i].winAnimSpriteRenderer.color.a - 0.007f * winAnimScaleFactor);
                                    newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r,
                                   GameController.board.BlockColor.g,
                                   GameController.board.BlockColor.b,
                                   winAnimationList[i].winAnimSpriteRenderer.color.a - 0.011f * winAnimScaleFactor);
                                    newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r,
                                  GameController.board.BlockColor.g,
                                  GameController.board.BlockColor.b,
                                  winAnimationList[i].winAnimSpriteRenderer.color.a - 0.015f * winAnimScaleFactor);
                                    newTransformWinAnim = new Vector3(winAnimationList[i].winAnimTransform.localScale.x + 0.06f * winAnimScaleFactor, winAnimationList[i].winAnimTransform.localScale.y + 0.06f * winAnimScaleFactor, 1);
                                }
                                else if (DataStoredOnDevice.GameData.Instrument == 5)
                                {
                                    newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r,
                        GameController.board.BlockColor.g,
                        GameController.board.BlockColor.b,
                        winAnimationList[i].winAnimSpriteRenderer.color.a - 0.022f * winAnimScaleFactor);
                                    newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r,
                                   GameController.board.BlockColor.g,
                                   GameController.board.BlockColor.b,
                                   winAnimationList[i].winAnimSpriteRenderer.color.a - 0.03f * winAnimScaleFactor);
                                    newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r,
                                  GameController.board.BlockColor.g,
                                  GameController.board.BlockColor.b,
                                  winAnimationList[i].winAnimSpriteRenderer.color.a - 0.045f * winAnimScaleFactor);
                                    newTransformWinAnim = new Vector3(winAnimationList[i].winAnimTransform.localScale.x + 0.1f * winAnimScaleFactor, winAnimationList[i].winAnimTransform.localScale.y + 0.1f * winAnimScaleFactor, 1);
                                }
                                else
                                {
                                    newColorBlock1WinAnim = new Color(GameController.board.BlockColor.r,
                        GameController.board.BlockColor.g,
                        GameController.board.BlockColor.b,
                        winAnimationList[i].winAnimSpriteRenderer.color.a - 0.011f * winAnimScaleFactor);
                                    newColorBlock2WinAnim = new Color(GameController.board.BlockColor.r,
                                   GameController.board.BlockColor.g,
                                   GameController.board.BlockColor.b,
                                   winAnimationList[i].winAnimSpriteRenderer.color.a - 0.015f * winAnimScaleFactor);
                                    newColorBlock3WinAnim = new Color(GameController.board.BlockColor.r,
                                  GameController.board.BlockColor.g,
                                  GameController.board.BlockColor.b,
                                  winAnimationList[i].winAnimSpriteRenderer.color.a - 0.019f * winAnimScaleFactor);
                                    newTransformWinAnim = new Vector3(winAnimationList[i].winAnimTransform.localScale.x + 0.08f * winAnimScaleFactor, winAnimationList[i].winAnimTransform.localScale.y + 0.08f * winAnimScaleFactor, 1);
                                }
                                // Same selection as in the P branch, with the same default.
                                switch (currentWorldIntesity)
                                {
                                    case 1:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock1WinAnim;
                                        break;
                                    case 2:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock2WinAnim;
                                        break;
                                    case 3:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock3WinAnim;
                                        break;
                                    default:
                                        winAnimationList[i].winAnimSpriteRenderer.color = newColorBlock1WinAnim;
                                        break;
                                }
                                winAnimationList[i].winAnimTransform.localScale = newTransformWinAnim;
                            }
                        }

                    }
                    else
                    {
                        // Still waiting: the delay advances by the same scale factor, so a press
                        // also shortens the wait.
                        winAnimationList[i].winDelayTime += winAnimScaleFactor;
                    }

                }
                else
                {
                    // The sprite is gone, so it counts as finished and completion can still be
                    // reached.
                    finishedBlocks++;
                    winAnimationList[i].winAnim = false;
                }
            }
        }
        if (winAnimGeneral && Time.deltaTime < .1f)
        {
            // A press anywhere switches to triple speed for the rest of the effect; Update never
            // lowers it again, and AllAnimsFinished reads it to report a fast finish.
            if (Input.GetMouseButtonDown(0))
            {
                winAnimScaleFactor = 3;
            }
            // With winHasNextStep false, both conditions reduce to every sprite having finished
            // and the mirrors being gone; an empty list leaves both counts at zero, so only the
            // mirror fade matters.
            if ((finishedBlocks == totalBlocks && isMirrorsInvivsible) ||
                (isMirrorsInvivsible && winHasNextStep))
            {
                AllAnimsFinished();
            }
            else
            {

                // The new colour comes from the reference mirror's alpha rather than each mirror's
                // own, so all active mirrors share one white tint. At .035 per frame, a mirror at
                // alpha 1 is gone after 29 frames, and this rate ignores winAnimScaleFactor.
                newColorWinAnim = new Color(1, 1, 1, mirrorIndexWinAnim.spriteRenderer.color.a - .035f);
                for (int i = 0; i < GameController.board.MirrorList.Count; i++)
                {
                    if (!GameController.board.MirrorList[i].gameObject.activeSelf)
                        continue;
                    GameController.board.MirrorList[i].spriteRenderer.color = newColorWinAnim;
                }
                if (mirrorIndexWinAnim.spriteRenderer.color.a <= 0)
                {
                    isMirrorsInvivsible = true;
                }
                
            }
            
        }
    }

    /// <summary>
    /// Sets the controller's state to Idle and builds the effect. Any exception is reported as
    /// WA102; if it comes before winAnimGeneral is set, Update runs no mirror fade or completion
    /// for this call.
    /// </summary>
    public void WinAnimationStart(bool hasNext, bool isP)
    {
        try
        {

            GameController.state = InGameController.State.Idle;

            winHasNextStep = false;
            winHasNextStepReal = hasNext;
            winIsP = isP;

            currentWorldIntesity = GameController.winAnimDensity;
            // Each active mirror loses its MirrorShade component and its first child object, so it
            // needs at least one child.
            for (int i = 0; i < GameController.board.MirrorList.Count; i++)
            {
                if (GameController.board.MirrorList[i].gameObject.activeSelf)
                {

                    Destroy(GameController.board.MirrorList[i].gameObject.GetComponent<Graphics.MirrorShade>());
                    Destroy(GameController.board.MirrorList[i].gameObject.transform.GetChild(0).gameObject);
                }

            }
            if (!winHasNextStep)
            {
                // The list is rebuilt for this win, with one entry per qualifying block.
                winAnimationList.Clear();
                SpriteRenderer newSpriteWinAnim = null;
                for (int i = 0; i < GameController.board.BlockList.Count; i++)
                {
                    // Only blocks that have a layer2 object and are not in their clear animation
                    // get a win sprite.
                    if (GameController.board.BlockList[i].layer2GameObject && !GameController.board.BlockList[i].isClearAnimating)
                    {
                        var block = GameController.board.BlockList[i].layer2GameObject;
                        // The shadow helper is torn down before the component itself is destroyed.
                        if (GameController.board.BlockList[i].layer2GameObject.GetComponent<BoxShadowing>())
                        {
                            GameController.board.BlockList[i].layer2GameObject.GetComponent<BoxShadowing>().DestroyEverything();
                            Destroy(GameController.board.BlockList[i].layer2GameObject.GetComponent<BoxShadowing>());
                        }
                        // The win sprite is a separate prefab instance placed at the block's world
                        // position, leaving the block object itself untouched.
                        GameObject newSpriteGameObj = Instantiate(GameController.blockWinPrefab);
                        newSpriteGameObj.transform.position = block.transform.position;
                        newSpriteWinAnim = newSpriteGameObj.GetComponent<SpriteRenderer>();

                        // P levels use PSprtBlock with starting alphas .2, .4 and .75; other
                        // levels use winHaleSprite with .5, .7 and 1. That alpha is where Update's
                        // fade begins.
                        if (GameController.currentLevel.IsPLevel)
                        {
                            newSpriteWinAnim.sprite = GameController.PSprtBlock;
                            switch (currentWorldIntesity)
                            {
                                case 1:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, .2f);
                                    break;
                                case 2:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, .4f);
                                    break;
                                case 3:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, .75f);
                                    break;
                                default:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, .4f);
                                    break;
                            }


                        }
                        else
                        {
                            newSpriteWinAnim.sprite = animationController.winHaleSprite;
                            switch (currentWorldIntesity)
                            {
                                case 1:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, .5f);
                                    break;
                                case 2:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, .7f);
                                    break;
                                case 3:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, 1f);
                                    break;
                                default:
                                    newSpriteWinAnim.color = new Color(GameController.board.BlockColor.r, GameController.board.BlockColor.g, GameController.board.BlockColor.b, .7f);
                                    break;
                            }
                        }

                        WinAnimObject winAnimObject = new WinAnimObject();
                        winAnimObject.winAnim = true;
                        winAnimObject.winAnimTime = 0;
                        // At normal speed, 66 ticks is 66 frames.
                        winAnimObject.winAnimMaxTime = 66;
                        winAnimObject.winDelayTime = 0;
                        // Instruments 1, 3, 4 and 6 stagger the starts by the block's index in the
                        // full BlockList, just under 12 ticks for the last block. Example: with 24
                        // blocks, block 6 waits 12 * 6 / 24 = 3 ticks; other instruments start
                        // every sprite at once.
                        if (DataStoredOnDevice.GameData.Instrument == 1 || DataStoredOnDevice.GameData.Instrument == 3 || DataStoredOnDevice.GameData.Instrument == 4 || DataStoredOnDevice.GameData.Instrument == 6)
                        {
                            winAnimObject.winDelayMaxTime = (12f * i) / GameController.board.BlockList.Count;
                        }
                        else
                        {
                            winAnimObject.winDelayMaxTime = 0;
                        }

                        winAnimObject.winAnimSpriteRenderer = newSpriteWinAnim;
                        winAnimObject.winAnimTransform = newSpriteGameObj.transform;
                        winAnimationList.Add(winAnimObject);
                    }
                }
            }
            else
            {
                totalBlocks = 1;
            }

            // First throws when no mirror has the current step, and the exception is caught below
            // before winAnimGeneral is set.
            mirrorIndexWinAnim = GameController.board.MirrorList.First(m => m.Step == GameController.currentStep);
            isMirrorsInvivsible = false;
            winAnimScaleFactor = 1;
            winAnimGeneral = true;
            // The total is the number of sprites actually created, which can be lower than the
            // block count.
            totalBlocks = winAnimationList.Count;
            finishedBlocks = 0;
        }
        catch (Exception ex)
        {

            errorController.SubmitError("WA102:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Clearing winAnimGeneral first stops Update's general block so completion cannot fire again.
    /// With a next step the controller advances and returns to the InTutorial or InGame state;
    /// otherwise the level finishes with the fast-click flag. Errors are reported as WA103.
    /// </summary>
    private void WinAnimationEnd(bool isFastClicked)
    {
        try
        {
            winAnimGeneral = false;
            if (winHasNextStepReal)
            {
                GameController.NextStep();
                if (GameController.IsToturialLevel())
                {
                    GameController.state = InGameController.State.InTutorial;
                }
                else
                {
                    GameController.state = InGameController.State.InGame;
                }
            }
            else
            {
                GameController.LevelFinished(isFastClicked);
            }
        }
        catch(Exception ex)
        {
            errorController.SubmitError("WA103:" + ex.Message, false);
        }
    }

    /// <summary>
    /// Destroys the win sprites one per frame instead of all in one frame. The count is taken on
    /// entry, and each transform is checked because its object may already be gone.
    /// </summary>
    private IEnumerator WinAnimaionEndPerformance()
    {
        var count = winAnimationList.Count;
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForEndOfFrame();
            if (winAnimationList[i].winAnimTransform)
            {
                Destroy(winAnimationList[i].winAnimTransform.gameObject);
            }
        }
    }

    /// <summary>
    /// Called from Update once completion holds; WinAnimationEnd then clears winAnimGeneral, so
    /// this runs once per effect.
    /// </summary>
    void AllAnimsFinished()
    {
        for (int i = 0; i < GameController.board.MirrorList.Count; i++)
        {
            if (!GameController.board.MirrorList[i].gameObject.activeSelf)
                continue;
            GameController.board.MirrorList[i].spriteRenderer.color = transparentWinAnim;
        }

        // The sprites become transparent at once and are destroyed gradually by the coroutine.
        if (!winHasNextStep)
        {
            for (int i = 0; i < winAnimationList.Count; i++)
            {
                if (winAnimationList[i].winAnimSpriteRenderer)
                    winAnimationList[i].winAnimSpriteRenderer.color = transparentWinAnim;
            }
            StartCoroutine(WinAnimaionEndPerformance());
        }

        // Any factor other than 1 means a press happened during the effect.
        if (winAnimScaleFactor != 1)
        {
            WinAnimationEnd(true);
        }
        else
        {
            WinAnimationEnd(false);
        }
        
    }

    #endregion
}

/// <summary>
/// Per-sprite state read and written by WinAnimations.Update, with times in frame ticks scaled by
/// winAnimScaleFactor rather than seconds. The .4 and .1 defaults are overwritten by
/// WinAnimationStart for every entry it creates.
/// </summary>
public class WinAnimObject
{
    /// <summary>
    /// True while the entry is animating; cleared when it finishes so it is counted in
    /// finishedBlocks only once.
    /// </summary>
    public bool winAnim;
    public float winAnimTime;
    public float winAnimMaxTime = .4f;
    public float winDelayTime;
    public float winDelayMaxTime = .1f;
    public SpriteRenderer winAnimSpriteRenderer;
    public Transform winAnimTransform;
}

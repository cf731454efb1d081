/*
 * Builds a horizontal strip of world panels, with connector lines between neighbouring panels,
 * inside one UI panel, then slides that strip using per-frame animations run from Update. Awake
 * creates one WorldUI per world and one line per neighbouring pair. Later calls from the home
 * screen set targets and flags (isMovingWorlds, bounceAnimation, worldLineAnimation), and Update
 * advances them frame by frame. When the line animation finishes, it hands control to either the
 * next world's unlock animation or the world controller's rate panel. Saved progress from Progress
 * and GameData decides which lines are drawn filled, with a value of 51 treated as a finished
 * world.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using DataStoredOnDevice;
using Graphics;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class NewHomeController : MonoBehaviour {
    public FastModeButton fastModeButton;
    public Controller.ErrorController errorController;
    /// <summary>
    /// worldCount sets both how many panels are built and the "n/worldCount" label. Every ID from 1
    /// to worldCount must exist in worldController.WorldBank.Worlds, because CreateWorlds looks
    /// each one up with First, which throws when nothing matches.
    /// </summary>
    public int worldCount = 24;
    public RectTransform worldsUIPanel;
    public GameObject worldLinesPrefab;
    public GameObject worldsUIPrefab, worldsUIFirstPrefab, worldsUILastPrefab;
    public RectTransform CanvasParent;

    public AnimationController animationController;
    public InstrumentController instrumentController;
    public Controller.WorldController worldController;

    /// <summary>
    /// Panels are kept in world order, so world ID n sits at index n - 1. worldsLineList has one
    /// entry fewer, and its index i is the line leaving world i + 1.
    /// </summary>
    private List<WorldUI> worldsUIList = new List<WorldUI>();
    private List<GameObject> worldsLineList = new List<GameObject>();
    private float distBetweenWorlds = 1300f; //world panel distance
    private float distanceForLines = 400f; //coordinates of lines begin and end points

    private Vector3 destinationWorld;
    private Vector3 startPosWorld;
    private float lerpTime_GoToWorld = 20f;
    private float current_GoToWorld_LerpTime;
    public bool isMovingWorlds;
    private Vector3 initialPositionWorldPanel;
    private int exProgressInCurrentWorld;

    //Line animation after unlocking world
    private bool worldLineAnimation;
    /// <summary>
    /// Set once per line animation when the growing line passes half its width, so the world
    /// controller is switched to WorldChanging only once per animation.
    /// </summary>
    private bool worldLineAnimationReachHalf;
    private bool isUnlockNextWorld;
    private RectTransform currentWorldLineTransform;

    private bool bounceAnimation;
    private float bounceMaxTime = 10f;
    private Vector3 bounceSource;
    private Vector3 bounceDestination;
    /// <summary>
    /// Step 1 is the outward leg and step 2 is the return leg. The value is only read while
    /// bounceAnimation is true.
    /// </summary>
    private int bounceStep;
    private float bounceTime;

    /// <summary>
    /// CreateWorlds must run before CreateLines, because CreateLines loops over worldsUIList.Count.
    /// Running both in Awake fills the lists before any public method indexes them, and requires
    /// worldController and its WorldBank to be assigned by then.
    /// </summary>
    private void Awake() {
        CreateWorlds();
        CreateLines();
    }

    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
        if (isMovingWorlds) //Moving controller to other world
        {
            // Progress is counted in fixed steps per frame, not seconds. At 1.5 per frame toward
            // 20, the move lands on the 14th frame (13 × 1.5 = 19.5, then 21 is clamped to 20).
            current_GoToWorld_LerpTime += 1.5f;
            if (current_GoToWorld_LerpTime >= lerpTime_GoToWorld) {
                current_GoToWorld_LerpTime = lerpTime_GoToWorld;
                isMovingWorlds = false;
            }

            // The clamp above makes t exactly 1 on the last frame, so the panel ends precisely on
            // destinationWorld.
            var t = current_GoToWorld_LerpTime / lerpTime_GoToWorld;
            worldsUIPanel.localPosition = Vector3.Lerp(startPosWorld, destinationWorld, t);
        }
        // Bounce: step 1 moves to bounceDestination and step 2 moves back to bounceSource. Each leg
        // takes 10 / 1.1, so it ends on the 10th frame.
        if (bounceAnimation) {
            if (bounceStep == 1) {
                bounceTime += 1.1f;

                if (bounceTime >= bounceMaxTime) {
                    bounceTime = bounceMaxTime;
                }

                float t = bounceTime / bounceMaxTime;
                worldsUIPanel.localPosition = Vector3.Lerp(bounceSource, bounceDestination, t);
                if (bounceTime == bounceMaxTime) {
                    bounceTime = 0;
                    bounceStep = 2;
                }
            }

            // Step 2 is tested with a separate if. On the frame where step 1 finishes, the first
            // 1.1 increment of the return leg runs immediately, and the panel is drawn 0.11 of the
            // way back rather than at bounceDestination.
            if (bounceStep == 2) {
                bounceTime += 1.1f;

                if (bounceTime >= bounceMaxTime) {
                    bounceTime = bounceMaxTime;
                    bounceAnimation = false;
                }

                float t = bounceTime / bounceMaxTime;
                worldsUIPanel.localPosition = Vector3.Lerp(bounceDestination, bounceSource, t);
            }
        }
        
        //World line animation
        if (worldLineAnimation) {
            currentWorldLineTransform.sizeDelta = new Vector2(currentWorldLineTransform.sizeDelta.x + Time.deltaTime * 400f, 20f);
            if (currentWorldLineTransform.sizeDelta.x >= 500f) {
                currentWorldLineTransform.sizeDelta = new Vector2(500f, 20f);
                worldLineAnimation = false;
                // The isUnlockNextWorld field, copied in StartWorldLineAnimation, chooses the
                // follow-up. It is either the unlock animation of the panel at index WorldProgress
                // - 1 (world ID GameData.WorldProgress) or the rate panel.
                if (isUnlockNextWorld) {
                    //start unlock next world anim.
                    worldsUIList[GameData.WorldProgress - 1].StartUnlockWorldAnimation(false);
                } else {
                    worldController.ShowRatePanel();
                }
            } else {
                // The midpoint check sits in the else branch, so it only runs on frames where the
                // width stays under 500. A single frame jumping from below 250 straight to 500
                // would skip the WorldChanging state change.
                if (currentWorldLineTransform.sizeDelta.x >= 250f && !worldLineAnimationReachHalf) {
                    worldLineAnimationReachHalf = true;
                    worldController.state = Controller.WorldController.State.WorldChanging;
                }
            }
        }
    }

    /// <summary>
    /// Index 0 uses the first prefab, index worldCount - 1 the last prefab, and every other index
    /// the middle prefab. With worldCount 1, the single panel gets the first prefab because i == 0
    /// is tested first. Each panel gets ID i + 1, the name "W_UI_" plus that ID, its title from
    /// WorldBank, and a label such as "3/24" for the third of 24 worlds.
    /// </summary>
    private void CreateWorlds() {
        for (var i = 0; i < worldCount; i++) {
            if (i == 0) {
                var newWorld = Instantiate(worldsUIFirstPrefab, worldsUIPanel)
                    .GetComponent<WorldUI>();
                newWorld.InstantiateThisWorld(i + 1, "W_UI_" + (i + 1), animationController,
                    worldController.WorldBank.Worlds.First(w => w.ID == i + 1).Title);
                newWorld.worldPercentText.text =
                    (i + 1) + "/" + worldCount;

                worldsUIList.Add(newWorld);
            } else {
                if (i == worldCount - 1) {
                    var newWorld = Instantiate(worldsUILastPrefab, worldsUIPanel)
                        .GetComponent<WorldUI>();
                    newWorld.InstantiateThisWorld(i + 1, "W_UI_" + (i + 1),
                        animationController, worldController.WorldBank.Worlds.First(w => w.ID == i + 1).Title);
                    newWorld.worldPercentText.text =
                        (i + 1) + "/" + worldCount;

                    worldsUIList.Add(newWorld);
                } else {
                    var newWorld = Instantiate(worldsUIPrefab, worldsUIPanel)
                        .GetComponent<WorldUI>();
                    newWorld.InstantiateThisWorld(i + 1, "W_UI_" + (i + 1), animationController,
                        worldController.WorldBank.Worlds.First(w => w.ID == i + 1).Title);
                    newWorld.worldPercentText.text =
                        (i + 1) + "/" + worldCount;

                    worldsUIList.Add(newWorld);
                }
            }
        }
    }

    private void CreateLines() {
        // Only worldsUIList.Count - 1 lines are made, because the last world has no outgoing line.
        for (int i = 0; i < worldsUIList.Count; i++) {
            if (i != worldsUIList.Count - 1) {
                var newGuideLine = Instantiate(worldLinesPrefab, worldsUIPanel);
                newGuideLine.name = "worldGuideLine" + (i + 1);
                var newRect = newGuideLine.GetComponent<RectTransform>();
                // x = i × 1300 + 400 and width = (i + 1) × 1300 − 400 − x, which comes to 500 for
                // every i. For i = 2, x is 3000 and width is 3900 − 400 − 3000 = 500, so each line
                // ends 400 short of the next panel's position.
                newRect.localPosition = new Vector3(i * distBetweenWorlds + distanceForLines, 0f);
                newRect.sizeDelta = new Vector2((i + 1) * distBetweenWorlds - distanceForLines -
                                                newRect.localPosition.x, newRect.sizeDelta.y);
                worldsLineList.Add(newGuideLine);
                // For a world already finished, a white child is anchored at the left middle at
                // the full 500 width. This is the same shape the line animation ends at, so the
                // line shows as filled.
                if (Progress.GetProgressInWorld(i + 1) == 51) {
                    var newLine = Instantiate(worldLinesPrefab, newGuideLine.transform);
                    newLine.GetComponent<Image>().color = Color.white;
                    var rt = newLine.GetComponent<RectTransform>();
                    rt.anchorMax = new Vector2(0, 0.5f);
                    rt.anchorMin = new Vector2(0, 0.5f);
                    rt.localPosition = new Vector3(0f, 0f, 0f);
                    rt.sizeDelta = new Vector2(500f, 20f);
                }
            }
        }
    }

    /// <summary>
    /// Maps art IDs 1 to 24 to the background material of worldBG's SpriteRenderer. IDs 1 to 8 also
    /// switch the ParticleGenerator on this object to the same art ID, and any other ID leaves
    /// worldBG unchanged.
    /// </summary>
    private void LoadBGforWorlds(int artID, GameObject worldBG) {
        switch (artID) {
            case 1:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.NightMarsMaterial;
                GetComponent<ParticleGenerator>().ChangeArt(1, true, worldBG.transform);
                break;
            case 2:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.SmilingPondMaterial;
                GetComponent<ParticleGenerator>().ChangeArt(2, true, worldBG.transform);
                break;
            case 3:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.OrangeRiverMat;
                GetComponent<ParticleGenerator>().ChangeArt(3, true, worldBG.transform);
                break;
            case 4:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.AuroraMat;
                GetComponent<ParticleGenerator>().ChangeArt(4, true, worldBG.transform);
                break;
            case 5:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.LonelyWindMat;
                GetComponent<ParticleGenerator>().ChangeArt(5, true, worldBG.transform);
                break;
            case 6:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.JungleMat;
                GetComponent<ParticleGenerator>().ChangeArt(6, true, worldBG.transform);
                break;
            case 7:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.CandyCloudMat;
                GetComponent<ParticleGenerator>().ChangeArt(7, true, worldBG.transform);
                break;
            case 8:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.YellowOceanMat;
                GetComponent<ParticleGenerator>().ChangeArt(8, true, worldBG.transform);
                break;
            case 9:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.AlgeriaHillsMat;
                break;
            case 10:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.AstronomyNightMat;
                break;
            case 11:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.SmokingGrassMat;
                break;
            case 12:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.TornadoMat;
                break;
            case 13:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.PeachMat;
                break;
            case 14:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.IceCityMat;
                break;
            case 15:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.SunsetMat;
                break;
            case 16:
                // Art 16 has no material of its own. Each call creates a new Sprites/Default
                // material and tints the sprite with the colour held in
                // animationController.WavesMat.
                worldBG.GetComponent<SpriteRenderer>().material = new Material(Shader.Find("Sprites/Default"));
                worldBG.GetComponent<SpriteRenderer>().color = animationController.WavesMat;
                break;
            case 17:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.DancingBallsMat;
                break;
            case 18:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.FireflyMat;
                break;
            case 19:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.PapelMat;
                break;
            case 20:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.AutumnMat;
                break;
            case 21:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.GeoMat;
                break;
            case 22:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.GrainMat;
                break;
            case 23:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.StrawMat;
                break;
            case 24:
                worldBG.GetComponent<SpriteRenderer>().material = animationController.EclipseMat;
                break;
        }
    }

    #region HomePanelCallFunctions

    /// <summary>
    /// Snaps without animation to x = initialPositionWorldPanel.x − (worldID − 1) × 1300; for
    /// example, world 3 lands 2600 left of that origin. It keeps y and z and leaves isMovingWorlds
    /// untouched.
    /// </summary>
    public void Instant_GoToCurrentworld(int worldID) {
        destinationWorld = new Vector3(initialPositionWorldPanel.x - (worldID * distBetweenWorlds - distBetweenWorlds),
            worldsUIPanel.localPosition.y, worldsUIPanel.localPosition.z);
        worldsUIPanel.localPosition = destinationWorld;
    }

    /// <summary>
    /// Starts an animated move that Update completes. The destination is x = −(worldID − 1) × 1300,
    /// so world 1 is at 0 and world 4 at −3900. The start is the current position, so a call made
    /// mid-move continues from wherever the panel is.
    /// </summary>
    public void GoToCurrentworld(int worldID) {
        destinationWorld = new Vector3(-(worldID * distBetweenWorlds - distBetweenWorlds),
            worldsUIPanel.localPosition.y, worldsUIPanel.localPosition.z);
        startPosWorld = worldsUIPanel.localPosition;
        current_GoToWorld_LerpTime = 0f;
        isMovingWorlds = true;
        // Moving to any world other than 1 stores 0 under "SwipeGuideShow" and hides the swipe
        // guide.
        if (worldID != 1) {
            PlayerPrefs.SetInt("SwipeGuideShow", 0);
            animationController.HideSwipeGuide();
        }
    }

    /// <summary>
    /// Same start and destination setup as GoToCurrentworld, but it runs after one yield and skips
    /// the swipe-guide step. As a coroutine, it only runs when started with StartCoroutine.
    /// </summary>
    private IEnumerator GoToCurrentWorldDelay(int worldID) {
        yield return new WaitForSeconds(0f);
        destinationWorld = new Vector3(-(worldID * distBetweenWorlds - distBetweenWorlds),
            worldsUIPanel.localPosition.y, worldsUIPanel.localPosition.z);
        startPosWorld = worldsUIPanel.localPosition;
        current_GoToWorld_LerpTime = 0f;
        isMovingWorlds = true;
    }

    /// <summary>
    /// Ignored while a bounce is already running, so repeated calls neither stack nor move the
    /// captured source. Passing true pushes the panel 300 units toward +x and false toward −x
    /// before Update brings it back.
    /// </summary>
    public void ShowDummy(bool direction) {
        if (!bounceAnimation) {
            bounceSource = worldsUIPanel.localPosition;
            if (direction) {
                bounceDestination = new Vector3(worldsUIPanel.localPosition.x + 300f, worldsUIPanel.localPosition.y,
                    worldsUIPanel.localPosition.z);
            }
            else {
                bounceDestination = new Vector3(worldsUIPanel.localPosition.x - 300f, worldsUIPanel.localPosition.y,
                    worldsUIPanel.localPosition.z);
            }

            bounceStep = 1;
            bounceTime = 0f;
            bounceAnimation = true;
        }
    }

    public void UpdateLineProgress(int worldID, bool worldChanging) {
    }

    public void UpdateAllLinesProgress() {
    }

    public void ShowUnlockAnimSecondPart(int worldID, bool isPurchased) {
    }

    /// <summary>
    /// Does nothing while animationController.isAnimating is set. Otherwise it saves progress for
    /// the current world's panel and for the fast mode button, then hands off to worldController.
    /// </summary>
    public void StartGameInCurrentWorld() {
        if (animationController.isAnimating) {
            return;
        }

        worldsUIList[GameData.WorldProgress - 1].SaveExProgressInThisWorld();
        fastModeButton.SaveExProgress(GameData.ProgressWorld1);
        worldController.StartGameInCurrentWorld();
    }

    /// <summary>
    /// Preview counterpart of StartGameInCurrentWorld; only the final worldController call differs.
    /// </summary>
    public void StartGameInCurrentWorld_Preview() {
        if (animationController.isAnimating) {
            return;
        }

        worldsUIList[GameData.WorldProgress - 1].SaveExProgressInThisWorld();
        fastModeButton.SaveExProgress(GameData.ProgressWorld1);
        worldController.StartGameInCurrentWorld_Preview();
    }

    /// <summary>
    /// Unlocking sets isAnimating, which makes both StartGameInCurrentWorld methods return early
    /// until something clears it. When isWorldChangingGtW is true, worldID is the world being moved
    /// to, so the animated panel is the previous one at index worldID − 2.
    /// </summary>
    public void StartWorldProgressAnimation(int worldID, bool isWorldChangingGtW, bool isUnlockNextWorld) {
        if (isUnlockNextWorld) {
            animationController.isAnimating = true;
            animationController.isUnlocking = true;
        }

        if (isWorldChangingGtW) {
            worldsUIList[worldID - 2].StartProgressAnimation(isWorldChangingGtW, isUnlockNextWorld);
        } else {
            worldsUIList[worldID - 1].StartProgressAnimation(isWorldChangingGtW, isUnlockNextWorld);
        }

        // && binds tighter than ||, so the fast mode button animates for world 1, or for world 2
        // only while changing worlds. For example, (2, false) does not animate it.
        if (worldID == 1 || worldID == 2 && isWorldChangingGtW) {
            fastModeButton.StartFastModeProgressAnimation(GameData.ProgressWorld1, isWorldChangingGtW,
                isUnlockNextWorld);
        }
    }

    /// <summary>
    /// id is the world whose outgoing line fills. Any id outside 1 to worldsLineList.Count returns
    /// without effect, so for the last world (24 with 23 lines) neither the unlock animation nor
    /// the rate panel follows. Otherwise a new white child is added at width 0, anchored
    /// left-middle so it grows rightward as Update widens it.
    /// </summary>
    public void StartWorldLineAnimation(int id, bool isUnlockNextWorld) {
        try {
            if (id - 1 < 0 || id - 1 >= worldsLineList.Count) {
                return;
            }
            GameObject newLine = Instantiate(worldLinesPrefab, worldsLineList[id - 1].transform);
            newLine.GetComponent<Image>().color = Color.white;
            currentWorldLineTransform = newLine.GetComponent<RectTransform>();
            currentWorldLineTransform.anchorMax = new Vector2(0f, 0.5f);
            currentWorldLineTransform.anchorMin = new Vector2(0f, 0.5f);
            currentWorldLineTransform.localPosition = new Vector3(0f, 0f, 0f);
            currentWorldLineTransform.sizeDelta = new Vector2(0f, 20f);

            worldLineAnimationReachHalf = false;
            worldLineAnimation = true;
            this.isUnlockNextWorld = isUnlockNextWorld;
        } catch (Exception e) {
            // Exceptions are sent to errorController with the "NHC686:" prefix and are not
            // rethrown.
            errorController.SubmitError("NHC686:" + e.Message, false);
        }
    }

    /// <summary>
    /// Starts the unlock animation of world worldID's panel with true, whereas the path from
    /// Update's line animation passes false.
    /// </summary>
    public void UnlockWorldAnimPurchase(int worldID) {
        worldsUIList[worldID - 1].StartUnlockWorldAnimation(true);
    }

    #endregion

    /// <summary>
    /// Redraws every panel from saved progress. The fast mode fraction is ProgressWorld1 / 51f, so
    /// 34 gives about 0.67; the float divisor keeps the result from being truncated to 0. The loop
    /// relies on worldsUIList holding worldCount entries, one added per world by CreateWorlds.
    /// </summary>
    public void RefreshWorldUIsView() {
        try {
            fastModeButton.SetFastModeButtonProgress(GameData.ProgressWorld1 / 51f);

            for (int i = 0; i < worldCount; i++) {
                worldsUIList[i].RefreshThisWorldView();
                if (Progress.GetProgressInWorld(i + 1) == 51) {
                    // The last world has no outgoing line, so the index is checked against
                    // worldsLineList. A filled child is added under each line whose world has
                    // progress 51 and that has none yet.
                    if (i < worldsLineList.Count && worldsLineList[i].transform.childCount == 0) {
                        var newLine = Instantiate(worldLinesPrefab, worldsLineList[i].transform);
                        newLine.GetComponent<Image>().color = Color.white;
                        var rt = newLine.GetComponent<RectTransform>();
                        rt.anchorMax = new Vector2(0, 0.5f);
                        rt.anchorMin = new Vector2(0, 0.5f);
                        rt.localPosition = new Vector3(0f, 0f, 0f);
                        rt.sizeDelta = new Vector2(500f, 20f);
                    }
                }
            }

            // The instrument panel is initialised only after all panels are refreshed. An
            // exception anywhere above skips it and is reported with the "NHC704:" prefix.
            instrumentController.InitializePanel();
        } catch (Exception e) {
            errorController.SubmitError("NHC704:" + e.Message, false);
        }
    }
}

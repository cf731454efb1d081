/*
 * Tracks the fast-mode score, level and high score. CalculateScore adds BLOCK_SCORE_EACH times a
 * combo multiplier. CalculateComboALPHA derives that multiplier from the timer controller's
 * recent-block timing checks, using two latched tiers. CheckLevelUp compares the score with a
 * power curve for the current level. The high score is loaded from device storage in Start and
 * written back by SaveHighScore, and failures in saving, level lookup and leaderboard reporting go
 * to the error controller instead of being thrown.
 */
using UnityEngine;
using System;

public class ScoreManager : MonoBehaviour
{
    [Header("Score Manager")]
    [HideInInspector]
    public int currentLevelNumber = 1;
    public int MAX_LEVEL = 30;
    public float BLOCK_SCORE_EACH;
    [Header("Combo 1")]
    public int COMBO_1_LAST_BLOCKS_COUNT;
    public float COMBO_1_TIME;
    public float COMBO_1_ALPHA;
    public int COMBO_1_ADVANTEGA;

    [Header("Combo 2")]
    public int COMBO_2_LAST_BLOCKS_COUNT;
    public float COMBO_2_TIME;
    public float COMBO_2_ALPHA;
    public int COMBO_2_ADVANTEGA;

    [Header("Level up")]
    public float LEVELUP_POW;
    public float LEVELUP_ALPHA;

    [Header("Others")]
    public FastMode.TimerController timerController;
    public PlayStore playStore;
    public Controller.ErrorController errorController;

    private float highScore;
    private float score;

    private float combo = 1;
    private bool combo_1_On = false;
    private bool combo_2_On = false;

    private void Start()
    {
        highScore = DataStoredOnDevice.GameData.FastModeHighScore;
    }

    public void ResetGame()
    {
        combo_1_On = false;
        combo_2_On = false;
        // Only flags and totals are cleared here; the timer controller's combo timers are removed
        // only by ResetCombo.
        combo = 0;
        score = 0;
    }

    /// <summary>
    /// Advances at most one level per call, so a score past several thresholds needs repeated
    /// calls.
    /// </summary>
    public bool CheckLevelUp()
    {
        if (score >= GetLevelUpScore())
        {
            currentLevelNumber += 1;
            return true;
        }
        return false;
    }

    public float GetLevelUpScore()
    {
        // With LEVELUP_POW 2 and LEVELUP_ALPHA 1.5, level 3 needs 9 * 100 * 1.5 = 1350.
        return (float)Math.Pow(currentLevelNumber, LEVELUP_POW) * 100 * LEVELUP_ALPHA;
    }
    public float GetLevelUpScore(int levelNumber)
    {
        // Levels below 1 have a threshold of 0.
        if (levelNumber < 1)
            return 0;
        return (float)Math.Pow(levelNumber, LEVELUP_POW) * 100 * LEVELUP_ALPHA;
    }

    public void CalculateScore()
    {
        // Evaluating the combo also updates the latched tier flags, so each call can change combo
        // state.
        combo = CalculateComboALPHA();
        // With BLOCK_SCORE_EACH 10 and a combo alpha of 2, one block adds 20.
        score += combo * BLOCK_SCORE_EACH;
    }

    /// <summary>
    /// Entering a tier requires the full LAST_BLOCKS_COUNT blocks within TIME. Once latched, the
    /// tier holds while count minus ADVANTEGA blocks stay within TIME. Combo 2 is checked first,
    /// and a return of 1 means no combo.
    /// </summary>
    private float CalculateComboALPHA()
    {
        //Combo 2 Got In
        if (timerController.CheckLastBlocksTime(
                            COMBO_2_LAST_BLOCKS_COUNT - COMBO_2_ADVANTEGA,
                            COMBO_2_TIME)
            )
        {
            //Combo2 already on
            if (combo_2_On)
            {
                return COMBO_2_ALPHA;
            }

            //Combo2 Should Plus
            else if (timerController.CheckLastBlocksTime(
                                     COMBO_2_LAST_BLOCKS_COUNT,
                                     COMBO_2_TIME)
                               )
            {
                combo_2_On = true;
                return COMBO_2_ALPHA;
            }
            //Combo 1 Got In
            else if (timerController.CheckLastBlocksTime(
                                    COMBO_1_LAST_BLOCKS_COUNT - COMBO_1_ADVANTEGA,
                                    COMBO_1_TIME)
                )
            {
                //Combo1 already on
                if (combo_1_On)
                {
                    return COMBO_1_ALPHA;
                }

                //Combo1 Should Plus
                else if (timerController.CheckLastBlocksTime(
                                         COMBO_1_LAST_BLOCKS_COUNT,
                                         COMBO_1_TIME)
                                   )
                {
                    combo_1_On = true;
                    return COMBO_1_ALPHA;
                }
                else
                {
                    ResetCombo();
                    return 1;
                }
            }
            else
            {
                // The relaxed combo 2 check passed but neither tier qualifies, so everything
                // resets.
                ResetCombo();
                return 1;
            }
        }

        else
        {
            //Combo 2 Reset
            if (combo_2_On)
            {
                // Leaving combo 2 resets both tiers even if combo 1 timing holds, so combo 1 must
                // requalify with its full count on a later call.
                ResetCombo();
                return 1;
            }

            //Combo 1 Got In
            else if (timerController.CheckLastBlocksTime(
                                     COMBO_1_LAST_BLOCKS_COUNT - COMBO_1_ADVANTEGA,
                                     COMBO_1_TIME)
                )
            {
                combo_2_On = false;
                //Combo1 already on
                if (combo_1_On)
                {
                    return COMBO_1_ALPHA;
                }

                //Combo1 should plus
                else if (timerController.CheckLastBlocksTime(
                                          COMBO_1_LAST_BLOCKS_COUNT,
                                          COMBO_1_TIME
                                 ))
                {
                    combo_1_On = true;
                    return COMBO_1_ALPHA;
                }
                else
                {
                    // Only the combo 1 flag is cleared here; the timer controller's combo timers
                    // are not removed.
                    combo_1_On = false;
                    return 1;
                }


            }
            // Combo1 On & outs
            else if (combo_1_On)
            {
                ResetCombo();
                return 1;
            }


            //No combo was on
            else
            {
                return 1;
            }

        }




    }


    public int GetScore()
    {
        // Math.Round defaults to rounding halves to even, so 12.5 gives 12.
        return (int)Math.Round(score);
    }
    public void ResetScore()
    {
        score = 0;
    }

    public bool CheckHighScore()
    {
        // The comparison is strict, so equalling the stored high score does not count.
        if (score > highScore)
        {
            return true;
        }
        return false;
    }
    public void SaveHighScore()
    {
        try
        {
            Debug.Log("SAVE HIGH SCOREEEEEEEEEEEEEEEEEEEEE");
            if (CheckHighScore())
            {
                highScore = score;
                DataStoredOnDevice.GameData.FastModeHighScore = (int)Math.Round(highScore);
                Debug.Log(highScore);
                Debug.Log(DataStoredOnDevice.GameData.FastModeHighScore);
            }
        }
        catch (Exception e)
        {
            errorController.SubmitError("SCM113:" + e.Message, false);
        }
    }

    public int CalculateLevelHighScore(float hs)
    {
        try
        {
            // Returns the first level whose threshold is at least hs; a score above every
            // threshold up to MAX_LEVEL is MAX_LEVEL.
            for (int i = 1; i <= MAX_LEVEL; i++)
            {
                // With LEVELUP_POW 2 and LEVELUP_ALPHA 1, a score of 250 fails level 1 (100) and
                // passes level 2 (400), giving 2.
                if (hs <= GetLevelUpScore(i))
                {
                    return i;
                }
            }
            return MAX_LEVEL;
        }
        catch (Exception e)
        {
            errorController.SubmitError("SCM118:" + e.Message, false);
        }
        // Reached only when the loop threw.
        return 1;
    }

    public void ReportScoreToLeaderboard()
    {
        try
        {
            // The cast truncates the fraction, whereas GetScore rounds.
            playStore.ReportScoreToFastModeLeaderboard((long)score);
        }
        catch (Exception e)
        {
            errorController.SubmitError("SCM128:" + e.Message, false);
        }
    }

    public float GetComboValue()
    {
        // Querying re-runs the evaluation, so latched tier state can change just by reading the
        // value.
        combo = CalculateComboALPHA();
        return combo;
    }

    public enum ComboType { NoCombo, Combo1, Combo2 };
    public ComboType GetComboType()
    {
        combo = CalculateComboALPHA();
        // Exact float comparison; if both alphas are equal, Combo1 wins, and a COMBO_1_ALPHA of 1
        // makes the no-combo result read as Combo1.
        if (combo == COMBO_1_ALPHA)
        {
            return ComboType.Combo1;
        }
        if (combo == COMBO_2_ALPHA)
        {
            return ComboType.Combo2;
        }
        return ComboType.NoCombo;
    }

    public void ResetCombo()
    {
        combo = 1;
        combo_1_On = false;
        combo_2_On = false;
        timerController.RemoveComboTimers();
    }
}

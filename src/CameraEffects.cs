/*
 * Runs a timed vignette pulse on the LensAberrations component: GameOverAnimation or
 * ReviveAnimation resets the state, and Update ramps intensity up for the first 80% of
 * gameOverAnimMaxTime and back down for the last 20%. On entering the down ramp it fires one
 * callback on fastMode, chosen by which method started the pulse. Only the camera marked isPrimary
 * forwards that callback.
 */
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

public class CameraEffects : MonoBehaviour {

    float gameOverAnimMaxTime = 3.3f; //Tiempo total que dura la animacion de GameOver
    public bool isPrimary;

    public FastModeController fastMode;

    LensAberrations lensEffect;

    bool gameOverAnim;
    float gameOverAnimTime;
    bool gameOverAnimCallback;

    bool callBackToRevive;

    void Awake () {
        lensEffect = GetComponent<LensAberrations>();
    }

    // Update is called once per frame
    void Update () {
        if(gameOverAnim) {
            gameOverAnimTime += Time.deltaTime;

            if(gameOverAnimTime >= gameOverAnimMaxTime) {
                gameOverAnimTime = gameOverAnimMaxTime;
                gameOverAnim = false;
                lensEffect.vignette.enabled = false;
            } else if(gameOverAnimTime >= gameOverAnimMaxTime*0.8f) {
                lensEffect.vignette.intensity = 3 - 3*(gameOverAnimTime-gameOverAnimMaxTime*0.8f)/(gameOverAnimMaxTime*0.2f);
                // The flag makes the callback fire once per pulse even though this branch runs on
                // many frames.
                if(gameOverAnimCallback == false) {
                    gameOverAnimCallback = true;
                    if(callBackToRevive == false)
                        CallbackGameOverAnimation();
                    else
                        CallbackReviveAnimation();
                }
            } else {
                // Linear rise, e.g. at 1.32 s intensity is 3*1.32/2.64 = 1.5.
                lensEffect.vignette.intensity = 3 * gameOverAnimTime/(gameOverAnimMaxTime*0.8f);
            }
        }
    }

    public void GameOverAnimation () {
        callBackToRevive = false;
        gameOverAnimCallback = false;
        lensEffect.vignette.enabled = true;
        lensEffect.vignette.intensity = 0;
        gameOverAnimTime = 0;
        gameOverAnim = true;
    }

    /// <summary>
    /// Identical to GameOverAnimation except that the mid-pulse callback goes to the revive
    /// handler.
    /// </summary>
    public void ReviveAnimation () {
        callBackToRevive = true;
        gameOverAnimCallback = false;
        lensEffect.vignette.enabled = true;
        lensEffect.vignette.intensity = 0;
        gameOverAnimTime = 0;
        gameOverAnim = true;
    }

    private void CallbackGameOverAnimation () {
        if(isPrimary == true) {
            fastMode.Event_GameOverFinished();
        }
    }

    private void CallbackReviveAnimation () {
        if(isPrimary == true) {
            fastMode.ReviveAnimationCallback();
        }
    }
}

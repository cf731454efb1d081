/*
 * Plays the splash animation: after a one-second delay a hue mask slides along x, then a headphone
 * image and its text fade in. Once the fade or a general timer is far enough along and the
 * loader's consent panel is hidden, it lets the loader's pending scene load activate. Any
 * exception is reported to the error controller with the prefix SA100.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashAnimation : MonoBehaviour
{
    public Controller.ErrorController errorController;
    public Transform hueMask;
    public SpriteRenderer headphone;
    public Text useHeadphone;
    public SplashLoader loader;
    bool startAnim = false;
    float speed = 50;
    float time = 0;
    float delayTime = 0;
    private float hueInitialX;
    bool fadeIn = false;
    float fadeInTime = 0;
    float generalTime = 0;

    void Start()
    {
        hueInitialX = hueMask.position.x;
    }

    void Update()
    {
        try
        {
            // Frames longer than 0.1 s are skipped, so a hitch does not move the animation
            // forward.
            if (Time.deltaTime < 0.1f)
            {

                if (!startAnim)
                {
                    delayTime += Time.deltaTime;
                    if (delayTime >= 1)
                        startAnim = true;
                }
                else
                {
                    time += Time.deltaTime * speed;
                    // The mask moves while its x is at or below the negated start x; a start of
                    // -10 keeps it moving until it passes 10, offset by time*1.5.
                    if (hueMask.position.x <= hueInitialX * -1)
                        hueMask.position = new Vector3(hueInitialX + time * 1.5f, hueMask.position.y);
                    else
                        fadeIn = true;
                }
                if (fadeIn)
                {
                    fadeInTime += Time.deltaTime;
                    // Alpha equals the seconds spent fading, so it reaches 1 after one second.
                    headphone.color = new Color(1, 1, 1, fadeInTime);
                    useHeadphone.color = new Color(1, 1, 1, fadeInTime);
                    if (fadeInTime >= 2.5f && !loader.consentPanel.activeSelf)
                    {
                        loader.async.allowSceneActivation = true;
                    }
                }

            }
            // Only frames under 0.1 s are counted, so on a slow device the 5.5 s fallback can take
            // longer in real time.
            if (Time.deltaTime < 0.1f)
            {
                generalTime += Time.deltaTime;
                // Activates the next scene after 5.5 seconds even if the mask never finishes,
                // unless the consent panel is open (it activates the scene once closed).
                if (generalTime >= 5.5f && !loader.consentPanel.activeSelf)
                {
                    loader.async.allowSceneActivation = true;
                }
            }
        }
        catch (System.Exception e)
        {

            errorController.SubmitError("SA100:" + e.Message, false);
        }
       
    }

}

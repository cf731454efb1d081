/*
 * Shows a tap hint: the finger tilts, then swings back while a circle grows and fades, four times,
 * before both images fade out and the object deactivates. EndAnim skips straight to the fade-out.
 */
using UnityEngine;
using UnityEngine.UI;

public class FingerGuide : MonoBehaviour {

    public RectTransform fingerTransform;
    public RectTransform circleTransform;
    public Image fingerImage;
    public Image circleImage;

    bool anim;
    float animTime;
    float animMaxTime1 = 0.3f; //Tiempo en que el finger estará colocado para la animación
    float animMaxTime2 = 0.7f; //Tiempo que tardará el finger en realizar la animación
    int animPhase = 1; //1 es cuando no se pulsa, 2 es cuando si
    bool outAnim;
    int animCount;

    void Awake () {
        fingerTransform.localRotation = Quaternion.identity;
        circleTransform.localScale = new Vector3(0,0,0);
        fingerImage.color = new Color(1,1,1,1);
        circleImage.color = new Color(1,1,1,1);
        anim = true;
    }

    void Update () {
        // After four completed cycles the loop stops and the fade-out takes over.
        if(animCount >= 4) {
            anim = false;
            outAnim = true;
        }

        // Frames longer than 0.1 s are skipped entirely and do not advance animTime, which stops a
        // hitch from jumping a phase.
        if(anim && Time.deltaTime < 0.1f) {
            animTime += Time.deltaTime;

            if(animPhase == 1) {
                if(animTime >= animMaxTime1) {
                    animTime = 0;
                    animPhase = 2;
                    circleImage.color = new Color(1,1,1,1);
                } else {
                    // Rotates 1 degree per frame, so the tilt reached in 0.3 s depends on frame
                    // rate.
                    fingerTransform.Rotate(new Vector3(0,0,1));
                }
            }

            // Checked right after phase 1, so the switch frame also runs one phase 2 step.
            if(animPhase == 2) {
                if(animTime >= animMaxTime2) {
                    animTime = 0;
                    animPhase = 1;
                    fingerTransform.localRotation = Quaternion.identity;
                    circleTransform.localScale = new Vector3(0,0,0);
                    // Alpha is left at 0 after each cycle, so the circle is invisible until phase
                    // 1 ends.
                    circleImage.color = new Color(1,1,1,0);
                    animCount++;
                } else {
                    // Turns back about 0.43 degrees per frame, which is 1 scaled by 0.3/0.7.
                    fingerTransform.Rotate(new Vector3(0,0,-1*animMaxTime1/animMaxTime2));
                    circleTransform.localScale = new Vector3(circleTransform.localScale.x + 0.07f, circleTransform.localScale.y + 0.07f, circleTransform.localScale.z);
                    circleImage.color = new Color(1,1,1, circleImage.color.a - 0.03f);
                }
            }
        }
        if(outAnim && Time.deltaTime < 0.1f) {
            fingerImage.color = new Color(1,1,1, fingerImage.color.a - 0.1f);
            circleImage.color = new Color(1,1,1, circleImage.color.a - 0.1f);

            // Both must drop below zero; from full alpha the finger needs 11 steps of 0.1, and
            // only then the object deactivates.
            if(fingerImage.color.a < 0 && circleImage.color.a < 0) {
                outAnim = false;
                this.gameObject.SetActive(false);
            }
        }
    }

    public void EndAnim () {
        anim = false;
        outAnim = true;
    }
}

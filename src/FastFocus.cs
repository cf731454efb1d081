/*
 * After an initial eight-second wait, shakes this UI element in bursts of two 40-frame wiggles,
 * then rests for delayMax seconds and repeats.
 */
using UnityEngine;

public class FastFocus : MonoBehaviour {

    float delayMax = 15;
    float delayTime;

    float initialDelayTime;
    bool isInitial = true;

    bool isDelay;
    RectTransform rt;
    int animTime;

    int animCount;
    int animCountMax = 1; //Cantidad de anims por cada delay #

    int rotationSign = 1;

    void Awake () {
        rt = GetComponent<RectTransform>();
    }

    void Update () {

        if(isInitial) {
            initialDelayTime += Time.deltaTime;
            if(initialDelayTime > 3 + 5) { //3 sec del startPrompt, 5 sec del delay para que se haga la animación
                isInitial = false;
            }
        } else {
            if(isDelay == false) {
                animTime++;
                // With animCountMax 1, animCount reaches 1 and replays, then 2 and starts the
                // rest, so each burst has two wiggles.
                if(animTime > 40) {
                    animTime = 0;
                    animCount++;
                    if(animCount > animCountMax) {
                        isDelay = true;
                    } else {
                        rt.localRotation = Quaternion.identity;
                    }
                } else {
                    // Flipping every 5 frames swings the element back and forth by 1.5 degrees per
                    // frame.
                    if(animTime%5 == 0)
                        rotationSign *= -1;
                    rt.Rotate(new Vector3(0,0,1.5f)*rotationSign);
                }
            } else {
                delayTime += Time.deltaTime;
                if(delayTime > delayMax) {
                    // Rotation is reset only after the rest, so the element holds its last tilt
                    // while waiting.
                    rt.localRotation = Quaternion.identity;
                    animCount = 0;
                    delayTime = 0;
                    isDelay = false;
                }
            }
        }
    }
}

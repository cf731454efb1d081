/*
 * Plays a short frame-counted pop on the attached block's layer2 object after GetStarted, and
 * holds the shadow objects and fade rates used while that block clears. GetStarted must run before
 * the first Update that animates, because both branches of Update dereference attachedBlock. The
 * end branch of Update and the DestroyEverything and DestroyShadows methods all reset the block's
 * isAnimating flag, and the end branch also resets isClearAnimating before destroying this object.
 */
using UnityEngine;
using Controller;
using Controller.InGame;

public class BoxShadowingParticle : MonoBehaviour {

    /// <summary>
    /// Counts frames, not seconds, so the pop lasts eight frames whatever the frame rate.
    /// </summary>
    private int startTime;
    private bool startAnim;
    private float endTime;
    private bool endAnim; //Hay que terminar de animar

    private float scaleFactor = 0.2f; //Mientras mas grande el número, mas rapido se animará de crecer y decrecer el shadow
    private float alphaFactor = 0.2f; //Mientras mas grande el número, mas rapido se animará desvanecer el shadow
    private float scaleQuantity = 0.07f; //Mientras mas grande el número, mas rapido se animará desvanecer el Block Cuando se cae (cuando anima el shadow)

    private GameObject shadowStart;
    private SpriteRenderer shadowStartRenderer;
    private GameObject shadowEnd;
    private SpriteRenderer shadowEndRenderer;

    private Sprite BlockShadow;

    private Color BlockColor;
    private Color VoidColor;

    private Block attachedBlock;

    private SpriteRenderer gameObjectSR;

    /// <summary>
    /// Stores the block and restarts the pop from frame zero, so calling it again mid-pop starts
    /// over from the current scale.
    /// </summary>
    public void GetStarted(Block block){
        attachedBlock = block;
        startTime = 0;
        startAnim = true;
    }

    void Update () {   
        if(startAnim) {
            startTime++;
            // Trace from scale 1: frames 1 to 3 grow to 1.06, frames 4 to 7 shrink to 0.98, and
            // frame 8 snaps back to exactly 1.
            if(startTime >= 4 + 4) {
                startAnim = false;
                // Snapping to one removes the drift left by the uneven three-up, four-down steps.
                attachedBlock.layer2GameObject.transform.localScale = Vector3.one;
            } else {
                if(startTime >= 4) {
                    attachedBlock.layer2GameObject.transform.localScale = new Vector3(attachedBlock.layer2GameObject.transform.localScale.x-0.02f, 
                        attachedBlock.layer2GameObject.transform.localScale.y-0.02f, 1);
                } else {
                    attachedBlock.layer2GameObject.transform.localScale = new Vector3(attachedBlock.layer2GameObject.transform.localScale.x+0.02f, 
                        attachedBlock.layer2GameObject.transform.localScale.y+0.02f, 1);
                }
            }
        }

        if(endAnim) {
            // endTime accumulates, so each frame's growth and alpha loss are larger than the last
            // and the fade speeds up over time.
            endTime += Time.deltaTime;
            shadowEnd.transform.localScale = new Vector3(shadowEnd.transform.localScale.x + endTime*scaleFactor, 
                                                         shadowEnd.transform.localScale.x + endTime*scaleFactor, 1);
            shadowEndRenderer.color = new Color(shadowEndRenderer.color.r, shadowEndRenderer.color.g, shadowEndRenderer.color.b, 
                                                shadowEndRenderer.color.a - endTime*alphaFactor);

            // The guard stops subtracting once alpha reaches zero or below.
            if (gameObjectSR.color.a > 0)
            {
                gameObjectSR.color = new Color(gameObjectSR.color.r, gameObjectSR.color.g, gameObjectSR.color.b, 
                                                    gameObjectSR.color.a - scaleQuantity);
            }

            if(shadowEndRenderer.color.a <= 0) {
                endAnim = false;
                attachedBlock.isAnimating = false;
                attachedBlock.isClearAnimating = false;
                Destroy(shadowEnd);
                Destroy(this.gameObject);
            }
        }
    }

    public void DestroyBlock () {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Unity's bool check on an Object is false once it is destroyed, so calling this twice does
    /// not destroy anything twice.
    /// </summary>
    public void DestroyEverything () {
        attachedBlock.isAnimating = false;
        if(shadowStart)
            Destroy(shadowStart);
        if(shadowEnd) {
            Destroy(shadowEnd);
            // Only a partly faded sprite is forced to fully transparent; one still opaque or
            // already invisible is left as it is.
            if (gameObjectSR.color.a < 1 && gameObjectSR.color.a > 0)
            {
                gameObjectSR.color = new Color(gameObjectSR.color.r, gameObjectSR.color.g, gameObjectSR.color.b, 0);
            }
        }
    }

    /// <summary>
    /// Same as DestroyEverything but leaves this object's sprite alpha untouched.
    /// </summary>
    public void DestroyShadows () {
        attachedBlock.isAnimating = false;
        if(shadowStart)
            Destroy(shadowStart);
        if(shadowEnd) {
            Destroy(shadowEnd);
        }
    }

    public void FadeFaster () {
        if(DataStoredOnDevice.GameData.Instrument == 2) {
            scaleFactor = 0.2f;
            alphaFactor = 0.2f;
        }
    }
}

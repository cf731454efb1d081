/*
 * Floats a white text label upward while fading it out, then deactivates its own GameObject.
 * StartText sets the message and restores full opacity. It then picks the start height: 150 units
 * above the Awake position when the board's LvlBoardX is at least 10 with the special camera
 * active, or at least 8 without it. Update then drives the motion each frame until alpha drops
 * below zero. Awake must run before StartText, since it caches the components and both positions.
 */
using UnityEngine;
using UnityEngine.UI;
public class Ahsant : MonoBehaviour
{
    private RectTransform rt;
    private Text txt;
    private bool isAnimating;
    private float animTime;
    private Vector3 initialPosition, initialPositionRare;


    private AnimationController animationController;
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        txt = GetComponent<Text>();
        initialPosition = rt.localPosition;
        initialPositionRare = new Vector3(initialPosition.x, initialPosition.y + 150, initialPosition.z);
    }
    private void Update()
    {
        // Frames with deltaTime of 0.1 s or more are skipped entirely, so a hitch pauses the
        // animation instead of jumping it.
        if (isAnimating && Time.deltaTime < .1f)
        {

            // The alpha drop per frame is 0.003 * animTime, and animTime grows eight times faster
            // than real time, so the fade speeds up. At 60 fps the drop is about 0.0002 * n(n+1)
            // after n frames, so the text vanishes after roughly 70 frames.
            animTime += Time.deltaTime * 8;
            // The rise is a fixed 0.3 units per frame, so the distance travelled depends on frame
            // rate.
            rt.localPosition = new Vector3(
                rt.localPosition.x,
                rt.localPosition.y + 0.3f,
                rt.localPosition.z
                );
            txt.color = new Color(1f, 1f, 1f, txt.color.a - .003f * animTime);
            
            if (txt.color.a < 0)
            {
                isAnimating = false;
                gameObject.SetActive(false);
            }
        }
    }
    public void StartText(string message,AnimationController controller)
    {
        animationController = controller;
        txt.text = message;
        txt.color = (new Color(1f, 1f, 1f, 1f));
        // The board-size threshold that selects the higher start position is 10 with the special
        // camera active and 8 otherwise.
        if (animationController.cameraSpecial.gameObject.activeSelf)
        {
            if (animationController.GameController.board.LvlBoardX >= 10)
                rt.localPosition = initialPositionRare;
            else
                rt.localPosition = initialPosition;
        }
        else
        {
            if (animationController.GameController.board.LvlBoardX >= 8)
                rt.localPosition = initialPositionRare;
            else
                rt.localPosition = initialPosition;
        }

        // Resetting animTime restarts the fade at its slowest rate.
        animTime = 0;
        isAnimating = true;

    }

}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While a panel is open, stops the world list from scrolling sideways, and allows it again once
/// the panel closes.
/// </summary>
public class WorldsScroll : MonoBehaviour
{
    public AnimationController animationController;

    ScrollRect scroll;
    // Start is called before the first frame update
    void Start()
    {
        scroll = this.GetComponent<ScrollRect>();
    }

    // Update is called once per frame
    void Update()
    {

        // Set on every frame rather than on open and close, so the lock follows panelIsOpen
        // however the panel changes.
        if (animationController.panelIsOpen)
        {
            scroll.horizontal = false;
        }
        else
        {
            scroll.horizontal = true;
        }
    }
}

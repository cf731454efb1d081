/*
 * Tells a drag apart from a tap on the world view. A drag sets a flag that swallows its
 * pointer-up, while a plain pointer-up starts a game in the current world if the world controller
 * is enabled and idle. Both handlers look up their controllers by scene object name when no
 * reference was assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Controller;

public class DragManager : MonoBehaviour
{
    [HideInInspector]
    public bool isDragging = false;

    public NewHomeController newHomeController;
    public WorldController worldController;

    void Start()
    {
        
    }

    /// <summary>
    /// Every drag is flagged, so its pointer-up is never taken as a tap, even when the world
    /// controller became idle during the drag.
    /// </summary>
    public void OnBeginDrag()
    {
        
        if (worldController == null)
        {
            worldController = GameObject.Find("WorldController").GetComponent<WorldController>();
        }
        if (newHomeController == null)
        {
            newHomeController = GameObject.Find("WorldsBG").GetComponent<NewHomeController>();
        }
        isDragging = true;
    }

    public void OnPointerUp()
    {
        if (isDragging)
        {
            // Clearing the flag here means only the pointer-up that ends a drag is skipped; the
            // following one is judged as a tap again.
            isDragging = false;
            return;
        }
        if (worldController == null)
        {
            worldController = GameObject.Find("WorldController").GetComponent<WorldController>();
        }
        if (newHomeController == null)
        {
            newHomeController = GameObject.Find("WorldsBG").GetComponent<NewHomeController>();
        }
        if (worldController.enabled && worldController.state == WorldController.State.WorldIdle)
        {
            newHomeController.StartGameInCurrentWorld();
        }
    }
}

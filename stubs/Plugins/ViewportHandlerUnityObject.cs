// Stand-in for the ViewportHandler asset (fits a camera's view to a size in world units): the size
// the game sets is kept.
using UnityEngine;

public class ViewportHandlerUnityObject : MonoBehaviour
{
    public float UnitsSize;
}

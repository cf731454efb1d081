/*
 * Destroys its own GameObject on the first frame it has no children left.
 */
using UnityEngine;

public class BirdParent : MonoBehaviour
{

    private void Update()
    {
        if(transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }
}

/*
 * Bobs the object vertically on a five-second cycle. For the first four seconds it moves 0.03
 * units per frame up or down, not scaled by frame time. It then holds still until the cycle resets
 * and the direction flips.
 */
using UnityEngine;

namespace Graphics
{
    public class PartJungle : MonoBehaviour
    {
        public bool direction = true;

        float time;

        void Update()
        {
            time += Time.deltaTime;

            if (time >= 5f)
            {
                time = 0f;

                direction = !direction;
            }
            else if (time < 4f)
            {
                if (direction)
                    transform.position = new Vector3(transform.position.x, transform.position.y + 0.03f, transform.position.z);
                else
                    transform.position = new Vector3(transform.position.x, transform.position.y - 0.03f, transform.position.z);
            }
        }
    }
}

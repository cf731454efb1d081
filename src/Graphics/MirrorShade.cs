/*
 * Repeats a cycle on the first child: it is hidden for idleTime seconds, then shown and moved
 * linearly from startY to endY over animTime seconds, then reset to startY and hidden.
 */
using UnityEngine;

namespace Graphics
{
    public class MirrorShade : MonoBehaviour
    {
        public float animTime = 2f;
        public float idleTime = 5f;
        public float startY = 7.5f;
        public float endY = -7.5f;
        private float time;
        private GameObject shade;
        private void Awake()
        {
            shade = transform.GetChild(0).gameObject;
            shade.transform.localPosition = new Vector3(0f, startY, 0f);
        }

        private void Update()
        {
            time += Time.deltaTime;
            if (time < idleTime)
            {
                shade.SetActive(false);
                return;
            }
            if (time < idleTime + animTime)
            {
                shade.SetActive(true);
                // Interpolates by the elapsed fraction: with the defaults, at time 6 the y is 7.5
                // + (-15 * 1 / 2) = 0.
                shade.transform.localPosition = new Vector3(0f, startY + ((endY - startY) * (time - idleTime) / animTime), 0f);
            }
            else
            {
                time = 0f;
                shade.transform.localPosition = new Vector3(0f, startY, 0f);
                shade.SetActive(false);
            }
        }
    }
}

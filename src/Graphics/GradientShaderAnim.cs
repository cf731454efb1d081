/*
 * Sets the sprite material's _Alpha once from alphaUser in Awake, then rotates the object about z
 * by rotationSpeed each frame. The rotation vector is built once, so later changes to
 * rotationSpeed have no effect.
 */
using UnityEngine;

namespace Graphics
{
    public class GradientShaderAnim : MonoBehaviour
    {
        private Material mat;
        private float index;
        private float alpha;
        public float alphaUser;
        public float rotationSpeed = 0.1f;
        private Vector3 rotationVector;

        private void Awake()
        {
            mat = GetComponent<SpriteRenderer>().material;
            mat.SetFloat("_Alpha", alphaUser);
            rotationVector = new Vector3(0f, 0f, rotationSpeed);
        }

        // Update is called once per frame
        private void Update()
        {
            transform.Rotate(rotationVector);
        }
    }
}

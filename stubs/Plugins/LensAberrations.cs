// Stand-in for Unity's Cinematic Image Effects lens aberrations (UnityStandardAssets.CinematicEffects):
// a camera effect of which the game drives the vignette; the settings are kept, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class LensAberrations : MonoBehaviour
    {
        public class VignetteSettings
        {
            public bool enabled;
            public float intensity;
        }

        public VignetteSettings vignette = new VignetteSettings();
    }
}

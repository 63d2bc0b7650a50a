// Stand-in for Unity Standard Assets' image effect VignetteAndChromaticAberration: keeps intensity and blur; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
        public float intensity = 0.036f;
        public float blur = 0.0f;
    }
}

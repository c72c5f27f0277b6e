// Stand-in of the standard-assets Bloom image effect: keeps the settings the scripts set; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : UnityEngine.MonoBehaviour
    {
        public float bloomThreshold;
    }
}

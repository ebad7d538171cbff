// Stand-in for Unity's Standard Assets image effect: the blur is only switched on and off.
namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
    }
}

// Stand-in for the SWS path-movement plugin (SWS), not the plugin itself: the scripts only name its
// namespace, and call none of it.
namespace SWS
{
    public class splineMove : UnityEngine.MonoBehaviour
    {
    }
}

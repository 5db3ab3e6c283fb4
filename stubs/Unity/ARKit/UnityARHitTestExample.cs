// Stands in for the ARKit plug-in's UnityARHitTestExample: on a phone a touch is hit-tested against
// the planes that ARKit found, up to maxRayDistance, and m_HitTransform is moved to the hit. There
// are no touches or planes here, so m_HitTransform stays where the scripts put it.
namespace UnityEngine.XR.iOS
{
    public class UnityARHitTestExample : MonoBehaviour
    {
        public Transform m_HitTransform;
        public float maxRayDistance = 30.0f;
    }
}

// Stand-in for the Cinemachine camera package: the cameras, the shot clip and the vector helpers
// that src/ calls. Not the package: the cameras only hold what is set on them.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public string Name => name;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform Follow;
        public LensSettings m_Lens;
    }

    public class CinemachineBrain : MonoBehaviour { }
}

namespace Cinemachine.Timeline
{
    /// <summary>A shot clip: the virtual camera it shows.</summary>
    public class CinemachineShot : Object
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }

    public class CinemachineMixer : PlayableBehaviour { }
}

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public const float Epsilon = 0.0001f;

        public static bool AlmostZero(this Vector3 v) => v.sqrMagnitude < Epsilon * Epsilon;

        /// <summary>What is left of vector once its part along planeNormal (a unit vector) is taken away.</summary>
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal) =>
            vector - Vector3.Dot(vector, planeNormal) * planeNormal;

        /// <summary>The angle in degrees from one vector to the other, negative when it turns against refNormal.</summary>
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 refNormal)
        {
            if (from.AlmostZero() || to.AlmostZero())
                return 0;
            Vector3 cross = Vector3.Cross(from, to);
            // atan2 keeps small angles exact where acos of a dot near 1 would not.
            float angle = System.MathF.Atan2(cross.magnitude, Vector3.Dot(from, to)) * Mathf.Rad2Deg;
            return Vector3.Dot(cross, refNormal) < 0 ? -angle : angle;
        }
    }
}

using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Standard Quaternion-related utilities
    /// </summary>
    public static class UnityQuaternionExtensions
    {
        /// <summary>
        /// Interpolates between a and b
        /// by t and normalizes the result.
        /// It uses the short route and won't rotate more than 180°
        /// Will take the up vector into account.
        /// </summary>
        /// <param name="qA">Start value, returned when t = 0.</param>
        /// <param name="qB">End value, returned when t = 1.</param>
        /// <param name="t">Interpolation ratio.</param>
        /// <param name="up">Reference up.</param>
        public static Quaternion SlerpWithReferenceUp(Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            // Both forwards are flattened onto the plane normal to up, so the blend is measured
            // around that up axis rather than along the great arc between qA and qB.
            var fwdA = (qA * Vector3.forward).ProjectOntoPlane(up);
            var fwdB = (qB * Vector3.forward).ProjectOntoPlane(up);

            // If either forward vanishes on the plane we revert to the traditional slerp
            if (fwdA.AlmostZero() || fwdB.AlmostZero()) 
                return Quaternion.Slerp(qA, qB, t);

            // Build a reference rotation from the projected forward
            var qFlat = Quaternion.LookRotation(fwdA, up);

            // Get 2 quaternions that are rotations in the created LookRotation space
            qA = Quaternion.Inverse(qFlat) * qA;
            qB = Quaternion.Inverse(qFlat) * qB;

            // These Euler angles are taken in the flat frame built from fwdA. LerpAngle takes the
            // shorter way round on each axis, so 350 to 10 passes through 0, not 180.
            var e1 = qA.eulerAngles;
            var e2 = qB.eulerAngles;

            var result = qFlat * Quaternion.Euler(
                Mathf.LerpAngle(e1.x, e2.x, t),
                Mathf.LerpAngle(e1.y, e2.y, t),
                Mathf.LerpAngle(e1.z, e2.z, t));
            return result;
        }

        /// <summary>
        /// Normalize a quaternion, with fallback if norm is ~0
        /// </summary>
        /// <param name="q">The (potentially unnormalized) quaternion</param>
        public static Quaternion Normalized(this Quaternion q)
        {
            var v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }

        /// <summary>
        /// Given an orientation and a forward direction, will calculate the tilt amount (x) 
        /// and pan amount (y) to get from one direction to the other.
        /// </summary>
        /// <param name="orient">The orient reference point</param>
        /// <param name="lookAtDir">Vector to a point we want to look at</param>
        /// <param name="worldUp">
        /// World Up directions, required for pan calculations
        /// </param>
        /// <returns>Angles (x = tilt amount, y = pan amount) to get from one direction to the other.</returns>
        public static Vector2 GetCameraRotationToTarget(
            this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // A zero direction has no defined target, so no rotation is asked for.
            if (lookAtDir.AlmostZero())
                return Vector2.zero;

            // Everything below works in orient's local space, where Vector3.forward is the current
            // look direction, so the returned angles are relative to orient.
            var invParent = Quaternion.Inverse(orient);
            var desiredUp = invParent * worldUp;
            lookAtDir = invParent * lookAtDir;

            // Pan around the up axis
            float panAngle = 0;
            var targetDirH = lookAtDir.ProjectOntoPlane(desiredUp);
            if (!targetDirH.AlmostZero())
            {
                var currentDirH = Vector3.forward.ProjectOntoPlane(desiredUp);
                // Forward lies along up here and has no horizontal part, so a perpendicular axis
                // is borrowed to give pan a reference: looking up borrows down, looking down up.
                if (currentDirH.AlmostZero())
                {
                    if (Vector3.Dot(Vector3.forward, desiredUp) > 0)
                        currentDirH = Vector3.down.ProjectOntoPlane(desiredUp);
                    else
                        currentDirH = Vector3.up.ProjectOntoPlane(desiredUp);
                }
                panAngle = UnityVectorExtensions.SignedAngle(currentDirH, targetDirH, desiredUp);
            }

            // Tilt around the panned right axis
            Quaternion panOrient = Quaternion.AngleAxis(panAngle, desiredUp);
            // Tilt is measured after pan is applied, around the panned right axis, so the pair can
            // be fed back through ApplyCameraRotation.
            float tiltAngle = UnityVectorExtensions.SignedAngle(
                panOrient * Vector3.forward, lookAtDir, panOrient * Vector3.right);

            return new Vector2(tiltAngle, panAngle);
        }

        /// <summary>
        /// Apply the pan and tilt angles in the correct order given the world up direction.
        /// </summary>
        /// <param name="orient">The starting orientation</param>
        /// <param name="rot">The tilt and pan angles (x = tilt, y = pan)</param>
        /// <param name="worldUp">The world up vector</param>
        /// <returns>The orientation rotated by the pan and tilt angles</returns>
        public static Quaternion ApplyCameraRotation(
            this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            Quaternion tiltOrient = Quaternion.AngleAxis(rot.x, Vector3.right);
            // Pan multiplies on the left, about worldUp, and tilt on the right, about orient's own
            // right axis, so tilting never changes the heading. For example, rot (10, 90) turns 90
            // degrees about worldUp, then pitches 10 degrees about the camera's right axis.
            return Quaternion.AngleAxis(rot.y, worldUp) * orient * tiltOrient;
        }
    }
}

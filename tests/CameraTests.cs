/*
 * Tests Cinemachine's camera rotation helpers and its timeline track inside the SceneTest harness.
 * The rotation cases do three things: round-trip a pan and tilt pair through
 * GetCameraRotationToTarget and ApplyCameraRotation, check fixed angles, and check blends around a
 * reference up axis. The track case gives a PlayableGraph an exposed-reference resolver before
 * building the mixer, because building the mixer renames clips after the cameras it can resolve.
 */
using System.Collections.Generic;
using Cinemachine;
using Cinemachine.Timeline;
using Cinemachine.Utility;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

public class CameraTests : SceneTest
{
    /// <summary>
    /// Compares each axis to three decimal places so small float error from the rotation maths
    /// passes. Vector2 values reach it through Unity's implicit conversion to Vector3, with z set
    /// to zero.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }

    [Fact]
    public void Pan_and_tilt_to_a_target_applied_back_face_the_target()
    {
        Quaternion orient = Quaternion.Euler(10, 20, 0);
        Vector3 target = new Vector3(1, 2, 3);
        Vector2 rotation = orient.GetCameraRotationToTarget(target, Vector3.up);
        Near(target.normalized, orient.ApplyCameraRotation(rotation, Vector3.up) * Vector3.forward);

        // The returned Vector2 holds pitch in x and heading in y. A target at (1,0,1) gives
        // heading 45, and one at (0,1,1) gives pitch -45, so a negative pitch looks up.
        Near(new Vector2(0, 45), Quaternion.identity.GetCameraRotationToTarget(new Vector3(1, 0, 1), Vector3.up));
        Near(new Vector2(-45, 0), Quaternion.identity.GetCameraRotationToTarget(new Vector3(0, 1, 1), Vector3.up));
        // A zero target has no direction, and the expected result is no rotation.
        Near(Vector2.zero, Quaternion.identity.GetCameraRotationToTarget(Vector3.zero, Vector3.up));

        // Looking straight up or down, the camera still turns to the target upright.
        foreach (Quaternion vertical in new[] { Quaternion.Euler(-90, 0, 0), Quaternion.Euler(90, 0, 0) })
        {
            // When pitched straight up or down, the heading is ill-defined. The result must still
            // face Vector3.right, and its up vector must keep a positive y.
            Quaternion turned = vertical.ApplyCameraRotation(vertical.GetCameraRotationToTarget(Vector3.right, Vector3.up), Vector3.up);
            Near(Vector3.right, turned * Vector3.forward);
            Assert.True((turned * Vector3.up).y > 0);
        }
    }

    [Fact]
    public void Slerp_around_an_up_axis_blends_heading_and_pitch_the_short_way()
    {
        // Halfway between pitch -10 at heading 0 and pitch 10 at heading 90, the pitches cancel
        // and the heading lands at 45, while up stays world up.
        Quaternion blend = UnityQuaternionExtensions.SlerpWithReferenceUp(Quaternion.Euler(-10, 0, 0), Quaternion.Euler(10, 90, 0), 0.5f, Vector3.up);
        Near(Quaternion.Euler(0, 45, 0) * Vector3.forward, blend * Vector3.forward);
        Near(Vector3.up, blend * Vector3.up);

        Quaternion up = Quaternion.Euler(-90, 0, 0);
        Quaternion side = Quaternion.Euler(0, 90, 0);
        // Starting from straight up, the reference-up blend must match a plain Quaternion.Slerp at
        // 0.3.
        Near(Quaternion.Slerp(up, side, 0.3f) * Vector3.forward, UnityQuaternionExtensions.SlerpWithReferenceUp(up, side, 0.3f, Vector3.up) * Vector3.forward);
    }

    [Fact]
    public void Normalising_and_inflating_give_the_right_numbers()
    {
        // A quaternion with only w = 2 normalises to the identity.
        Quaternion unit = new Quaternion(0, 0, 0, 2).Normalized();
        Assert.Equal((0f, 0f, 0f, 1f), (unit.x, unit.y, unit.z, unit.w));
        // Inflated grows each side by the given amount: x goes from 0 to -2 and width from 10 to
        // 14, while y goes to -1 and height from 4 to 6.
        Rect wider = new Rect(0, 0, 10, 4).Inflated(new Vector2(2, 1));
        Assert.Equal((-2f, -1f, 14f, 6f), (wider.x, wider.y, wider.width, wider.height));
    }

    /// <summary>
    /// Acts as the graph's resolver for exposed names. For a name that was not added, idValid is
    /// false and the value is null.
    /// </summary>
    class Table : Dictionary<string, Object>, IExposedPropertyTable
    {
        public Object GetReferenceValue(string id, out bool idValid)
        {
            idValid = TryGetValue(id, out Object value);
            return value;
        }
    }

    [Fact]
    public void Track_mixer_names_shots_after_their_cameras_and_takes_one_input_per_clip()
    {
        CinemachineVirtualCamera cam = Add<CinemachineVirtualCamera>(Obj("Cam A"));
        CinemachineTrack track = new CinemachineTrack();
        TimelineClip found = track.CreateClip<CinemachineShot>();
        ((CinemachineShot)found.asset).VirtualCamera.exposedName = "a";
        TimelineClip lost = track.CreateClip<CinemachineShot>();
        lost.displayName = "Shot 2";
        ((CinemachineShot)lost.asset).VirtualCamera.exposedName = "b";
        PlayableGraph graph = PlayableGraph.Create();
        // Only "a" is registered, so the second shot's reference "b" does not resolve and that
        // clip keeps "Shot 2".
        graph.SetResolver(new Table { ["a"] = cam });

        // Building the mixer names the first clip after its camera's GameObject and creates one
        // input per clip, two here.
        Playable mixer = track.CreateTrackMixer(graph, null, 2);
        Assert.Equal("Cam A", found.displayName);
        Assert.Equal("Shot 2", lost.displayName);
        Assert.Equal(2, mixer.GetInputCount());
        Assert.Equal(typeof(CinemachineMixer), mixer.GetPlayableType());
    }
}

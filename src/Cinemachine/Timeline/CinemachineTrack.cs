/*
 * Timeline track that binds a CinemachineBrain and holds CinemachineShot clips; building its mixer
 * also renames each clip after its resolved camera.
 */
using Cinemachine.Utility;
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    [Serializable]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackColor(0.53f, 0.0f, 0.08f)]
    public class CinemachineTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(
            PlayableGraph graph, GameObject go, int inputCount)
        {
            // Set the clip names according to the shot names, for clarity
            foreach (var c in GetClips())
            {
                // The TrackClipType attribute limits this track to CinemachineShot clips, and this
                // cast relies on that.
                CinemachineShot shot = (CinemachineShot)c.asset;
                var vcam = shot.VirtualCamera.Resolve(graph.GetResolver());
                // Clips whose camera does not resolve keep their current name.
                if (vcam != null)
                    c.displayName = vcam.Name;
            }

            // The mixer gets one input for each of inputCount, and CinemachineMixer does the
            // blending.
            var playable = ScriptPlayable<CinemachineMixer>.Create(graph);
            playable.SetInputCount(inputCount);
            return playable;
        }
    }
}

// Stand-in for the Unity engine's Playables and Timeline: the types that src/Cinemachine/Timeline
// calls. Not the engine: a playable only records its behaviour's type and its input count, and a
// track only holds its clips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Looks up objects by the names that exposed references carry.</summary>
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        /// <summary>The resolver's object for exposedName, else defaultValue.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool idValid);
                if (idValid)
                    return value as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    public class PlayableBehaviour { }

    public struct PlayableGraph
    {
        IExposedPropertyTable resolver;

        public static PlayableGraph Create() => new PlayableGraph();
        public void SetResolver(IExposedPropertyTable value) => resolver = value;
        public IExposedPropertyTable GetResolver() => resolver;
    }

    public struct Playable
    {
        internal sealed class Handle
        {
            public Type type;
            public int inputCount;
        }

        internal Handle handle;

        public int GetInputCount() => handle?.inputCount ?? 0;
        public Type GetPlayableType() => handle?.type;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        Playable playable;

        /// <summary>
        /// The graph argument is ignored here and the playable belongs to no graph, unlike Unity,
        /// where Create builds the playable inside the given graph.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T> { playable = new Playable { handle = new Playable.Handle { type = typeof(T), inputCount = inputCount } } };

        public void SetInputCount(int value) => playable.handle.inputCount = value;

        public static implicit operator Playable(ScriptPlayable<T> script) => script.playable;
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset
    {
        public enum MediaType { Animation, Audio, Texture, Video, Script, Hybrid, Group }
    }

    public class TimelineClip
    {
        public Object asset;
        public string displayName;
    }

    public abstract class TrackAsset : Object
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;

        /// <summary>Adds a clip whose asset is a new T, named after its type.</summary>
        public TimelineClip CreateClip<T>() where T : Object, new()
        {
            TimelineClip clip = new TimelineClip { asset = new T(), displayName = typeof(T).Name };
            clips.Add(clip);
            return clip;
        }

        public abstract Playables.Playable CreateTrackMixer(Playables.PlayableGraph graph, GameObject go, int inputCount);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackClipTypeAttribute : Attribute
    {
        /// <summary>
        /// These attribute constructors keep nothing of their arguments, unlike Unity's track
        /// attributes, which store the type, media type or colour they are given.
        /// </summary>
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaTypeAttribute : Attribute
    {
        public TrackMediaTypeAttribute(TimelineAsset.MediaType mediaType) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }
}

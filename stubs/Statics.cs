// Stand-in for the Unity engine: the static services that the scripts in src/ call (Random, Time,
// Input, Debug, Physics2D's raycast, Application's save folder, SceneManager). Not the engine:
// Input reads the keys the host presses, and LoadScene only records the scene asked for.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>From min up to, but not including, max.</summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>A key the host presses or lets go reads as such until the end of the next frame.</summary>
    public static class Input
    {
        static readonly System.Collections.Generic.HashSet<KeyCode> down = new System.Collections.Generic.HashSet<KeyCode>();
        static readonly System.Collections.Generic.HashSet<KeyCode> up = new System.Collections.Generic.HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void Press(KeyCode key) => down.Add(key);
        public static void Release(KeyCode key) => up.Add(key);

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Diagnostics.Debug.WriteLine(message);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>The nearest collider on a layer in layerMask whose box the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector3 d = ((Vector3)direction).normalized;
            RaycastHit2D nearest = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D box in Host.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled && !c.IsDestroyed))
            {
                Vector3 centre = box.transform.position;
                float enter = 0, exit = distance;
                if (Slab(origin.x, d.x, centre.x - box.size.x / 2, centre.x + box.size.x / 2, ref enter, ref exit)
                    && Slab(origin.y, d.y, centre.y - box.size.y / 2, centre.y + box.size.y / 2, ref enter, ref exit)
                    && enter < nearest.distance)
                {
                    nearest = new RaycastHit2D { collider = box, distance = enter };
                }
            }
            return nearest.collider is null ? new RaycastHit2D() : nearest;
        }

        // Narrows [enter, exit] to where the ray lies between min and max on one axis.
        static bool Slab(float start, float step, float min, float max, ref float enter, ref float exit)
        {
            if (step == 0)
                return start >= min && start <= max;
            float a = (min - start) / step, b = (max - start) / step;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
            return enter <= exit;
        }
    }

    public static class Application
    {
        static string folder = Path.Combine(AppContext.BaseDirectory, "persistent");

        /// <summary>A real folder for the save files; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(folder); return folder; }
            set { folder = value; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>No scene files exist: a load records the scene asked for.</summary>
    public static class SceneManager
    {
        static string loaded = "";

        public static void LoadScene(string sceneName) => loaded = sceneName;

        public static Scene GetActiveScene() => new Scene { name = loaded };
    }
}

// Stand-in for the Unity engine: time, input, resources, physics queries and rendering state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledTime, realTime;

        public static float time => (float) scaledTime;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float unscaledDeltaTime)
        {
            deltaTime = unscaledDeltaTime * timeScale;
            scaledTime += deltaTime;
            realTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            scaledTime = realTime = deltaTime = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        Return = 13
    }

    /// <summary>
    /// Answers what the host has set: Set for an axis or a button, SetKey for a key.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// An axis that was never set gives 0 here, while Unity throws an ArgumentException for an
        /// axis name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static void Set(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) {
                keys.Add(key);
            } else {
                keys.Remove(key);
            }
        }

        internal static void Reset()
        {
            axes.Clear();
            keys.Clear();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>
        /// The text of Resources/path.(any extension) in the program's folder, or null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Only a TextAsset can come back here: for any other T the cast gives null. The file
            // is read from disk beside the program, not from Unity's built Resources.
            return file == null ? null : new TextAsset(File.ReadAllText(file)) as T;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The enabled colliders of active objects on the mask's layers whose position lies within
        /// the radius.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Engine.ActiveObjects().Where(o => (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<Collider>())
                .Where(c => c.enabled && (c.transform.position - position).magnitude <= radius).ToArray();
        }
    }

    public class Collider : Behaviour
    {
    }

    /// <summary>
    /// A box of the given size about its object's position; overlaps are found each frame.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position {
            get {
                return transform.position;
            }
            set {
                transform.position = new Vector3(value.x, value.y, transform.position.z);
            }
        }

        /// <summary>
        /// Moves by velocity on each tick with no gravity, whereas a dynamic Rigidbody2D in Unity
        /// also falls under gravity and is stepped by the physics system.
        /// </summary>
        internal override void Tick(float deltaTime)
        {
            transform.position += new Vector3(velocity.x, velocity.y, 0) * deltaTime;
        }
    }

    public class Renderer : Component
    {
        private MaterialPropertyBlock properties;

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.CopyFrom(properties ?? new MaterialPropertyBlock());
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            this.properties = new MaterialPropertyBlock();
            this.properties.CopyFrom(properties);
        }
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public bool isEmpty => colors.Count == 0;

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : default;

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            colors.Clear();

            foreach (KeyValuePair<string, Color> pair in other.colors) {
                colors[pair.Key] = pair.Value;
            }
        }
    }
}

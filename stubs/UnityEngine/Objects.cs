// Stand-in for the Unity engine: objects, components and their life cycle, written from the calls
// the game's scripts make. No editor, serialisation or rendering stands behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId;

        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object, or a component of one, counts as null, as it does in the engine.
        /// </summary>
        internal virtual bool Alive => true;

        public static implicit operator bool(Object o) => !(o is null) && o.Alive;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other) || other == null && !this;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied, and passing a component throws here on the cast.
            // Unity instead copies the component's object and returns the copied component.
            GameObject source = (GameObject) (Object) original;
            return (T) (Object) Instantiate(source, source.transform.position, source.transform.rotation);
        }

        /// <summary>
        /// Copies the object and its children, with every component's fields; references into the
        /// copied tree point at the copies. The copy starts at the scene's root, then wakes.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = (GameObject) (Object) original;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, copies);
            copy.name = source.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in copies) {
                if (pair.Key is Component && !(pair.Key is Transform)) {
                    CopyFields((Component) pair.Key, (Component) pair.Value, copies);
                }
            }

            Engine.roots.Add(copy);
            copy.transform.localPosition = position;
            copy.transform.rotation = rotation;
            copy.Refresh();
            return (T) (Object) copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (Component component in source.components.Skip(1)) {
                var componentCopy = (Component) Activator.CreateInstance(component.GetType(), true);
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
            }

            foreach (Transform child in source.transform) {
                GameObject childCopy = CopyTree(child.gameObject, copies);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }

            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> copies)
        {
            if (source is Behaviour behaviour) {
                ((Behaviour) copy).enabledSelf = behaviour.enabledSelf;
            }

            // The engine's own bookkeeping lives in these base classes and is not copied.
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = field.GetValue(source);
                    // Every field is copied, private ones included, and references outside the
                    // tree are shared. Unity copies only serialised fields and gives each copy its
                    // own instance of a serialised list or plain class.
                    field.SetValue(copy, value is Object o && copies.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            }
        }

        /// <summary>
        /// Takes effect at the end of the frame, children with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored here, whereas Unity's Destroy also removes a
            // single component or frees an asset.
            if (obj is GameObject gameObject) {
                Engine.pendingDestroys.Add(gameObject);
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name) : this(name, true)
        {
            Engine.roots.Add(this);
        }

        /// <summary>
        /// An object outside the scene until it is placed; copies are made this way.
        /// </summary>
        internal GameObject(string name, bool active)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            activeInHierarchy = active;
        }

        internal override bool Alive => !destroyed;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get; private set; }
        public Transform transform => (Transform) components[0];

        public void SetActive(bool value)
        {
            if (destroyed) {
                return;
            }

            activeSelf = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);

            if (activeInHierarchy) {
                Engine.Wake(component);
            }

            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Finds an object by name among the active ones only.
        /// </summary>
        public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(o => o.name == name);

        /// <summary>
        /// Brings activeInHierarchy up to date below a change, waking what became active and
        /// disabling what stopped being so.
        /// </summary>
        internal void Refresh()
        {
            Transform parent = transform.parentTransform;
            bool active = !destroyed && activeSelf && (parent == null || parent.gameObject.activeInHierarchy);

            if (active == activeInHierarchy) {
                return;
            }

            activeInHierarchy = active;

            foreach (Component component in components.ToList()) {
                if (active) {
                    Engine.Wake(component);
                } else {
                    Engine.Sleep(component, true);
                }
            }

            foreach (Transform child in transform) {
                child.gameObject.Refresh();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Alive => gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The engine's own per-frame work for a built-in component (movement, physics).
        /// </summary>
        internal virtual void Tick(float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        internal bool awake;
        internal bool onEnableCalled;

        public bool enabled {
            get {
                return enabledSelf;
            }
            set {
                enabledSelf = value;

                if (gameObject.activeInHierarchy) {
                    if (value) {
                        Engine.Wake(this);
                    } else {
                        Engine.Sleep(this, false);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, whereas Unity refuses and logs an error.
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this));
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int yieldedFrame;
        internal bool scaled;
        internal double resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

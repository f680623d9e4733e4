// Stand-in for the Unity engine: a transform without scale. A world position is the parents'
// positions added up; a rotation is the object's own, its parents' not applied.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Transform parent => parentTransform;
        public int childCount => children.Count;

        public Vector3 position {
            get {
                return parentTransform == null ? localPosition : parentTransform.position + localPosition;
            }
            set {
                localPosition = parentTransform == null ? value : value - parentTransform.position;
            }
        }

        /// <summary>
        /// The world position stays, as the engine's default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;

            if (parentTransform == null) {
                Engine.roots.Remove(gameObject);
            } else {
                parentTransform.children.Remove(this);
            }

            parentTransform = newParent;

            if (newParent == null) {
                Engine.roots.Add(gameObject);
            } else {
                newParent.children.Add(this);
            }

            position = world;
            gameObject.Refresh();
        }

        public Transform Find(string name) => children.Find(child => child.name == name);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }
}

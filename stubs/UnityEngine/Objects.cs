// Stand-in for the Unity engine (not Unity's code): objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            // The rotation argument is ignored and the clone keeps the original's local angles,
            // whereas Unity gives the clone that rotation.
            return Engine.Clone(original, position);
        }

        public static void Destroy(Object obj) {
            // Only a GameObject can be destroyed here: a component passed in fails the cast,
            // whereas Unity would remove just that component.
            Engine.destroyed.Add((GameObject)obj);
        }

        public static void DestroyImmediate(Object obj) {
            Engine.Remove((GameObject)obj);
        }

        /// <summary>
        /// This method is empty; Unity would keep the target alive through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        // Adds a component; its Awake runs at once when the object is active in the scene.
        public T AddComponent<T>() where T : Component, new() {
            return (T)Add(new T());
        }

        internal Component Add(Component c) {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            if (activeInHierarchy) {
                Engine.Wake(this);
            }
            return c;
        }

        public void SetActive(bool value) {
            activeSelf = value;
            if (activeInHierarchy) {
                Engine.Wake(this);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        [System.NonSerialized] internal bool awoken;
        [System.NonSerialized] internal bool started;

        public void StartCoroutine(IEnumerator routine) {
            Engine.StartCoroutine(gameObject, routine);
        }
    }

    // Parents are neither rotated nor scaled here: a child's world position is its parent's plus its own.
    public class Transform : Component, IEnumerable {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Keeps the world position, as Unity does.
        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public IEnumerator GetEnumerator() {
            return children.ToList().GetEnumerator();
        }
    }
}

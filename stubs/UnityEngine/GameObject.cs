// Stands in for the Unity engine: game objects, their components and transforms, and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool _active = true;

        public int layer;
        // Set on the root of an object that stands for a prefab: it stays out of the running scene.
        public bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && !isPrefab && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            _active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found == null && !(transform.parent is null) ? transform.parent.gameObject.GetComponentInParent<T>() : found;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Coroutine { owner = this, routine = routine });
        }
    }

    // A 2D transform: world position is the parent's plus the local one; rotation turns about z.
    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] internal float angle;
        public Vector3 localScale = Vector3.one;
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 keep = position;
                Attach(value);
                position = keep;
            }
        }
        private Transform _parent;

        public Vector3 position
        {
            get { return _parent is null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent is null ? value : value - _parent.position; }
        }

        public Vector3 right
        {
            get { return Quaternion.Euler(0, 0, angle) * Vector3.right; }
            set { angle = MathF.Atan2(value.y, value.x) * 180 / MathF.PI; }
        }

        public Vector3 up
        {
            get { return Quaternion.Euler(0, 0, angle) * Vector3.up; }
            set { angle = MathF.Atan2(-value.x, value.y) * 180 / MathF.PI; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 own = new Vector3(Math.Abs(localScale.x), Math.Abs(localScale.y), Math.Abs(localScale.z));
                Vector3 above = _parent is null ? Vector3.one : _parent.lossyScale;
                return new Vector3(own.x * above.x, own.y * above.y, own.z * above.z);
            }
        }

        internal void Attach(Transform newParent)
        {
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToList().GetEnumerator();
        }
    }
}

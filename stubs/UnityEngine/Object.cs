// Stands in for the Unity engine: engine objects, Unity's null for destroyed ones, Instantiate, Destroy and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (!a && !b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone(original);
            copy.transform.position = position;
            copy.transform.angle = rotation.angle;
            Engine.Awaken(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Clone(original);
            copy.transform.Attach(parent);
            Engine.Awaken(copy);
            return copy;
        }

        /// <summary>
        /// Only a GameObject is queued here, and any other Object such as a component is left
        /// alone, unlike Unity, which can destroy a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Engine.destroying.Add(gameObject);
            }
        }

        private static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        private static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(original, map);
            foreach (KeyValuePair<object, object> pair in map.Where(p => p.Key is Component).ToArray())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            return copy;
        }

        // As Unity serializes: public fields and [SerializeField] ones, lists and [Serializable] classes copied,
        // references into the copied hierarchy pointed at the copies.
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object)
            {
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            }
            // Any other reference value is copied here, whether or not its class is
            // [Serializable], unlike Unity, which copies only serializable classes.
            object copy = Activator.CreateInstance(value.GetType());
            if (value is IList list)
            {
                foreach (object item in list)
                {
                    ((IList)copy).Add(CopyValue(item, map));
                }
            }
            else
            {
                CopyFields(value, copy, map);
            }
            return copy;
        }
    }
}

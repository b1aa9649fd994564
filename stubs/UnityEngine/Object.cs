// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
// Transform. A scene graph that Engine.cs runs frame by frame; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Returns just the name, while Unity's ToString adds the type in brackets after it.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Clones a GameObject's whole hierarchy (a component clones its GameObject and
        /// returns the clone's matching component); references inside the clone point at the
        /// clone's own parts. Other objects are copied as they are.</summary>
        public static Object Instantiate(Object original)
        {
            if (original is Component component)
            {
                GameObject copy = Instantiate(component.gameObject);
                return copy.components[component.gameObject.components.IndexOf(component)];
            }
            if (!(original is GameObject source))
            {
                return (Object)original.MemberwiseClone();
            }
            var map = new Dictionary<Object, Object>();
            Engine.building++;
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is MonoBehaviour mb) RemapFields(mb, map);
            }
            Engine.building--;
            Engine.Activate(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components.Skip(1))
            {
                // MemberwiseClone copies every field, private and non-serialized ones too, while
                // Unity's Instantiate copies only serialized fields.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) mb.ResetState();
                go.components.Add(copy);
                map[c] = copy;
            }
            if (parent != null) go.transform.parent = parent;
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void RemapFields(Object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(target, mapped);
                    }
                    else if (value is Object[] array && array.Any(e => !ReferenceEquals(e, null) && map.ContainsKey(e)))
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (!ReferenceEquals(copy[i], null) && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
                        }
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys at once, unlike Unity's Destroy, which waits until after the current Update
        /// loop.
        /// </summary>
        public static void Destroy(Object o) { DestroyImmediate(o); }

        public static void DestroyImmediate(Object o)
        {
            if (IsNull(o)) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Engine.Deactivate(go);
                go.transform.parent = null;
                Engine.MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Engine.Disable(mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        /// <summary>Every live object of type T in the scene; inactive ones only when asked.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Engine.objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy))
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public string tag = "Untagged";

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.HierarchyChanged(this, was);
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy && Engine.loaded) Engine.Enable(mb);
            return c;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// A message that no script handles is silently dropped here, whereas Unity's default logs
        /// an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Call(mb, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }
    }

    /// <summary>Position, scale and a rotation about Z; the world position adds up the parents'
    /// local positions.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal Transform() { }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // The local position is kept, so the world position moves with the new parent,
                // whereas Unity's parent setter keeps the world position.
                bool was = gameObject.activeInHierarchy;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                Engine.HierarchyChanged(gameObject, was);
            }
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored, unlike Unity, which applies them to the local
            // position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>
        /// Same as localRotation even under a parent, whereas Unity combines the parents' rotations
        /// into it.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }
    }
}

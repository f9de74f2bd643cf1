// Stand-in for the Unity engine (UnityEngine): objects, components and the transform hierarchy.
// A plain replacement written from the callers in src/; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Objects, GameObjects, components and transforms whose equality treats destroyed objects as
    /// null. Each GameObject keeps its transform in its component list and hands registration,
    /// activation changes and lookups to Runtime. World position, rotation and scale are derived by
    /// walking up the parent chain.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { Runtime.Destroy(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // The root of whatever hierarchy holds the object is kept here, whereas Unity keeps
            // only root GameObjects and warns without keeping anything when given a child.
            if (go) go.transform.root.gameObject.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T t = (T)Cloner.Clone(original, null, null);
            Cloner.RootOf(t).transform.SetParent(parent, false);
            return t;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            return Runtime.ActiveComponents().OfType<T>().FirstOrDefault();
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Runtime.ActiveComponents().OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, wasActive, asset, keep;
        internal readonly long order;
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// is assigned.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            order = Runtime.NextOrder();
            asset = Runtime.BuildingAsset;
            bool rect = types.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Runtime.Register(this);
            foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Runtime.Refresh(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        /// <summary>
        /// Inactive parents are searched too, whereas Unity's form without an includeInactive
        /// argument skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (Transform c in go.transform.children.ToList()) Collect(c.gameObject, includeInactive, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.Adopt(transform);
                components[components.IndexOf(transform)] = rt;
                transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) Runtime.Refresh(this, b);
            return c;
        }

        public static GameObject Find(string name)
        {
            // Only the exact name is matched, so a path such as "A/B" finds nothing unless an
            // object bears that whole name, whereas Unity's Find follows such paths down the
            // hierarchy.
            return Runtime.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInParent<T>() where T : Component { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool awoken, started, enableCalled;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; if (gameObject != null) Runtime.Refresh(gameObject, this); }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }
    }

    public enum Space { World, Self }

    public class Transform : Component, System.Collections.IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void Adopt(Transform old)
        {
            gameObject = old.gameObject;
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentT = this;
            localPosition = old.localPosition; localRotation = old.localRotation; localScale = old.localScale;
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public System.Collections.IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        /// <summary>
        /// World scale is applied along the final rotation. This matches Unity's matrix only while
        /// no ancestor combines non-uniform scale with a rotated child, a case where Unity would
        /// skew.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Rotate(Vector3 euler, Space space = Space.Self)
        {
            if (space == Space.Self) localRotation = localRotation * Quaternion.Euler(euler);
            else rotation = Quaternion.Euler(euler) * rotation;
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Runtime.Refresh(gameObject);
        }
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            // This is taken straight from localPosition. In Unity it is measured from the anchor
            // reference point, so the two agree only when that point lies at the parent's pivot.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        /// <summary>The rectangle in screen pixels, for an overlay canvas whose world units are pixels.</summary>
        public Rect ScreenRect()
        {
            Vector3 p = position, s = lossyScale;
            float w = sizeDelta.x * Math.Abs(s.x), h = sizeDelta.y * Math.Abs(s.y);
            return new Rect(p.x - w / 2, p.y - h / 2, w, h);
        }
    }
}

// Stands in for Unity's engine core: Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        readonly int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() { return m_InstanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return m_InstanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent); }
        /// <summary>
        /// worldPositionStays is ignored here. The copy always keeps the original's local position,
        /// rotation and scale under the new parent, which Unity does only when the flag is false.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Clone(original, parent); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var o = Cloner.Clone(original, parent);
            var t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        // As in the engine, Destroy takes effect at the end of the frame; DestroyImmediate at once.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                PlayerLoop.After(t, () => DestroyImmediate(obj), true);
            }
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, and an asset is destroyed like any scene object. Unity
        /// refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.OnDestroyObject();
        }
        /// <summary>
        /// The body is empty in this stub. Unity moves the object's root into a scene that is kept
        /// across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal virtual void OnDestroyObject() { m_Destroyed = true; }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        /// <summary>
        /// Only components are searched, so asking for typeof(GameObject) gives null here. Unity
        /// can return a GameObject for that type.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in GameObject.s_All)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c) && c)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public enum Space { World = 0, Self = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        internal bool m_Asset;

        // A loaded prefab: kept out of the scene (not found, never active) until it is instantiated.
        internal static GameObject MakeAsset(string name)
        {
            var go = new GameObject(name);
            go.m_Asset = true;
            s_All.Remove(go);
            return go;
        }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every GameObject made this way gets a RectTransform here. Unity gives such an object
            // a plain Transform.
            var t = new RectTransform();
            t.m_GameObject = this;
            m_Components.Add(t);
            s_All.Add(this);
            if (components != null)
            {
                foreach (var c in components)
                {
                    AddComponent(c);
                }
            }
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws a UnityException when code
        /// sets a tag that is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroyed || t.m_GameObject.m_Asset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        internal void SetActiveSilently(bool value) { m_ActiveSelf = value; }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf || m_Destroyed)
            {
                return;
            }
            var parent = transform.m_Parent;
            bool parentActive = parent == null || parent.gameObject.activeInHierarchy;
            m_ActiveSelf = value;
            if (parentActive)
            {
                Messages.ActiveChanged(this, value);
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            GameObject root = null;
            foreach (var go in s_All)
            {
                if (go.name == rootName && (slash < 0 ? go.activeInHierarchy : go.transform.m_Parent == null && go.activeSelf))
                {
                    root = go;
                    break;
                }
            }
            // When no root matches, one is created here, and Transform.Find creates any missing
            // children along the path. So a non-empty name never gives null, while Unity returns
            // null when nothing is found.
            if (root == null)
            {
                root = new GameObject(rootName);
            }
            return slash < 0 ? root : root.transform.Find(path.Substring(slash + 1)).gameObject;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_All.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return transform;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.Register(mb);
            }
            if (c is Behaviour b && activeInHierarchy)
            {
                Messages.Awaken(b);
            }
            return c;
        }

        internal Component Find(Type type)
        {
            foreach (var c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }
        // Prefabs are not written: a concrete component that is asked for and absent is made on the spot.
        internal Component FindOrAdd(Type type)
        {
            var c = Find(type);
            if (c == null && !m_Destroyed && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)
                && !type.ContainsGenericParameters)
            {
                c = AddComponent(type);
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)FindOrAdd(typeof(T)); }
        public Component GetComponent(Type type) { return FindOrAdd(type); }
        public bool TryGetComponent<T>(out T component) { component = (T)(object)Find(typeof(T)); return component != null; }
        public T[] GetComponents<T>() { return m_Components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
        public Component[] GetComponents(Type type) { return m_Components.FindAll(c => type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(type, includeInactive, found, true);
            // When nothing is found in the tree, FindOrAdd adds the component to this object if
            // the type is a concrete component. Unity returns null in that case.
            return found.Count > 0 ? found[0] : FindOrAdd(type);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<Component>();
            Collect(typeof(T), includeInactive, found, false);
            return found.ConvertAll(c => (T)(object)c).ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(type, includeInactive, found, false);
            return found.ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.m_Parent)
            {
                var c = t.m_GameObject.Find(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }
        /// <summary>
        /// includeInactive is ignored, and inactive parents are searched too. Unity skips inactive
        /// objects when the flag is false.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.m_Parent)
            {
                list.AddRange(t.m_GameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        void Collect(Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (var c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (var child in transform.m_Children)
            {
                child.m_GameObject.Collect(type, includeInactive, found, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

        internal override void OnDestroyObject()
        {
            var t = transform;
            foreach (var child in t.m_Children.ToArray())
            {
                child.m_GameObject.OnDestroyObject();
            }
            bool wasActive = activeInHierarchy;
            foreach (var c in m_Components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Messages.Destroyed(b, wasActive);
                }
                c.m_Destroyed = true;
            }
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            s_All.Remove(this);
            base.OnDestroyObject();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return m_GameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        internal override void OnDestroyObject()
        {
            if (this is Transform)
            {
                m_GameObject.OnDestroyObject();
                return;
            }
            if (this is Behaviour b)
            {
                Messages.Destroyed(b, m_GameObject.activeInHierarchy);
            }
            m_GameObject.m_Components.Remove(this);
            base.OnDestroyObject();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        protected Transform() { }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount { get { return m_Children.Count; } }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
        // Positions and rotations are kept without the parents' scale or rotation: nothing is drawn.
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        /// <summary>
        /// Only this transform's position is added or subtracted. Unity also applies rotation and
        /// scale, so the results agree only when the transform and its parents are unrotated and
        /// unscaled.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + p; }
        public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? rotation * translation : translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        /// <summary>
        /// axis * angle is passed on as Euler angles. That rotates by angle about axis only when
        /// axis is a unit X, Y or Z vector, while Unity rotates about any axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { Rotate(axis * angle, relativeTo); }

        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// Nothing here stops p from being this transform or one of its descendants, which would
        /// close a loop in the parent chain. Unity refuses such a parent.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
            {
                return;
            }
            bool wasActive = m_GameObject.activeInHierarchy;
            var world = position;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            // Only the world position is restored, and rotation and scale stay as local values.
            // Unity also keeps the world rotation and scale when worldPositionStays is true.
            if (worldPositionStays)
            {
                position = world;
            }
            bool nowActive = m_GameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                Messages.ActiveChanged(m_GameObject, nowActive);
            }
        }
        public void DetachChildren()
        {
            foreach (var c in m_Children.ToArray())
            {
                c.SetParent(null);
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }
        /// <summary>
        /// A root transform always gives 0 here. Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // Root objects are left in place in this stub. Unity reorders the scene's root
            // objects.
            if (m_Parent == null)
            {
                return;
            }
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // Prefabs are not written: the children named along a path that are missing are made here.
        public Transform Find(string n)
        {
            if (n == null)
            {
                throw new ArgumentNullException(nameof(n));
            }
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                if (part == "..")
                {
                    t = t.m_Parent ?? t;
                    continue;
                }
                var next = t.m_Children.Find(c => c.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        Vector2 ParentSize
        {
            get { return m_Parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height); }
        }
        public Rect rect
        {
            get
            {
                if (m_Parent == null && m_GameObject.Find(typeof(Canvas)) != null)
                {
                    // A root canvas covers the screen.
                    return new Rect(-Screen.width * pivot.x, -Screen.height * pivot.y, Screen.width, Screen.height);
                }
                var ps = ParentSize;
                var size = new Vector2((m_AnchorMax.x - m_AnchorMin.x) * ps.x + m_SizeDelta.x, (m_AnchorMax.y - m_AnchorMin.y) * ps.y + m_SizeDelta.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, pivot); }
            set
            {
                var d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - pivot); }
            set
            {
                var d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            var s = m_SizeDelta;
            if (axis == Axis.Horizontal) s.x = size - (m_AnchorMax.x - m_AnchorMin.x) * ps.x;
            else s.y = size - (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
            m_SizeDelta = s;
        }
        /// <summary>
        /// The body is empty in this stub because rect is computed on every read. Unity recomputes
        /// its cached layout here.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
        void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0);
            corners[1] = new Vector3(r.xMin, r.yMax, 0);
            corners[2] = new Vector3(r.xMax, r.yMax, 0);
            corners[3] = new Vector3(r.xMax, r.yMin, 0);
        }
        /// <summary>
        /// The corners only get the position added. Unity's world corners also apply rotation and
        /// scale.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            var p = position;
            for (int i = 0; i < 4; i++)
            {
                corners[i] += p;
            }
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                {
                    return;
                }
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy)
                {
                    Messages.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;


        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Method(GetType(), methodName, true);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutine(this, null, routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    // Unity's messages (Awake, OnEnable, Start, Update, ...) found by name, public or not, as the engine does.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        // A message proper (Awake, Update, an Invoke target) takes no parameters; StartCoroutine(name, value) may pass one.
        internal static MethodInfo Method(Type type, string name, bool oneParameter = false)
        {
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue((type, name), out var m))
                {
                    for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    {
                        foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters)
                            {
                                if (m == null || mi.GetParameters().Length == 0)
                                {
                                    m = mi;
                                }
                            }
                        }
                    }
                    s_Cache[(type, name)] = m;
                }
                return m == null || oneParameter || m.GetParameters().Length == 0 ? m : null;
            }
        }


        internal static object Call(Behaviour b, string name)
        {
            if (!(b is MonoBehaviour))
            {
                return null;
            }
            var m = Method(b.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }


        internal static void Awaken(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        // The object's own active state or its place changed; children that are inactive themselves are not touched.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && !b.m_Destroyed)
                {
                    if (active)
                    {
                        Awaken(b);
                    }
                    else
                    {
                        if (b.m_Awoken && b.enabled)
                        {
                            Call(b, "OnDisable");
                        }
                        if (b is MonoBehaviour mb)
                        {
                            PlayerLoop.StopCoroutines(mb, null);
                        }
                    }
                }
            }
            foreach (var child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.activeSelf)
                {
                    ActiveChanged(child.m_GameObject, active);
                }
            }
        }

        internal static void Destroyed(Behaviour b, bool active)
        {
            if (b.m_Destroyed)
            {
                return;
            }
            if (b.m_Awoken && active && b.enabled)
            {
                Call(b, "OnDisable");
            }
            if (b.m_Awoken)
            {
                Call(b, "OnDestroy");
            }
            if (b is MonoBehaviour mb)
            {
                PlayerLoop.Unregister(mb);
            }
            b.m_Destroyed = true;
        }
    }

    // Instantiate: copies a GameObject's hierarchy with its components; references inside the copy are re-pointed.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return CloneTree(go, parent);
            }
            if (original is Component c)
            {
                var copy = CloneTree(c.gameObject, parent);
                int index = c.gameObject.m_Components.IndexOf(c);
                return copy.m_Components[index];
            }
            var o = (Object)MemberwiseCopy(original);
            o.name = original.name + "(Clone)";
            return o;
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCopy(object o) { return s_MemberwiseClone.Invoke(o, null); }

        static GameObject CloneTree(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Value is Component comp && !(comp is Transform))
                {
                    Repoint(comp, map);
                }
            }
            // Awake/OnEnable run once the copy is whole, as the engine does.
            root.transform.m_Parent = null;
            root.SetActiveSilently(false);
            root.transform.SetParent(parent, false);
            root.SetActive(original.activeSelf);
            return root;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name);
            go.tag = original.tag;
            go.layer = original.layer;
            go.SetActiveSilently(original.activeSelf);
            map[original] = go;
            var ot = original.transform;
            var t = (RectTransform)go.transform;
            var ort = (RectTransform)ot;
            t.localPosition = ot.localPosition;
            t.localRotation = ot.localRotation;
            t.localScale = ot.localScale;
            t.anchorMin = ort.anchorMin;
            t.anchorMax = ort.anchorMax;
            t.pivot = ort.pivot;
            t.sizeDelta = ort.sizeDelta;
            map[ot] = t;
            foreach (var c in original.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var copy = (Component)MemberwiseCopy(c);
                copy.m_GameObject = go;
                if (copy is Behaviour b)
                {
                    b.m_Awoken = false;
                }
                if (copy is MonoBehaviour mb)
                {
                    mb.m_Started = false;
                    PlayerLoop.Register(mb);
                }
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in ot.m_Children)
            {
                var cc = Copy(child.m_GameObject, map);
                cc.transform.m_Parent = t;
                t.m_Children.Add(cc.transform);
            }
            return go;
        }

        // As the engine's serializer does: an Object reference into the copied tree is re-pointed, arrays and lists
        // are copied, serializable classes are copied once, and what is not serialized (events' runtime listeners,
        // delegates, private fields of the game's classes) starts as in a new component.
        static void Repoint(Component comp, Dictionary<Object, Object> map)
        {
            object fresh = null;
            bool made = false;
            var stubs = typeof(Object).Assembly;
            for (var type = comp.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(comp);
                    if (v == null || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                    {
                        continue;
                    }
                    bool serialized = type.Assembly == stubs
                        || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly;
                    object nv;
                    if (v is Object o)
                    {
                        nv = map.TryGetValue(o, out var mo) && f.FieldType.IsInstanceOfType(mo) ? mo : o;
                    }
                    else if (serialized && (v is string || v.GetType().IsValueType))
                    {
                        continue;
                    }
                    else if (serialized && v is Array arr)
                    {
                        var na = (Array)arr.Clone();
                        for (int i = 0; i < na.Length; i++)
                        {
                            na.SetValue(Map(na.GetValue(i), map), i);
                        }
                        nv = na;
                    }
                    else if (serialized && v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list)
                        {
                            nl.Add(Map(e, map));
                        }
                        nv = nl;
                    }
                    else if (serialized && type.Assembly != stubs && v.GetType().IsSerializable && !(v is Delegate))
                    {
                        nv = MemberwiseCopy(v);
                    }
                    else
                    {
                        if (!made)
                        {
                            made = true;
                            try { fresh = Activator.CreateInstance(comp.GetType(), true); } catch (Exception) { }
                        }
                        if (fresh == null)
                        {
                            continue;
                        }
                        nv = f.GetValue(fresh);
                    }
                    f.SetValue(comp, nv);
                }
            }
        }

        static object Map(object e, Dictionary<Object, Object> map)
        {
            return e is Object o && map.TryGetValue(o, out var m) && m.GetType() == o.GetType() ? m : e;
        }
    }
}

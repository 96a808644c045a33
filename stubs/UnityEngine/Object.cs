// A plain stand-in for the Unity engine (not Unity): the object model, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;

        /// <summary>
        /// Each object keeps its own name in this stub, so a component's name is separate from its
        /// GameObject's, unlike Unity, where a component's name is that of its GameObject.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// A destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return id; }

        /// <summary>
        /// Called on a fresh copy once its links point into the copy.
        /// </summary>
        internal virtual void Cloned(Dictionary<Object, Object> map) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform t = (original as GameObject ?? ((Component)(Object)original).gameObject).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        /// <summary>
        /// Copies the original's object with its children into the scene, active, placed before
        /// the copies awake, and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copies = new List<GameObject>();
            foreach (GameObject go in root.Tree())
            {
                var copy = new GameObject(go, map);
                copies.Add(copy);
                foreach (Component c in go.components)
                {
                    var cc = (Component)c.MemberwiseClone();
                    cc.id = ++nextId;
                    map[c] = cc;
                    copy.components.Add(cc);
                }
                copy.transform = (Transform)map[go.transform];
            }
            foreach (GameObject copy in copies)
            {
                foreach (Component c in copy.components)
                {
                    Remap(c, map);
                    c.Cloned(map);
                }
            }
            GameObject top = copies[0];
            top.transform.parent = null;
            top.transform.localPosition = position;
            top.transform.rotation = rotation;
            // The copy is always made active here, unlike Unity, where a copy of an inactive
            // object stays inactive.
            top.activeSelf = true;
            Host.objects.AddRange(copies);
            foreach (GameObject copy in copies)
            {
                copy.Awaken();
            }
            return (T)map[original];
        }

        /// <summary>
        /// Fields are copied member by member; links into the copied tree point at the copy, and
        /// events are left empty.
        /// </summary>
        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(copy);
                    Object target;
                    if (value is Object o && map.TryGetValue(o, out target))
                    {
                        field.SetValue(copy, target);
                    }
                    else if (value is Object[] array)
                    {
                        var remapped = (Object[])array.Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array[i] != null && map.TryGetValue(array[i], out target)) remapped[i] = target;
                        }
                        field.SetValue(copy, remapped);
                    }
                    else if (value is Delegate)
                    {
                        field.SetValue(copy, null);
                    }
                }
            }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.objects)
            {
                if (go.activeInHierarchy && !go.destroyed)
                {
                    T found = go.GetComponent<T>();
                    if (found != null) return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; internal set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The default name here is "GameObject", unlike Unity, where it is "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        internal GameObject(GameObject original, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name unchanged in this stub, unlike Unity, which adds
            // "(Clone)" to the name of the copied root.
            name = original.name;
            tag = original.tag;
            layer = original.layer;
            activeSelf = original.activeSelf;
            map[original] = this;
        }

        /// <summary>
        /// This object and all below it, parents first.
        /// </summary>
        internal List<GameObject> Tree()
        {
            var list = new List<GameObject> { this };
            foreach (Transform child in transform.children)
            {
                list.AddRange(child.gameObject.Tree());
            }
            return list;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null) AddComponent(require.type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (component is Transform t)
            {
                if (transform != null)
                {
                    // A RectTransform takes the place of the plain one.
                    t.Take(transform);
                    components.Remove(transform);
                }
                transform = t;
            }
            components.Add(component);
            if (activeInHierarchy) component.Awaken();
            return component;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        internal Component GetComponent(Type type)
        {
            return components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponentInChildren<T>() where T : class
        {
            // Inactive children are searched too in this stub, unlike Unity, whose
            // GetComponentInChildren by default returns only components on active objects.
            foreach (GameObject go in Tree())
            {
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
            {
                foreach (GameObject go in Tree()) go.Awaken();
            }
        }

        internal void Awaken()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) c.Awaken();
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject Find(string name)
        {
            // Only whole names are compared here, unlike Unity, whose Find also takes a path with
            // slashes.
            return Host.objects.Find(go => go.name == name && go.activeInHierarchy && !go.destroyed);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that matches nothing, whether defined or not, gives null in this stub, unlike
            // Unity, which throws for a tag that is not defined.
            return Host.objects.Find(go => go.tag == tag && go.activeInHierarchy && !go.destroyed);
        }

        /// <summary>
        /// Calls the method of that name on each behaviour of this object; the host sends animation
        /// and UI events this way.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb) Host.Call(mb, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        internal virtual void Awaken() { }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Host.Call(this, "Awake", null);
        }

        internal override void Cloned(Dictionary<Object, Object> map)
        {
            awoken = started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive, unlike Unity, which does not
            // start it then.
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Host.Call(this, methodName, value));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal float resumeAt;

        /// <summary>
        /// Runs to the next yield; null waits one frame, WaitForSeconds until Time.time reaches its end.
        /// </summary>
        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            // Any yield other than WaitForSeconds waits one frame in this stub, unlike Unity,
            // where yielding a Coroutine or another IEnumerator waits until it finishes.
            var wait = routine.Current as WaitForSeconds;
            resumeAt = Time.time + (wait != null ? wait.seconds : Time.deltaTime) - 0.001f;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform m_parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion rotation { get; set; }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale;
                if (m_parent != null) m_parent.children.Remove(this);
                m_parent = value;
                if (value != null) value.children.Add(this);
                position = worldPosition;
                Vector3 parentScale = ParentScale();
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = ParentScale();
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (m_parent == null) return localPosition;
                Vector3 p = m_parent.lossyScale;
                // Position here follows the parent's position and scale but not its rotation,
                // unlike Unity, where a parent's rotation also turns its children's positions.
                return m_parent.position + new Vector3(p.x * localPosition.x, p.y * localPosition.y, p.z * localPosition.z);
            }
            set
            {
                if (m_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 p = m_parent.lossyScale, d = value - m_parent.position;
                localPosition = new Vector3(d.x / p.x, d.y / p.y, d.z / p.z);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        Vector3 ParentScale() { return m_parent == null ? new Vector3(1, 1, 1) : m_parent.lossyScale; }

        internal void Take(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            rotation = other.rotation;
            m_parent = other.m_parent;
            children = other.children;
            if (m_parent != null) m_parent.children[m_parent.children.IndexOf(other)] = this;
            foreach (Transform child in children) child.m_parent = this;
        }

        internal override void Cloned(Dictionary<Object, Object> map)
        {
            children = children.ConvertAll(c => (Transform)map[c]);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;

        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

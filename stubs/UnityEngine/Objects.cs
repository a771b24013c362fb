// Stand-in for the Unity engine: objects, components and the messages Unity sends them.
// A plain replacement that lets the scripts in src/ run; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored: AddComponent does not add the required component, unlike Unity,
        /// which adds it first.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    /// <summary>
    /// Object has no == operator, so a destroyed object still compares unequal to null, unlike
    /// Unity, where it compares equal.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static T FindObjectOfType<T>() where T : class
        {
            foreach (GameObject go in Host.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// Copies the whole tree with its components; references inside the copied tree point to
        /// the copies, as Unity's Instantiate does.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map);
            copy.transform.SetParent(parent);
            Host.Activated(copy);
            return (T)map[original];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Host.QueueDestroy(obj);
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool active = true;
        internal bool inScene;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        /// <summary>Every object has a RectTransform, so each one can serve as a UI object.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Host.Created(this);
        }

        private GameObject(string name, bool noScene)
        {
            this.name = name;
        }

        public bool activeSelf => active;

        public bool activeInHierarchy =>
            !destroyed && active && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            if (was) Host.Deactivating(this);
            active = value;
            if (!was && activeInHierarchy) Host.Activated(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.Attach(this);
            components.Add(c);
            if (c is Behaviour b) Host.ComponentAdded(b);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return null;
        }

        internal IReadOnlyList<Component> Components => components;

        /// <summary>An active object by name, or by a path with '/', anywhere in the scene.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Host.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
            {
                if (root.name == name) return root;
                Transform t = root.transform.FindDeep(name);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, true) { active = active };
            map[this] = copy;
            foreach (Component c in components)
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.Attach(copy);
                copy.components.Add(cc);
                map[c] = cc;
                if (cc is Transform t) copy.transform = t;
            }
            foreach (Transform child in transform.Children)
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform);
            foreach (Component c in components)
                CopyFields(c, (Component)map[c], map);
            foreach (Component c in copy.components)
                if (c is Behaviour b) Host.ComponentAdded(b);
            Host.Created(copy);
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: values, strings and references to engine objects (remapped
        /// into the copy); other references keep what the new component's constructor gave them.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform ft)
            {
                ((Transform)to).CopyPlacement(ft);
                return;
            }
            ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            for (Type t = from.GetType(); t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field is copied here, including private ones without SerializeField,
                    // unlike Unity, which copies only serialized fields. Lists and arrays keep the
                    // constructor's value, whereas Unity copies serialized ones.
                    object v = f.GetValue(from);
                    if (v is Object o)
                        f.SetValue(to, map.TryGetValue(o, out Object mapped) ? mapped : o);
                    else if (f.FieldType.IsValueType || f.FieldType == typeof(string))
                        f.SetValue(to, v);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform => gameObject.transform;

        /// <summary>A component's name is its object's.</summary>
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal void Attach(GameObject go) => gameObject = go;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
        internal long order;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message such as Start by name, private ones too, if the class has it.</summary>
        internal void SendMessageSafe(string message)
        {
            MethodInfo m;
            lock (messages)
            {
                if (!messages.TryGetValue((GetType(), message), out m))
                {
                    for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                        m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    messages[(GetType(), message)] = m;
                }
            }
            try { m?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Runs the routine at once up to its first yield; Unity refuses it on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.Step(c);
            return c;
        }

        public void StopAllCoroutines() => Host.StopCoroutines(this);
        public void StopCoroutine(Coroutine routine) => routine.stopped = true;
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = new Quaternion(0, 0, 0, 1);
        /// <summary>No parent is ever rotated in this app, so the rotation is the local one.</summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        internal IReadOnlyList<Transform> Children => children;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            // The local position stays as it was, so the world position can change, unlike Unity's
            // SetParent, which keeps the world position by default.
            parent = p;
            p?.children.Add(this);
        }

        /// <summary>A direct child by name, or a path of names with '/'.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal Transform FindDeep(string path)
        {
            Transform t = Find(path);
            if (t != null && t.gameObject.activeInHierarchy) return t;
            foreach (Transform c in children)
            {
                if (!c.gameObject.activeInHierarchy) continue;
                t = c.FindDeep(path);
                if (t != null) return t;
            }
            return null;
        }

        internal virtual void CopyPlacement(Transform from)
        {
            localPosition = from.localPosition;
            localScale = from.localScale;
            localRotation = from.localRotation;
        }
    }

    /// <summary>There is no layout engine: the anchored position is the local position's x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// A plain value: setting it moves nothing, unlike Unity, where it changes the anchored
        /// position and size.
        /// </summary>
        public Vector2 offsetMax { get; set; }

        internal override void CopyPlacement(Transform from)
        {
            base.CopyPlacement(from);
            offsetMax = ((RectTransform)from).offsetMax;
        }
    }
}

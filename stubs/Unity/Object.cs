// Stand-in for the Unity engine (headless, no rendering, no sound): objects, components, behaviours, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, null, null); }
        /// <summary>
        /// rotation is ignored here; Unity applies it to the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copy(original, null, position); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copy(original, parent, null); }

        public static void Destroy(Object obj) { if (obj != null) EngineHost.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (obj != null) EngineHost.DestroyNow(obj); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        /// <summary>
        /// Copies every field of each cloned component, private and non-serialized ones included,
        /// and shares dictionaries and other plain objects by reference; Unity's Instantiate copies
        /// only serialized fields and leaves the others as a new instance would have them.
        /// </summary>
        static Object Copy(Object original, Transform parent, Vector3? position)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject go = CloneTree(src, map);
            foreach (Object k in map.Values.ToList())
            {
                if (!(k is Component)) continue;
                for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(k, Remap(f.GetValue(k), map));
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                if (k is Renderer r && r.mat != null) r.mat = new Material(r.mat);
            }
            go.name = src.name + "(Clone)";
            go.transform.parentField = null;
            if (parent != null) go.transform.SetParent(parent, false);
            if (position != null) go.transform.position = position.Value;
            EngineHost.Register(go);
            if (go.activeInHierarchy) EngineHost.Activate(go);
            return original is GameObject ? go : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag };
            go.activeSelfField = src.activeSelf;
            map[src] = go;
            foreach (Component c in src.components) { var k = (Component)c.MemberwiseClone(); map[c] = k; go.components.Add(k); }
            foreach (Transform ch in src.transform.children) CloneTree(ch.gameObject, map);
            return go;
        }

        static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object m;
            if (v is Object o) return map.TryGetValue(o, out m) ? m : o;
            if (v is Array a && a.Rank == 1)
            {
                a = (Array)a.Clone();
                if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) n.Add(Remap(e, map));
                return n;
            }
            if (v != null && v.GetType().IsClass && !(v.GetType().Namespace ?? "").StartsWith("System") && v.GetType().IsDefined(typeof(SerializableAttribute), false))
                return clone.Invoke(v, null);
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, inScene;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { AddComponent<Transform>(); }
        internal GameObject(string name, bool scene) { this.name = name; if (scene) EngineHost.Register(this); }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy { get { Transform p = transform.parent; return activeSelfField && (p == null || p.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (!inScene) return;
            if (was && !value) EngineHost.Deactivate(this);
            else if (!was && activeInHierarchy) EngineHost.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (inScene && activeInHierarchy && c is MonoBehaviour b) b.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (Transform ch in transform.children) ch.gameObject.Collect(list, includeInactive);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Transform : Component
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Adds parent positions only, ignoring the parents' rotation and scale; Unity's world
        /// position applies both.
        /// </summary>
        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.position + localPosition; }
            set { localPosition = parentField == null ? value : value - parentField.position; }
        }
        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            if (!gameObject.inScene) return;
            if (was && !gameObject.activeInHierarchy) EngineHost.Deactivate(gameObject);
            else if (!was && gameObject.activeInHierarchy) EngineHost.Activate(gameObject);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Activate()
        {
            if (!awoken) { awoken = true; EngineHost.Call(this, "Awake"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)EngineHost.Find(GetType(), methodName, 0).Invoke(this, null));
        }
        public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.coroutines) if (c.owner == this) c.done = true; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;

        internal void Step()
        {
            if (!routine.MoveNext()) { done = true; return; }
            wait = routine.Current;
            frame = EngineHost.tick;
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
            else if (wait is IEnumerator e) wait = owner.StartCoroutine(e);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is Coroutine c) return c.done;
            if (wait is WaitForSeconds) return Time.time >= until;
            return EngineHost.tick > frame;
        }
    }

    /// <summary>
    /// These attributes have no effect here; in Unity they make a script run in edit mode, add it
    /// to the Add Component menu and put a header above a field in the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

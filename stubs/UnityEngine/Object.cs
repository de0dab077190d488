// Stand-in for the Unity engine's object model (not the real library): objects, game objects,
// components, transforms and behaviours, with Unity's null for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model in managed code. An object counts as null once destroyed. Each
    /// game object owns a component list whose first entry is always its transform. Transforms
    /// store their world pose and pass moves and turns down to their children. Instantiate
    /// deep-copies a game object hierarchy through Cloner and points references inside the copy at
    /// the copies. Creation, destruction, activation, added components and coroutines are all
    /// handed to Engine.
    /// </summary>
    public class Object
    {
        private static int nextId = 1;
        internal int instanceId = nextId++;
        internal bool destroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>The instance id: unique, never -1.</summary>
        public override int GetHashCode() { return instanceId; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.QueueDestroy(obj);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            // Only game objects can be cloned here, and passing a component throws
            // ArgumentException. Unity instead clones that component's whole game object and
            // returns the copied component.
            if (source == null) throw new ArgumentException("Instantiate: only game objects are cloned");
            GameObject clone = Cloner.Clone(source);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Instantiated(clone);
            return clone as T;
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        /// <summary>A prefab is a template: it never runs.</summary>
        internal bool isPrefab;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObjectRef = this });
            Engine.Created(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeFlag || destroyed) return false;
                Transform parent = transform.parentRef;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool wasActive = activeInHierarchy;
            activeFlag = value;
            Engine.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        /// <summary>Calls the named method on every behaviour of an active object, private ones too.</summary>
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b) Engine.Invoke(b, methodName, null);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in this stub, so changing it calls no OnEnable or OnDisable. In
        /// Unity, enabled is a property that runs those callbacks when the behaviour's game object
        /// is active.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Engine.Hooks hooks;
        internal readonly List<Routine> routines = new List<Routine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            return Engine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Routine r in routines) if (r.name == methodName) r.done = true;
            routines.RemoveAll(r => r.done);
        }

        public void StopCoroutine(Coroutine routine)
        {
            foreach (Routine r in routines) if (r.handle == routine) r.done = true;
            routines.RemoveAll(r => r.done);
        }

        public void StopAllCoroutines()
        {
            foreach (Routine r in routines) r.done = true;
            routines.Clear();
        }
    }

    /// <summary>A running coroutine: a stack of enumerators and what it waits for.</summary>
    internal class Routine
    {
        public string name;
        public Stack<IEnumerator> stack = new Stack<IEnumerator>();
        public float waitUntil;
        public int resumeFrame;
        public bool endOfFrame, done;
        public Coroutine handle = new Coroutine();
        public Routine waitFor;
    }

    /// <summary>
    /// Keeps the world position and rotation, so a position set is read back exactly; moving or
    /// turning a transform carries its children along.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 worldPosition;
        internal Quaternion worldRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentRef; }
            set
            {
                if (parentRef != null) parentRef.children.Remove(this);
                parentRef = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.Shift(delta);
            }
        }

        public Quaternion rotation
        {
            get { return worldRotation; }
            set
            {
                Quaternion turn = value * Inverse(worldRotation);
                worldRotation = value;
                foreach (Transform child in children) child.Turn(worldPosition, turn);
            }
        }

        public Vector3 localPosition
        {
            get { return parentRef == null ? worldPosition : Inverse(parentRef.worldRotation) * (worldPosition - parentRef.worldPosition); }
            set { position = parentRef == null ? value : parentRef.worldPosition + parentRef.worldRotation * value; }
        }

        private void Shift(Vector3 delta)
        {
            worldPosition += delta;
            foreach (Transform child in children) child.Shift(delta);
        }

        private void Turn(Vector3 pivot, Quaternion turn)
        {
            worldPosition = pivot + turn * (worldPosition - pivot);
            worldRotation = turn * worldRotation;
            foreach (Transform child in children) child.Turn(pivot, turn);
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }

        public void Rotate(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        private static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
    }

    /// <summary>
    /// Deep copy of a game object hierarchy, as Unity's Instantiate does: components with their
    /// field values, references inside the copied hierarchy pointed at the copies.
    /// </summary>
    internal static class Cloner
    {
        public static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject clone = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            return clone;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = Engine.NewUnregistered(source.name);
            go.activeFlag = source.activeFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.worldPosition = source.transform.worldPosition;
            go.transform.worldRotation = source.transform.worldRotation;
            if (parent != null) { go.transform.parentRef = parent; parent.children.Add(go.transform); }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Game scripts keep what Unity serializes (public fields of serializable types); the
        /// engine's own components keep all their state.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // A game-script field is kept only when it is public and of a type that
                    // Serializable accepts. So private fields marked SerializeField and fields of
                    // custom Serializable classes are dropped, and public NonSerialized fields are
                    // copied. Unity's serializer keeps the first two and skips the last.
                    if (!engineType && (!f.IsPublic || !Serializable(f.FieldType))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && (array.GetType().GetElementType().IsSubclassOf(typeof(Object)) || array.GetType().GetElementType().IsValueType))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && !(value is Array))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }

    internal class ReferenceComparer : IEqualityComparer<Object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();
        public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
        public int GetHashCode(Object o) { return o.instanceId; }
    }
}

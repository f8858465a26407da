// Stand-in for the Unity engine's core: objects, components, behaviours and the loop that runs them.
// Engine is the host's handle: Reset, Load, Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class Object
    {
        public string name = "";

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Engine.Clone(original);
            ((copy as GameObject) ?? ((Component)(Object)copy).gameObject).transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(new Transform());
            foreach (Type t in types) AddComponent(t);
        }

        /// <summary>
        /// Only sets the flag. Unity's SetActive also sends OnEnable or OnDisable, and runs Awake
        /// on first activation.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type));
            // Awake runs at once, even on an inactive object. Unity waits until the object is
            // first active.
            if (Engine.running) Engine.Awake(c);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            if (c is Transform t)
            {
                if (transform != null) components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            return c;
        }

        public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            int received = 0;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                if (Engine.Call(b, method, out _)) received++;
            if (received == 0 && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + method + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(method, options); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && go.activeInHierarchy; } }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        Transform _parent;
        internal List<Transform> children = new List<Transform>();

        Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            // Ignores rotation. Unity's world position also turns the local position by the
            // parents' rotations.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                Vector3 d = value - _parent.position, s = _parent.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 world = position;
            if (_parent != null) _parent.children.Remove(this);
            _parent = value;
            if (value != null) value.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) { Console.WriteLine(message); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Engine.frame + Engine.Frames(time))); }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public Coroutine StartCoroutine(string methodName)
        {
            Engine.Call(this, methodName, out object routine);
            return Engine.Start(this, methodName, (IEnumerator)routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, null, routine); }

        public void StopCoroutine(string methodName) { Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal int wake;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here, while Unity's frame time varies.
        /// </summary>
        public const float deltaTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, int at)> invokes = new List<(MonoBehaviour, string, int)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        internal static bool running;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static int Frames(float seconds) { return (int)Math.Round(seconds / deltaTime); }

        // A new play session, as Unity's domain reload: static fields of the engine and of the code built on it go back to their defaults.
        public static void Reset()
        {
            // Static fields are set to null or zero, not to their initializer values, which a
            // Unity domain reload would run again.
            Assembly engine = typeof(Engine).Assembly;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != engine && !asm.GetReferencedAssemblies().Any(a => a.Name == engine.GetName().Name)) continue;
                foreach (Type t in asm.GetTypes().Where(t => !t.ContainsGenericParameters))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly)
                            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
            objects = new List<GameObject>();
            invokes = new List<(MonoBehaviour, string, int)>();
            coroutines = new List<Coroutine>();
        }

        // The scene is loaded: every field is set; Awake on all behaviours.
        public static void Load()
        {
            running = true;
            // Calls Awake on every component, including those of inactive objects. Unity skips
            // those until they are activated.
            foreach (Component c in objects.SelectMany(o => o.components).ToList()) Awake(c);
        }

        public static void Frame()
        {
            frame++;
            List<MonoBehaviour> all = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in all.Where(b => b.isActiveAndEnabled && !b.started))
            {
                b.started = true;
                // Any IEnumerator returned by Start is dropped, while Unity would run it as a
                // coroutine.
                Call(b, "Start", out _);
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // depending on elapsed time.
            Each(all, "FixedUpdate");
            Each(all, "Update");
            foreach (var i in invokes.Where(i => i.at <= frame).ToList())
                if (invokes.Remove(i)) Call(i.owner, i.method, out _);
            // A coroutine of an inactive object only pauses here and resumes once the object is
            // reactivated. Unity stops it when the object is deactivated.
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && c.wake <= frame && c.owner.gameObject.activeInHierarchy) Step(c);
            Each(all, "LateUpdate");
            Input.tap = false;
            Input.key = KeyCode.None;
        }

        static void Each(List<MonoBehaviour> all, string message)
        {
            foreach (MonoBehaviour b in all)
                if (b.isActiveAndEnabled) Call(b, message, out _);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", out _);
            }
        }

        internal static bool Call(object target, string method, out object result)
        {
            if (!methods.TryGetValue((target.GetType(), method), out MethodInfo m))
                methods[(target.GetType(), method)] = m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            result = m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            return m != null;
        }

        internal static Coroutine Start(MonoBehaviour owner, string name, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, name = name, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            c.wake = frame + (c.routine.Current is WaitForSeconds w ? Frames(w.seconds) : 1);
        }

        internal static T Find<T>() where T : Component
        {
            return objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        // Instantiate as Unity does it: the object with its children and components; public fields copied,
        // [Serializable] objects and lists copied deep, references into the copied hierarchy pointing at the copies.
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneObject(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            copy.transform.localPosition = source.transform.position;
            if (running) foreach (Object c in map.Values) Awake(c as Component);
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name + (parent == null ? "(Clone)" : ""));
            copy.active = source.active;
            map[source] = copy;
            foreach (Component c in source.components)
                map[c] = c == source.transform && c.GetType() == typeof(Transform) ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children) CloneObject(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            // Only public fields are copied. Unity also copies private fields marked
            // SerializeField.
            for (Type t = source.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            if (value is Array array)
            {
                Array a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList list)
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list) l.Add(CopyValue(e, map));
                return l;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false)) return value;
            object copy = Activator.CreateInstance(value.GetType());
            CopyFields(value, copy, map);
            return copy;
        }
    }
}

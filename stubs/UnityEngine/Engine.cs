// Stand-in for the Unity engine: the engine loop that Unity's player runs. Scenes are registered as
// builders (C# code that makes their objects, as Unity's scene files would), loaded by name or index,
// and stepped frame by frame: lifecycle messages, scaled time, Invoke, coroutines, animation events,
// 2D triggers, end-of-frame Destroy and scene loading. Instantiate copies objects as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Scene
        {
            public string name;
            public int index;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        sealed class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }
        sealed class TimedCall { public float due; public Action action; }

        static readonly List<(string name, Action build)> _registry = new List<(string, Action)>();
        static Scene _scene = new Scene { name = "", index = -1 };
        static bool _building;
        static (string name, AsyncOperation op)? _pendingLoad;
        static int _asyncFrames;
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<TimedCall> _calls = new List<TimedCall>();
        static readonly List<(Object obj, float due)> _destroys = new List<(Object, float)>();
        static readonly HashSet<(Collider2D, Collider2D)> _overlaps = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Seconds of unscaled time in one frame.</summary>
        public static float frameTime = 0.05f;
        /// <summary>True once Application.Quit was called.</summary>
        public static bool quit;

        public static string sceneName => _scene.name;
        internal static int sceneIndex => _scene.index;

        public static void RegisterScene(string name, Action build)
        {
            _registry.RemoveAll(s => s.name == name);
            _registry.Add((name, build));
        }

        /// <summary>Clears the loaded scene, time and pending work (registered scenes stay), for a fresh start.</summary>
        public static void Reset()
        {
            Unload();
            _scene = new Scene { name = "", index = -1 };
            _pendingLoad = null;
            _invokes.Clear(); _coroutines.Clear(); _calls.Clear(); _destroys.Clear(); _overlaps.Clear();
            Time.Reset();
            Input.SetTouches();
            quit = false;
        }

        public static void LoadScene(string name)
        {
            int index = _registry.FindIndex(s => s.name == name);
            if (index < 0) throw new ArgumentException("No scene registered as " + name);
            Unload();
            _scene = new Scene { name = name, index = index };
            _building = true;
            try { _registry[index].build(); }
            finally { _building = false; }
            foreach (GameObject root in _scene.roots.ToList())
                if (root.activeInHierarchy) Activate(root);
        }
        internal static void LoadScene(int index) => LoadScene(_registry[index].name);
        internal static string SceneName(int index) => _registry[index].name;

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (_registry.FindIndex(s => s.name == name) < 0) throw new ArgumentException("No scene registered as " + name);
            _pendingLoad = (name, op);
            _asyncFrames = 0;
        }

        static void Unload()
        {
            // Every root of the old scene is destroyed here, so nothing survives a load as Unity's
            // DontDestroyOnLoad objects do.
            foreach (GameObject root in _scene.roots.ToList()) DestroyNow(root);
            _scene.roots.Clear();
            _overlaps.Clear();
        }

        /// <summary>All objects of the loaded scene, active or not, parents before children, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects() => _scene.roots.ToList().SelectMany(r => Subtree(r));

        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            if (g._destroyed) yield break;
            yield return g;
            foreach (Transform c in g.transform._children.ToList())
                foreach (GameObject d in Subtree(c.gameObject)) yield return d;
        }

        public static string PathOf(GameObject g) => g.transform._parent == null ? g.name : PathOf(g.transform._parent.gameObject) + "/" + g.name;

        /// <summary>A GameObject kept outside the scene, as a prefab asset: no lifecycle, not found by Find.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, false);

        // ---- objects and components ----

        internal static void Register(GameObject g)
        {
            g._scene = _scene;
            _scene.roots.Add(g);
        }

        internal static void Attach(GameObject g, Component c)
        {
            c._go = g;
            g._components.Add(c);
        }

        static bool Live(GameObject g) => g._scene != null && g._scene == _scene && !_building && !g._destroyed;

        internal static Component AddComponent(GameObject g, Type type)
        {
            // RequireComponent is not read here, so no required component is added along with this
            // one, as Unity would add it.
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(g, c);
            SerializedDefaults(c, 0);
            if (Live(g) && g.activeInHierarchy) Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b._enabledCalled && !c._destroyed && c._go.activeInHierarchy)
            {
                b._enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Activate(GameObject g)
        {
            foreach (GameObject o in Subtree(g).ToList())
                if (o.activeInHierarchy)
                    foreach (Component c in o._components.ToList()) Wake(c);
        }

        static void Deactivate(GameObject g)
        {
            foreach (GameObject o in Subtree(g).ToList())
                foreach (Component c in o._components.ToList())
                    Disable(c);
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && b._enabledCalled)
            {
                b._enabledCalled = false;
                Send(c, "OnDisable");
            }
            if (c is MonoBehaviour m) StopCoroutines(m, _ => true);
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (!Live(g)) return;
            bool now = g.activeInHierarchy;
            if (now && !wasActive) Activate(g);
            else if (!now && wasActive) Deactivate(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!Live(b._go) || !b._go.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b._enabledCalled) { b._enabledCalled = false; Send(b, "OnDisable"); }
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            GameObject g = t.gameObject;
            bool wasActive = g.activeInHierarchy;
            Vector3 world = t.position;
            if (t._parent != null) t._parent._children.Remove(t);
            else g._scene?.roots.Remove(g);
            t._parent = p;
            Scene scene = p == null ? _scene : p.gameObject._scene;
            if (p != null) p._children.Add(t);
            else if (scene != null) scene.roots.Add(g);
            foreach (GameObject o in Subtree(g)) o._scene = scene;
            if (worldPositionStays) t.position = world;
            ActiveChanged(g, wasActive);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            _destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            // When obj is a Transform, the branch below destroys its whole GameObject, while Unity
            // refuses to destroy a Transform and logs an error.
            if (obj is GameObject g)
            {
                foreach (GameObject o in Subtree(g).Reverse().ToList())
                    foreach (Component c in o._components.ToList()) DestroyComponent(c);
                foreach (GameObject o in Subtree(g).ToList()) o._destroyed = true;
                if (g.transform._parent != null) g.transform._parent._children.Remove(g.transform);
                else g._scene?.roots.Remove(g);
            }
            else if (obj is Transform) DestroyNow(((Component)obj).gameObject);
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp._go._components.Remove(comp);
            }
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (Live(c._go)) Disable(c);
            if (c._awoken && Live(c._go)) Send(c, "OnDestroy");
            c._destroyed = true;
            _invokes.RemoveAll(i => i.target == (object)c);
        }

        // ---- find ----

        internal static IEnumerable<Object> FindObjects(Type type) =>
            SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : (IEnumerable<Object>)g._components.Where(c => !c._destroyed && type.IsInstanceOfType(c)));

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[(type, name)] = m;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { onException(e.InnerException ?? e); }
        }

        /// <summary>As Unity logs an exception in a message and goes on with the next one.</summary>
        public static Action<Exception> onException = e => Console.Error.WriteLine("Error: " + e);

        // ---- frames ----

        /// <summary>Runs frames for that many seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (int i = 0; i < frames && !quit; i++) Step();
        }

        /// <summary>One frame: Start, FixedUpdate, triggers, Update, Invoke, coroutines, animation events, LateUpdate, Destroy, scene loading.</summary>
        public static void Step()
        {
            // Each Step moves time on by the same frameTime, while Unity's frames vary in length.
            Time.Advance(frameTime);
            foreach (Behaviour b in Behaviours().Where(b => !b._started).ToList())
                if (Running(b) && !b._started) { b._started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // a frame on its own fixed time step.
            ForEachRunning("FixedUpdate");
            Physics2D.Triggers(_overlaps);
            ForEachRunning("Update");
            RunInvokes();
            RunCalls();
            RunCoroutines();
            ForEachRunning("LateUpdate");
            foreach (var d in _destroys.Where(d => d.due <= Time.time).ToList())
            {
                _destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (_pendingLoad is var (name, op))
            {
                // With an AsyncOperation, the first three checks after the request set progress to
                // 0.3, 0.6 and 0.9, and the fourth loads the scene and marks it done. A request
                // with no operation loads at the end of the first Step that sees it. In Unity the
                // timing depends on the real loading work instead.
                if (op == null || ++_asyncFrames > 3)
                {
                    _pendingLoad = null;
                    LoadScene(name);
                    if (op != null) { op.progress = 1; op.isDone = true; }
                }
                else op.progress = Math.Min(0.9f, _asyncFrames * 0.3f);
            }
        }

        static IEnumerable<Behaviour> Behaviours() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Behaviour>()).ToList();

        static bool Running(Behaviour b) => !b._destroyed && b._awoken && b.enabled && b._go.activeInHierarchy && Live(b._go);

        static void ForEachRunning(string message)
        {
            foreach (Behaviour b in Behaviours())
                if (b._started && Running(b)) Send(b, message);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            _invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            _invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            _invokes.Any(i => i.target == (object)target && i.method == method);

        static void RunInvokes()
        {
            foreach (Invocation i in _invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                if (!_invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat; else _invokes.Remove(i);
                if (!i.target._destroyed && Live(i.target._go)) Send(i.target, i.method);
            }
        }

        /// <summary>Calls an action after that many seconds of scaled time (animation events).</summary>
        internal static void After(float seconds, Action action) => _calls.Add(new TimedCall { due = Time.time + seconds, action = action });

        static void RunCalls()
        {
            foreach (TimedCall c in _calls.Where(c => c.due <= Time.time).ToList())
            {
                _calls.Remove(c);
                try { c.action(); } catch (Exception e) { onException(e); }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in _coroutines.Where(c => c.owner == (object)owner && match(c)).ToList())
            {
                c.done = true;
                _coroutines.Remove(c);
            }
        }

        static bool Ready(Coroutine c) => c.waiting switch
        {
            null => true,
            WaitForSeconds _ => Time.time >= c.waitUntil,
            Coroutine other => other.done,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { c.done = true; _coroutines.Remove(c); onException(e); return; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = y;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
            c.done = true;
            _coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner._destroyed || !Live(c.owner._go) || !c.owner._go.activeInHierarchy) { c.done = true; _coroutines.Remove(c); continue; }
                if (c.frame != Time.frameCount && Ready(c)) Advance(c);
            }
        }

        // ---- serialization: defaults on AddComponent, copies on Instantiate ----

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                        yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>));

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static void SerializedDefaults(object o, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) v = Activator.CreateInstance(t, true);
                else if (IsSerializableClass(t) && !t.IsAbstract)
                {
                    v = New(t);
                    SerializedDefaults(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be copied here, while Unity's Instantiate also
            // clones other objects such as ScriptableObjects.
            if (source == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map, 0);
            copy.name = source.name + "(Clone)";
            copy._scene = null;
            if (parent != null) SetParent(copy.transform, parent, false);
            else
            {
                foreach (GameObject o in Subtree(copy)) o._scene = _scene;
                _scene.roots.Add(copy);
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (Live(copy) && copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr) cr.sizeDelta = sr.sizeDelta;
            foreach (Component c in source._components)
                if (!(c is Transform) && !c._destroyed)
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    Attach(copy, n);
                    map[c] = n;
                }
            foreach (Transform child in st._children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parent = ct;
                ct._children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out object v)) f.SetValue(to, v);
        }

        static bool TryCopy(object value, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (value == null) return true;
            Type t = value.GetType();
            if (value is Object uo) { if (map.TryGetValue(uo, out object m)) result = m; return true; }
            if (t.IsValueType || t == typeof(string)) return true;
            if (depth > 10) return false;
            if (value is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    if (TryCopy(a.GetValue(i), t.GetElementType(), map, depth + 1, out object e)) n.SetValue(e, i);
                result = n;
                return true;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    l.Add(TryCopy(item, t.GetGenericArguments()[0], map, depth + 1, out object e) ? e : null);
                result = l;
                return true;
            }
            if (value is Events.UnityEventBase ev)
            {
                var n = (Events.UnityEventBase)Activator.CreateInstance(t, true);
                foreach (Delegate d in ev._listeners)
                    n._listeners.Add(d.Target != null && map.TryGetValue(d.Target, out object target)
                        ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
                result = n;
                return true;
            }
            if (IsSerializableClass(t))
            {
                object n = New(t);
                CopyFields(value, n, map, depth + 1);
                result = n;
                return true;
            }
            return false;
        }
    }
}

// A stand-in for Unity's engine, not Unity itself: what Unity's editor, scene files and player do, for the example and the tests.
// It runs the frames, calls the scripts' methods by name, runs coroutines and Invokes, destroys objects, loads scenes,
// sends 2D trigger and mouse messages and copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Host
    {
        internal const float FrameTime = 0.02f;
        const double Epsilon = 1e-6;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene = "";
        internal static double time, levelLoadTime;
        static int frameCount, holdAwake;
        static string sceneToLoad;

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        // Input given for the next frame
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        static string typed = "";
        static Vector2? click;

        public static bool Quitting { get; internal set; }

        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static GameObject Prefab(string name, params System.Type[] components) => new GameObject(name, true, components);

        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static void HoldKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void Type(string text) => typed += text;
        public static void Click(Vector2 point) => click = point;

        public static void Run(float seconds)
        {
            double end = time + seconds - Epsilon;
            do Frame(); while (time < end && !Quitting);
        }

        public static void Frame()
        {
            if (Quitting) return;
            frameCount++;
            // Every frame advances time by a fixed 0.02 s, unlike Unity, where the step follows
            // real frame time.
            time += FrameTime;

            Input.down.UnionWith(pressed);
            pressed.Clear();
            Input.held.Clear();
            Input.held.UnionWith(held);
            Input.inputString = typed;
            typed = "";
            Input.mouseDown = click.HasValue;
            if (click.HasValue) Input.mousePosition = click.Value;
            click = null;

            SendTriggers();
            if (Input.mouseDown)
            {
                Collider2D hit = Physics2D.OverlapPoint(Input.mousePosition);
                // OnMouseDown goes to the object of the first enabled box collider that contains
                // the point, in object order. Unity instead picks the nearest collider hit by a
                // ray from the camera.
                if (hit != null) Send(hit.gameObject, "OnMouseDown");
            }

            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && b.started) Call(b, "Update");

            foreach (var invoke in invokes.Where(i => time + Epsilon >= i.due).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner != null) Call(invoke.owner, invoke.method);
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.lastFrame == frameCount) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.waitingFor is WaitForSeconds && time + Epsilon < c.resumeAt) continue;
                if (c.waitingFor is Coroutine inner && !inner.done) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var d in destroys.Where(d => time + Epsilon >= d.due).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            if (sceneToLoad != null) Load();

            Input.down.Clear();
            Input.inputString = "";
            Input.mouseDown = false;
        }

        // Destroys every object and clears time, input, saved settings and quitting: each test starts from nothing.
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent is null).ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
            pressed.Clear();
            held.Clear();
            Input.down.Clear();
            Input.held.Clear();
            Input.inputString = "";
            Input.mouseDown = false;
            typed = "";
            click = null;
            sceneToLoad = null;
            activeScene = "";
            time = levelLoadTime = 0;
            Quitting = false;
            PlayerPrefs.DeleteAll();
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            sceneToLoad = name;
        }

        static void Load()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent is null && !o.keepOnLoad).ToList()) DestroyNow(go);
            activeScene = name;
            levelLoadTime = time;
            int first = objects.Count;
            holdAwake++;
            try { scenes[name](); }
            finally { holdAwake--; }
            foreach (GameObject go in objects.Skip(first).ToList())
                if (go.activeInHierarchy) foreach (Component c in go.components.ToList()) Awake(c);
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            go.sceneName = activeScene;
            objects.Add(go);
        }

        // A child put under a prefab becomes part of that asset.
        internal static void Reparented(GameObject go)
        {
            Transform root = go.transform;
            while (root.parent is not null) root = root.parent;
            if (root.gameObject.asset) Unregister(go);
        }

        static void Unregister(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) Unregister(child.gameObject);
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour b && !b.awoken && holdAwake == 0 && b.gameObject.inScene && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToList()) Awake(c);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        internal static T[] FindAll<T>(bool includeInactive) where T : Object =>
            objects.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components).OfType<T>()
                .Where(c => !c.destroyed).ToArray();

        // Calls a script's method by name, as Unity does; an exception is logged and the game goes on.
        static void Call(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
                methods[key] = info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) return;
            try { info.Invoke(target, info.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        static void Send(GameObject go, string method, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (b.awoken && !b.destroyed) Call(b, method, args);
        }

        static void SendTriggers()
        {
            List<BoxCollider2D> colliders = FindAll<BoxCollider2D>(false).Where(c => c.enabled).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            // Trigger messages pass between any two enabled BoxCollider2Ds when one of them is a
            // trigger, with no Rigidbody2D needed. Unity needs a Rigidbody2D on one of the pair,
            // and here other collider shapes get no messages.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)))
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)))
            {
                if (a != null) Send(a.gameObject, "OnTriggerExit2D", b);
                if (b != null) Send(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = frameCount;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogError(e);
                return;
            }
            c.waitingFor = c.routine.Current;
            if (c.waitingFor is WaitForSeconds wait) c.resumeAt = time + wait.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);

        internal static void Destroy(Object target, float delay)
        {
            if (target != null) destroys.Add((target, time + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.Attach(null);
                objects.Remove(go);
                invokes.RemoveAll(i => i.owner.destroyed);
            }
            else if (target is Component component)
            {
                // Only OnDestroy is called, unlike Unity, which first calls OnDisable on an
                // enabled behaviour of an active object.
                if (component is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                component.destroyed = true;
                if (!component.gameObject.destroyed && !(component is Transform)) component.gameObject.components.Remove(component);
            }
            else target.destroyed = true;
        }

        // Copies the object and its children into the active scene; the copy wakes once it is whole.
        internal static GameObject Instantiate(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            holdAwake++;
            GameObject copy;
            try
            {
                copy = CopyTree(original, map, made);
                foreach (var pair in map)
                    if (pair.Key is Component source && !(source is Transform)) CopyFields(source, (Component)pair.Value, map);
            }
            finally { holdAwake--; }
            copy.name = original.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.Attach(parent);
                Reparented(copy);
            }
            else copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject go in made)
                if (go.activeInHierarchy) foreach (Component c in go.components.ToList()) Awake(c);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : System.Type.EmptyTypes);
            made.Add(go);
            go.tag = source.tag;
            go.activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)go.transform).anchoredPosition = rect.anchoredPosition;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = go.Attach(c.GetType());
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map, made).transform.Attach(go.transform);
            return go;
        }

        // The fields that Unity serialises: public or [SerializeField], not [NonSerialized], not events or delegates.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (System.Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(UnityEvent)) continue;
                    // MapValue returns plain class instances unchanged, so a field holding a
                    // serialisable class ends up pointing at the same instance in the original and
                    // the copy. Unity gives the copy its own instance.
                    field.SetValue(target, MapValue(field.GetValue(source), map));
                }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }
    }
}

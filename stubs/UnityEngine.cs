/*
 * Stand-in for the Unity engine's scripting API: objects, components, transforms and the messages
 * Unity sends to scripts (Awake, OnEnable, Start, Update, OnDisable, coroutines, Invoke). No
 * rendering, sound or physics happens. Host is this stand-in's own entry point: it loads a scene
 * that a program built in code and runs it frame by frame on a clock that the program advances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";

        /// <summary>
        /// Only this conversion treats a destroyed object as gone; == and != stay reference
        /// comparisons here, while Unity overloads them so that a destroyed object equals null.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>Copies the object with its children and components; references that point
        /// inside the original point into the copy.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = source.CopyTree(map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                c.RemapFields(map);
            copy.transform.Attach(parent);
            if (Host.Loaded && copy.activeInHierarchy)
                Host.Activate(copy);
            return (T)map[original];
        }

        /// <summary>Destroys a game object with its children and sends OnDestroy to their awakened
        /// scripts; the scripts destroy no single component.</summary>
        public static void Destroy(Object o)
        {
            // Destruction takes effect at once here, where Unity waits until the end of the frame.
            var go = (GameObject)o;
            bool was = go.activeInHierarchy;
            go.activeSelfField = false;
            if (was) Host.Deactivate(go);
            foreach (var mb in go.Subtree().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.awakened).ToList())
                Host.Call(mb, "OnDestroy");
            go.transform.Attach(null);
            Host.Roots.Remove(go);
            go.MarkDestroyed();
        }

        public static void DestroyObject(Object o) => Destroy(o);

        /// <summary>
        /// Does nothing here; Unity moves the object to a scene that outlives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public override string name { get; set; }

        /// <summary>A RectTransform takes the Transform's place when it is among the types.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.owner = this;
            components.Add(transform);
            Host.Roots.Add(this);
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        private GameObject() { }

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy =>
            activeSelfField && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (!Host.Loaded) return;
            if (!was && activeInHierarchy) Host.Activate(this);
            else if (was && !activeInHierarchy) Host.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.Behaviours.Add(mb);
            if (Host.Loaded && activeInHierarchy && c is MonoBehaviour)
                Host.Activate(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Components of this object and its descendants that are active in the
        /// hierarchy, in depth-first order.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (var go in Subtree())
                if (go.activeInHierarchy) list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }

        /// <summary>
        /// Inactive objects are searched too here, unlike Unity's default, which skips them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            // A message that no script receives passes silently here, where Unity's default
            // options log an error.
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                Host.Call(mb, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.Roots.SelectMany(r => r.Subtree()).FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Subtree())
                    yield return g;
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject { name = name, tag = tag, activeSelfField = activeSelfField };
            map[this] = copy;
            foreach (var c in components)
            {
                // Every field is copied here, private and unserialized ones included, where
                // Unity's copy carries over only serialized fields.
                var cc = (Component)c.ShallowCopy();
                cc.owner = copy;
                cc.ResetEngineState();
                copy.components.Add(cc);
                map[c] = cc;
                if (cc is Transform t) copy.transform = t;
                if (cc is MonoBehaviour mb) Host.Behaviours.Add(mb);
            }
            foreach (var child in transform.children)
                child.gameObject.CopyTree(map).transform.Attach(copy.transform);
            return copy;
        }

        internal void MarkDestroyed()
        {
            foreach (var g in Subtree().ToList())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag => owner.tag;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        internal virtual void ResetEngineState() { }

        /// <summary>
        /// Only fields holding an Object or an Object array are redirected into the copy; objects
        /// held in a List, or inside a nested serializable field, keep pointing at the original,
        /// which Unity would redirect.
        /// </summary>
        internal void RemapFields(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                        f.SetValue(this, mapped);
                    else if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] != null && map.TryGetValue(copy[i], out var m)) copy[i] = m;
                        f.SetValue(this, copy);
                    }
                }
        }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && Host.Loaded) Host.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => enabledField && !destroyed && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started, enableSent;

        internal override void ResetEngineState() { awakened = started = enableSent = false; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // As in Unity, a coroutine can't start on an inactive object.
            if (!gameObject.activeInHierarchy) return null;
            var co = new Coroutine { owner = this, routine = routine };
            Host.Coroutines.Add(co);
            Host.Advance(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            // Matches this routine among every script's coroutines, where Unity looks only at
            // those this script started.
            foreach (var co in Host.Coroutines.Where(c => c.routine == routine)) co.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Host.Coroutines.Where(c => c.owner == this)) co.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Host.Invokes.Add((this, methodName, Time.time + time));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal float resumeAt;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class Transform : Component
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        private Quaternion rotationField = Quaternion.identity;

        internal override void ResetEngineState()
        {
            parentField = null;
            children = new List<Transform>();
        }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentField;
            set => SetParent(value);
        }

        public Transform root => parentField == null ? this : parentField.root;

        /// <summary>
        /// World position is the parents' positions added up, leaving out their rotation and scale,
        /// which Unity applies too; rotation likewise ignores the parents'.
        /// </summary>
        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.position + localPosition;
            set => localPosition = parentField == null ? value : value - parentField.position;
        }

        public Quaternion rotation
        {
            get => rotationField;
            set => rotationField = Quaternion.Euler(value.eulerAngles);
        }

        /// <summary>
        /// Adding angles matches Unity only for turns about one axis; Unity composes the rotations,
        /// which differs once two axes turn.
        /// </summary>
        public void Rotate(Vector3 eulers) => rotation = Quaternion.Euler(rotationField.eulerAngles + eulers);

        public void SetParent(Transform parent)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            Attach(parent);
            position = world;
            if (!Host.Loaded) return;
            if (!was && gameObject.activeInHierarchy) Host.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy) Host.Deactivate(gameObject);
        }

        internal void Attach(Transform parent)
        {
            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);
            if (parent == null) { if (!Host.Roots.Contains(gameObject)) Host.Roots.Add(gameObject); }
            else Host.Roots.Remove(gameObject);
        }

        public void SetAsFirstSibling()
        {
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.KeysDown.Contains(key);
    }

    /// <summary>
    /// The stand-in's host side, which no Unity script calls: it loads the scene built in code,
    /// advances the clock frame by frame and delivers the messages.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> Invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static List<Action> later = new List<Action>();
        internal static event Action<float> Frame;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool Loaded { get; private set; }

        /// <summary>Set once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Sends Awake and OnEnable object by object in build order; Start follows on
        /// the first frame, before the first Update.</summary>
        public static void Load()
        {
            Loaded = true;
            foreach (var root in Roots.ToList())
                if (root.activeInHierarchy) Activate(root);
        }

        public static void PressKey(KeyCode key) => KeysDown.Add(key);

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            var due = later;
            later = new List<Action>();
            foreach (var mb in Behaviours.ToList())
                if (mb.awakened && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (var mb in Behaviours.ToList())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            // Keys clear before invokes and coroutines run, so those never see GetKeyDown true for
            // this frame, where in Unity a press holds for the whole frame.
            KeysDown.Clear();
            foreach (var inv in Invokes.Where(i => i.at <= Time.time).ToList())
            {
                Invokes.Remove(inv);
                if (!inv.target.destroyed) Call(inv.target, inv.method);
            }
            foreach (var co in Coroutines.ToList())
            {
                if (co.done) continue;
                bool ready = co.waiting switch
                {
                    WaitForSeconds _ => Time.time >= co.resumeAt,
                    WaitUntil w => w.predicate(),
                    _ => true
                };
                if (ready) Advance(co);
            }
            Coroutines.RemoveAll(c => c.done);
            Frame?.Invoke(dt);
            foreach (var action in due) action();
        }

        /// <summary>Runs an action at the end of the frame after this one, as a service's answer.</summary>
        internal static void Later(Action action) => later.Add(action);

        internal static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Report(co.owner, "coroutine", e);
                return;
            }
            co.waiting = co.routine.Current;
            if (co.waiting is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!go.activeInHierarchy) return;
                if (!mb.awakened)
                {
                    mb.awakened = true;
                    Call(mb, "Awake");
                }
                if (mb.enabled && go.activeInHierarchy && !mb.enableSent)
                {
                    mb.enableSent = true;
                    Call(mb, "OnEnable");
                }
            }
            foreach (var child in go.transform.children.ToList())
                Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in go.Subtree().ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Call(mb, "OnDisable");
                    }
                    mb.StopAllCoroutines();
                }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.isActiveAndEnabled && mb.awakened && !mb.enableSent)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(mb, name, e.InnerException);
            }
        }

        // Unity logs an exception thrown by a script and goes on with the next one.
        private static void Report(MonoBehaviour mb, string where, Exception e) =>
            Console.Error.WriteLine($"Exception in {mb.GetType().Name}.{where} on '{mb.name}': {e}");
    }
}

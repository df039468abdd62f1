// Stand-in for the Unity player loop: the host (example/ or a test) calls Frame to run one frame of
// Awake/OnEnable/Start, FixedUpdate and physics per fixed step, Update/LateUpdate, coroutines, Invoke,
// scene loads and end-of-frame destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool buildingAsset;
        static float fixedTime;

        internal class PendingInvoke
        {
            public string method;
            public float due;
            public float repeat;
        }

        /// <summary>What the game logged (while Debug.unityLogger.logEnabled) and every exception a callback threw.</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Builds what a scene holds, by scene name; called when the scene loads.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>Scene names by build index, for SceneManager.LoadScene(int).</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>Raised with each scene's name once it has loaded.</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>Raised at the start of each frame, before any Update (input plugins read their devices here).</summary>
        public static event Action EarlyUpdate;

        public static string ActiveSceneName { get; internal set; } = "Boot";
        internal static readonly List<string> loadedScenes = new List<string> { "Boot" };

        /// <summary>Creates a prefab-like asset: not in any scene, its scripts not run until instantiated.</summary>
        public static GameObject CreateAsset(string name, Action<GameObject> build = null)
        {
            buildingAsset = true;
            try
            {
                var go = new GameObject(name);
                build?.Invoke(go);
                return go;
            }
            finally
            {
                buildingAsset = false;
            }
        }

        /// <summary>Ends every object and resets the clock, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Log.Clear();
            Exceptions.Clear();
            SceneBuilders.Clear();
            BuildScenes.Clear();
            SceneLoaded = null;
            loadedScenes.Clear();
            loadedScenes.Add("Boot");
            ActiveSceneName = "Boot";
            SceneManagement.SceneManager.pending.Clear();
            Time.Reset();
            fixedTime = 0f;
            Input.Reset();
            InControl.InputManager.Reset();
            Debug.unityLogger.logEnabled = true;
            Application.Reset();
        }

        public static void RunFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; ++i)
            {
                Frame(deltaTime);
            }
        }

        public static void RunSeconds(float seconds, float deltaTime = 1f / 30f)
        {
            RunFrames((int)Math.Ceiling(seconds / deltaTime), deltaTime);
        }

        public static void Frame(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            SceneManagement.SceneManager.ProcessPending();
            Input.BeginFrame();
            EarlyUpdate?.Invoke();

            foreach (Behaviour b in Live())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // As Unity does, one FixedUpdate and physics step for each fixed time step the clock has passed.
            for (; fixedTime + Time.fixedDeltaTime <= Time.time; fixedTime += Time.fixedDeltaTime)
            {
                foreach (Behaviour b in Live())
                {
                    if (b.isActiveAndEnabled)
                    {
                        Call(b, "FixedUpdate", null);
                    }
                }
                Physics.Step();
            }
            foreach (Behaviour b in Live())
            {
                if (b.isActiveAndEnabled && b.started)
                {
                    Call(b, "Update", null);
                }
            }
            foreach (MonoBehaviour m in Live().OfType<MonoBehaviour>())
            {
                RunInvokes(m);
            }
            foreach (MonoBehaviour m in Live().OfType<MonoBehaviour>())
            {
                foreach (Coroutine co in m.coroutines.ToArray())
                {
                    co.Resume(false);
                }
            }
            foreach (Behaviour b in Live())
            {
                if (b.isActiveAndEnabled && b.started)
                {
                    Call(b, "LateUpdate", null);
                }
            }
            foreach (MonoBehaviour m in Live().OfType<MonoBehaviour>())
            {
                foreach (Coroutine co in m.coroutines.ToArray())
                {
                    co.Resume(true);
                }
            }
            foreach (var pair in destroyQueue.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    destroyQueue.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
        }

        static Behaviour[] Live()
        {
            return behaviours.Where(b => b && b.gameObject.activeInHierarchy).ToArray();
        }

        static void RunInvokes(MonoBehaviour m)
        {
            foreach (PendingInvoke pi in m.invokes.ToArray())
            {
                if (pi.due > Time.time || !m)
                {
                    continue;
                }
                if (pi.repeat > 0f)
                {
                    pi.due += pi.repeat;
                }
                else
                {
                    m.invokes.Remove(pi);
                }
                Call(m, pi.method, null);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => go && !go.isAsset).ToArray();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b)
            {
                behaviours.Add(b);
                if (b.gameObject.activeInHierarchy)
                {
                    Wake(b);
                }
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b && b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.isActiveAndEnabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b);
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Behaviour b in Hierarchy(go).SelectMany(g => g.components.OfType<Behaviour>()).ToArray())
            {
                if (active && b.gameObject.activeInHierarchy)
                {
                    Wake(b);
                }
                else if (!active)
                {
                    Sleep(b);
                    if (b is MonoBehaviour m)
                    {
                        m.StopAllCoroutines();
                    }
                }
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Hierarchy(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Transform))
                    {
                        DestroyNow(c);
                    }
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.gameObject.activeInHierarchy)
                    {
                        Sleep(b);
                    }
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy", null);
                    }
                    (b as MonoBehaviour)?.StopAllCoroutines();
                    behaviours.Remove(b);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Ends the objects of one scene, or of every scene but the kept ones when scene is null.</summary>
        internal static void EndScene(string scene)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go && !go.isAsset && go.transform.parent == null
                    && (scene == null ? go.scene != DontDestroyScene : go.scene == scene))
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void RaiseSceneLoaded(string scene)
        {
            string previous = ActiveSceneName;
            ActiveSceneName = scene;
            try
            {
                if (SceneBuilders.TryGetValue(scene, out Action build))
                {
                    build();
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            SceneLoaded?.Invoke(scene);
        }

        /// <summary>Calls a script's message method by name (private ones too), as Unity does; true when it has one.</summary>
        internal static bool Call(Component target, string method, object arg)
        {
            MethodInfo mi = Find(target.GetType(), method, arg != null);
            if (mi == null)
            {
                return false;
            }
            try
            {
                object[] args = mi.GetParameters().Length == 0 ? null : new[] { arg };
                object result = mi.Invoke(target, args);
                // Any message whose method returns an enumerator is started as a coroutine here,
                // Update and Awake included. Unity does not run Update or Awake as coroutines.
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb && target)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name + withArg), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= (withArg ? 1 : 0) && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1)
                    .FirstOrDefault();
            }
            methods[(type, name + withArg)] = found;
            return found;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Copies an object as Instantiate does: the hierarchy, then each component's serialized fields
        /// (public or [SerializeField]; every field of a stand-in) deep-copied, references into the copy remapped.</summary>
        internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), map, 0);
                    if (pair.Value is Behaviour b)
                    {
                        b.awoken = b.started = b.onEnableCalled = false;
                    }
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            place?.Invoke(clone.transform);
            foreach (GameObject g in Hierarchy(clone).ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    Added(c);
                }
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(standIn || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value is Delegate && !standIn)
                    {
                        continue;
                    }
                    f.SetValue(to, DeepCopy(value, map, depth));
                }
            }
        }

        static object DeepCopy(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy. Unity's serializer gives a null field of a
            // serializable class type a new instance.
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
            {
                return value;
            }
            // A class instance reached twice within one copy yields one shared copy here, so
            // references between plain objects survive. Unity's serializer, without
            // [SerializeReference], stores such objects inline, so each field gets its own copy.
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            Type t = value.GetType();
            if (value is Object || depth > 8)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                map[value] = copy;
                for (int i = 0; i < copy.Length; ++i)
                {
                    copy.SetValue(DeepCopy(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in list)
                {
                    copy.Add(DeepCopy(item, map, depth + 1));
                }
                return copy;
            }
            // A System type that is neither an array nor a generic list, such as a Dictionary, is
            // shared with the original here. Unity does not serialize dictionaries, so there the
            // clone keeps whatever its own field initializer gave.
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return value;
            }
            // Any class is copied by the instance's own type, whether or not it is marked
            // [Serializable] and even behind an interface-typed field. Unity serializes only
            // [Serializable] classes and, without [SerializeReference], does not serialize
            // interface-typed fields.
            object obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[value] = obj;
            CopyFields(value, obj, t, map, depth + 1);
            return obj;
        }
    }
}

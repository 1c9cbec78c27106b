// Stand-in for the engine's frame loop and lifecycle (UnityEngine): the host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does between the scripts: builds nothing itself (the host registers scenes
    /// and prefabs), but calls the scripts' messages by name, runs coroutines, destroys at the end
    /// of the frame and loads the scene asked for.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds the scene of that name (the host's registry); called when a load is due.</summary>
        public static Action<string> sceneBuilder;
        /// <summary>Gives the prefab registered under a Resources path, or null.</summary>
        public static Func<string, GameObject> prefabProvider;
        public static string activeSceneName;
        internal static string pendingScene;

        /// <summary>Objects are made without Awake until EndBuild, as a scene is deserialized.</summary>
        public static void BeginBuild() { building = true; }

        public static void EndBuild()
        {
            building = false;
            foreach (GameObject go in SceneObjects().ToList()) {
                if (go.activeInHierarchy) {
                    foreach (Component c in go.components.ToList()) {
                        Awaken(c);
                    }
                }
            }
        }

        /// <summary>Makes a built object a prefab asset: out of the scene, never updated.</summary>
        public static void MakeAsset(GameObject go)
        {
            foreach (GameObject o in Subtree(go)) {
                o.isAsset = true;
                objects.Remove(o);
            }
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in SceneObjects().Where(o => o.transform.parent == null && !o.keptOnLoad).ToList()) {
                Object.Destroy(go);
            }
            ProcessDestroys();
            activeSceneName = name;
            sceneBuilder(name);
        }

        /// <summary>Live game objects in scene order: roots in creation order, children depth first.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => o.transform.parent == null && !o.destroyed).ToList().SelectMany(Subtree);
        }

        public static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList()) {
                foreach (GameObject go in Subtree(child.gameObject)) {
                    yield return go;
                }
            }
        }

        public static IEnumerable<T> FindAll<T>()
        {
            return SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>());
        }

        private static List<Behaviour> LiveBehaviours()
        {
            return SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).ToList();
        }

        private static bool IsLive(Behaviour b)
        {
            return !b.destroyed && !b.pendingDestroy && !b.go.pendingDestroy && b.enabled && b.go.activeInHierarchy;
        }

        public static void RunFrame()
        {
            Time.time += Time.deltaTime;
            foreach (Behaviour b in LiveBehaviours()) {
                if (!b.started && IsLive(b)) {
                    b.started = true;
                    CallMessage(b, "Start");
                }
            }
            // Each frame sends Start, Update and LateUpdate but never FixedUpdate, which Unity
            // also calls on its fixed time step.
            CallEach("Update");
            StepCoroutines(false);
            CallEach("LateUpdate");
            foreach (UI.Graphic graphic in LiveBehaviours().OfType<UI.Graphic>()) {
                if (IsLive(graphic) && graphic.verticesDirty) {
                    graphic.Rebuild();
                }
            }
            // OnPostRender goes to every live, started behaviour here, while Unity sends it only
            // to scripts on a rendering camera.
            CallEach("OnPostRender");
            StepCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
            if (pendingScene != null) {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (Behaviour b in LiveBehaviours()) {
                MethodInfo method = FindMessage(b.GetType(), "OnApplicationPause", paused);
                if (method != null) {
                    Invoke(b, method, new object[] { paused });
                }
            }
        }

        public static void ApplicationQuit() { CallEach("OnApplicationQuit"); }

        private static void CallEach(string message)
        {
            foreach (Behaviour b in LiveBehaviours()) {
                if (b.started && IsLive(b)) {
                    CallMessage(b, message);
                }
            }
        }

        internal static void CallMessage(Component c, string message)
        {
            MethodInfo method = FindMessage(c.GetType(), message, null);
            if (method != null && method.GetParameters().Length == 0) {
                Invoke(c, method, null);
            }
        }

        /// <summary>The most derived method of that name, any visibility; one taking the value if there is one.</summary>
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            Type valueType = value?.GetType();
            if (!messageCache.TryGetValue((type, name + "/" + valueType), out MethodInfo found)) {
                for (Type t = type; t != null && found == null; t = t.BaseType) {
                    MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name).ToArray();
                    found = methods.FirstOrDefault(m => m.GetParameters().Length == 1
                            && (valueType == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsAssignableFrom(valueType)))
                        ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                }
                messageCache[(type, name + "/" + valueType)] = found;
            }
            return found;
        }

        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try {
                method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Awaken(Component c)
        {
            if (!c.awoken) {
                c.awoken = true;
                CallMessage(c, "Awake");
            }
            if (c is Behaviour b && b.enabled) {
                CallMessage(c, "OnEnable");
            }
        }

        /// <summary>Applies a change to the hierarchy, then sends OnEnable or OnDisable where activity changed.</summary>
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            List<GameObject> subtree = Subtree(go).ToList();
            bool[] before = subtree.Select(o => o.activeInHierarchy).ToArray();
            change();
            if (building) {
                return;
            }
            for (int i = 0; i < subtree.Count; i++) {
                GameObject o = subtree[i];
                bool now = o.activeInHierarchy;
                if (now == before[i]) {
                    continue;
                }
                foreach (Component c in o.components.ToList()) {
                    if (now) {
                        Awaken(c);
                    } else if (c is Behaviour b) {
                        if (b.enabled && b.awoken) {
                            CallMessage(b, "OnDisable");
                        }
                        (b as MonoBehaviour)?.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0) {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go) {
                    foreach (GameObject o in Subtree(go).ToList()) {
                        foreach (Component c in o.components.ToList()) {
                            DestroyComponent(c, o.activeInHierarchy);
                        }
                        o.destroyed = true;
                        objects.Remove(o);
                    }
                    go.transform.parent?.children.Remove(go.transform);
                } else if (obj is Component c) {
                    DestroyComponent(c, c.go.activeInHierarchy);
                    c.go.components.Remove(c);
                } else {
                    obj.destroyed = true;
                }
            }
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) {
                return;
            }
            if (c is Behaviour b) {
                if (active && b.enabled && b.awoken) {
                    CallMessage(b, "OnDisable");
                }
                (b as MonoBehaviour)?.StopAllCoroutines();
            }
            if (c.awoken) {
                CallMessage(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in LiveBehaviours().OfType<MonoBehaviour>()) {
                foreach (Coroutine c in b.coroutines.ToList()) {
                    if (!c.finished && c.atEndOfFrame == endOfFrame && Time.time >= c.resumeTime && IsLive(b)) {
                        Step(c);
                    }
                }
            }
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try {
                more = c.routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.finished) {
                c.finished = true;
                c.owner.coroutines.Remove(c);
                return;
            }
            object current = c.routine.Current;
            c.atEndOfFrame = current is WaitForEndOfFrame;
            // A yielded Coroutine gets the same next-frame resume as null or any other value, so
            // the outer routine goes on without waiting, while Unity waits for the inner coroutine
            // to finish.
            c.resumeTime = current is WaitForSeconds wait ? Time.time + wait.seconds
                : c.atEndOfFrame ? Time.time : Time.time + Time.deltaTime / 2;
        }

        /// <summary>
        /// Copies a game object and its children with every field of every component; references
        /// to objects inside the copied hierarchy, also in lists and arrays, point at their copies.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CloneTree(original, map);
            foreach (Object o in map.Values) {
                if (o is Component c && !(c is Transform)) {
                    Remap(c, map);
                }
            }
            building = wasBuilding;
            if (!building && copy.activeInHierarchy) {
                foreach (GameObject o in Subtree(copy).Where(o => o.activeInHierarchy).ToList()) {
                    foreach (Component c in o.components.ToList()) {
                        Awaken(c);
                    }
                }
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.active = original.active;
            map[original] = copy;
            copy.transform.CopyFrom(original.transform);
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1)) {
                if (c.destroyed) {
                    continue;
                }
                // MemberwiseClone copies every field, private ones included, and the copy shares
                // any list or plain object that the remapping leaves alone. Unity's Instantiate
                // copies only serialized fields, gives the copy its own lists and serializable
                // objects, and leaves non-serialized fields at their defaults.
                Component cc = (Component)CloneMethod.Invoke(c, null);
                cc.go = copy;
                cc.awoken = false;
                cc.started = false;
                cc.pendingDestroy = false;
                if (cc is MonoBehaviour mb) {
                    mb.coroutines = new List<Coroutine>();
                }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children) {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) {
                        f.SetValue(c, mapped);
                    } else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++) {
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) {
                                copy.SetValue(me, i);
                            }
                        }
                        f.SetValue(c, copy);
                    } else if (value is IList list && value.GetType().IsGenericType
                            && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0])) {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object e in list) {
                            copy.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 s, so Time.time grows by exactly that much per RunFrame, e.g. 1 after 30
        /// frames, while Unity measures the real length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here, while Unity reports the actual screen or window in pixels.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Set by the host for one frame; at rest the device lies face up.</summary>
    public static class Input
    {
        private static Touch[] frameTouches = new Touch[0];
        private static Vector3 frameAcceleration = new Vector3(0, 0, -1);

        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Vector3 acceleration { get { return frameAcceleration; } }

        public static void SetFrame(Touch[] touches, Vector3 acceleration)
        {
            frameTouches = touches;
            frameAcceleration = acceleration;
        }

        internal static void EndFrame() { SetFrame(new Touch[0], new Vector3(0, 0, -1)); }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, while Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".moffun");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always NotReachable here, so code that checks it never sees a connection, while Unity
        /// reports the device's current network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        /// <summary>The device's browser: the address is shown, nothing is fetched.</summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeSceneName }; }
    }
}

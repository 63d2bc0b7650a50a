// Stand-in for the Unity engine's player loop: the host drives it frame by frame (Step), and it sends the messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnTriggerEnter2D), runs Invoke and coroutines,
// and takes the host's input for one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float time; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<long> overlaps = new HashSet<long>();

        /// <summary>
        /// Every frame lasts exactly 0.02 seconds, unlike Unity, where deltaTime follows the real
        /// time between frames.
        /// </summary>
        internal const float FrameTime = 0.02f;
        internal static int frame;
        internal static bool mouseDown, mouseUp, nextMouseDown, nextMouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string levelToLoad;
        internal static bool quitRequested;
        internal static Action<string> sceneLoader;
        // Stand-ins of services that live as long as the process look in here once a frame.
        internal static event Action onFrame;

        // ---------------------------------------------------------------- host side

        internal static void Step()
        {
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            mouseDown = nextMouseDown; mouseUp = nextMouseUp;
            nextMouseUp = nextMouseDown; nextMouseDown = false;

            Action[] now = posted.ToArray();
            posted.Clear();
            foreach (Action a in now) Guard(a);
            if (onFrame != null) Guard(onFrame);

            // Scripts made during this frame start on the next one, so one list serves the whole frame.
            List<MonoBehaviour> scripts = Behaviours();
            foreach (MonoBehaviour b in scripts)
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; CallMessage(b, "Start", null); }
            Triggers();
            foreach (MonoBehaviour b in scripts) if (Running(b)) CallMessage(b, "Update", null);
            RunInvokes();
            RunCoroutines();
            DG.Tweening.TweenManager.Update(Time.deltaTime);
            foreach (MonoBehaviour b in scripts) if (Running(b)) CallMessage(b, "LateUpdate", null);
            GUI.BeginFrame();
            // OnGUI is sent once a frame here, while Unity sends it at least twice a frame, for
            // layout and for repaint.
            foreach (MonoBehaviour b in scripts) if (Running(b)) CallMessage(b, "OnGUI", null);
            GUI.EndFrame();
            DestroyPending();
            keysDown.Clear();
            mouseDown = mouseUp = false;
            if (levelToLoad != null)
            {
                string level = levelToLoad;
                levelToLoad = null;
                LoadLevel(level);
            }
        }

        internal static void Post(Action action) { posted.Add(action); }

        internal static void LoadLevel(string level)
        {
            foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
            if (sceneLoader != null) sceneLoader(level);
        }

        // Forgets everything: for a new run in the same process.
        internal static void Reset()
        {
            // An OnDestroy may make a new object (a singleton's Instance asked for after its object went): destroy those too.
            for (int pass = 0; pass < 3 && roots.Count > 0; pass++) foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); invokes.Clear(); coroutines.Clear(); posted.Clear(); toDestroy.Clear(); overlaps.Clear(); keysDown.Clear();
            DG.Tweening.TweenManager.running.Clear();
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
            Time.timeScale = 1; Time.time = 0; frame = 0;
            mouseDown = mouseUp = nextMouseDown = nextMouseUp = false;
            levelToLoad = null; quitRequested = false;
            Resources.registry.Clear();
            AudioListener.pause = false;
        }

        // ---------------------------------------------------------------- objects

        internal static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in roots.ToArray()) Collect(go.transform, list);
            return list;
        }
        static void Collect(Transform t, List<GameObject> list)
        {
            if (t.gameObject.destroyed || t.gameObject.isAsset) return;
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray()) Collect(c, list);
        }
        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
                foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
            return list;
        }
        static bool Running(MonoBehaviour b) { return !b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy; }

        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(go.transform, subtree);
            bool[] before = subtree.ConvertAll(o => o.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                bool after = subtree[i].activeInHierarchy;
                if (after == before[i]) continue;
                foreach (Component c in subtree[i].components.ToArray())
                {
                    if (after) Activate(c);
                    else if (c is Behaviour && ((Behaviour)c).enabled && c.awoken)
                    {
                        CallMessage(c, "OnDisable", null);
                        coroutines.RemoveAll(co => co.owner == c);
                    }
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken) { c.awoken = true; CallMessage(c, "Awake", null); }
            if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed && c.gameObject.activeInHierarchy) CallMessage(c, "OnEnable", null);
        }

        // Unity's serializer gives every serialized field of a [Serializable] class an instance, and every list an empty list.
        internal static void InitSerializedFields(object o)
        {
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                if (t.Assembly == typeof(Engine).Assembly) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.GetValue(o) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    // Null arrays stay null here, while Unity's serializer gives each serialized
                    // array an empty one.
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(o, Activator.CreateInstance(ft));
                }
            }
        }

        internal static Object Instantiate(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                Component c = o as Component;
                if (c == null) continue;
                for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        // Only single references and generic lists are remapped to the copies, so
                        // references held in arrays still point at the original's objects, unlike
                        // Unity's Instantiate, which remaps those too.
                        if (v is Object && map.ContainsKey((Object)v)) f.SetValue(c, map[(Object)v]);
                        else if (v is IList && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                        {
                            IList list = (IList)Activator.CreateInstance(f.FieldType);
                            foreach (object e in (IList)v) list.Add(e is Object && map.ContainsKey((Object)e) ? map[(Object)e] : e);
                            f.SetValue(c, list);
                        }
                    }
                c.OnCloned();
            }
            List<GameObject> subtree = new List<GameObject>();
            Collect(copy.transform, subtree);
            foreach (GameObject go in subtree)
                if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Activate(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.activeFlag = src.activeFlag;
            Transform t = go.transform, st = src.transform;
            if (parent != null) { roots.Remove(go); parent.children.Add(t); SetParentField(t, parent); }
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform) ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            map[src] = go; map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)c.CloneMembers();
                cc.owner = go; cc.awoken = cc.started = false;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
            return go;
        }
        static void SetParentField(Transform t, Transform parent)
        {
            typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, parent);
        }

        internal static void Destroy(Object o) { if ((object)o != null && !toDestroy.Contains(o)) toDestroy.Add(o); }

        static void DestroyPending()
        {
            Object[] list = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object o in list) if (!o.destroyed) DestroyNow(o);
        }

        static void DestroyNow(Object o)
        {
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = (Component)o;
                if (c is Behaviour && c.gameObject.activeInHierarchy && ((Behaviour)c).enabled && c.awoken) CallMessage(c, "OnDisable", null);
                if (c.awoken) CallMessage(c, "OnDestroy", null);
                c.destroyed = true;
                c.owner.components.Remove(c);
                return;
            }
            List<GameObject> subtree = new List<GameObject>();
            Collect(go.transform, subtree);
            foreach (GameObject g in subtree)
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour && g.activeInHierarchy && ((Behaviour)c).enabled && c.awoken) CallMessage(c, "OnDisable", null);
            foreach (GameObject g in subtree)
                foreach (Component c in g.components.ToArray())
                    if (c.awoken) CallMessage(c, "OnDestroy", null);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
            foreach (GameObject g in subtree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            coroutines.RemoveAll(co => co.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        internal static void CallMessage(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            Guard(() =>
            {
                try { object r = m.Invoke(c, args); if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            });
        }

        // An exception in a script is logged and the frame goes on, as in Unity.
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------------------------------------------------------- Invoke and coroutines

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.time > Time.time + 1e-4f || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (!i.owner.destroyed) CallMessage(i.owner, i.method, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, frameStarted = frame };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co) || co.frameStarted == frame) continue;
                if (co.waitUntil > Time.time + 1e-4f || (co.waitFor != null && !co.waitFor.done)) continue;
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            object y = co.routine.Current;
            co.waitFor = null;
            co.waitUntil = 0;
            co.frameStarted = frame;
            // Any other yielded value, such as null, WaitForEndOfFrame or WaitUntil, resumes on
            // the next frame, unlike Unity, where WaitUntil waits for its condition and
            // WaitForEndOfFrame for the end of the frame.
            if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is Coroutine) co.waitFor = (Coroutine)y;
            else if (y is IEnumerator) co.waitFor = StartCoroutine(co.owner, (IEnumerator)y);
        }

        // ---------------------------------------------------------------- trigger enter

        static void Triggers()
        {
            // Any two enabled, overlapping BoxCollider2D components get OnTriggerEnter2D, without
            // the Rigidbody2D and isTrigger that Unity requires. Only the first box on each object
            // counts, and no exit or stay messages are sent.
            List<BoxCollider2D> cols = new List<BoxCollider2D>();
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                BoxCollider2D b = go.GetComponent<BoxCollider2D>();
                if (b != null && b.enabled) cols.Add(b);
            }
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<BoxCollider2D, BoxCollider2D>> entered = new List<KeyValuePair<BoxCollider2D, BoxCollider2D>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (!cols[i].Overlaps(cols[j])) continue;
                    int a = cols[i].GetHashCode(), b = cols[j].GetHashCode();
                    long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                    now.Add(key);
                    if (!overlaps.Contains(key)) entered.Add(new KeyValuePair<BoxCollider2D, BoxCollider2D>(cols[i], cols[j]));
                }
            overlaps.Clear();
            overlaps.UnionWith(now);
            foreach (KeyValuePair<BoxCollider2D, BoxCollider2D> p in entered)
            {
                if (p.Key.destroyed || p.Value.destroyed) continue;
                p.Key.gameObject.SendMessage("OnTriggerEnter2D", p.Value);
                p.Value.gameObject.SendMessage("OnTriggerEnter2D", p.Key);
            }
        }
    }
}

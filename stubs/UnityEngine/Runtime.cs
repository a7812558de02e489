// Plain stand-in of the Unity engine's player loop: the scene's objects, the message calls of the
// life cycle (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnWillRenderObject, OnGUI,
// OnDisable, OnDestroy, OnLevelWasLoaded), coroutines, Invoke, delayed destruction and level
// loads. The host drives it through Host.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<MonoBehaviour, int> guiDepths = new Dictionary<MonoBehaviour, int>();
        static readonly Dictionary<string, int> levelIndices = new Dictionary<string, int>();
        internal static string pendingLevel;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void Reset()
        {
            foreach (var go in AllGameObjects())
                if (go.transform.parent == null)
                    DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            started.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            guiDepths.Clear();
            pendingLevel = null;
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static List<GameObject> AllGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in gameObjects)
                if (!go.destroyed)
                    list.Add(go);
            return list;
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name, false);
                if (t != null)
                    return t;
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && t.Name == name)
                        return t;
            }
            return null;
        }

        internal static Component[] TypedArray(List<Component> list, Type type)
        {
            var elementType = typeof(Component).IsAssignableFrom(type) ? type : typeof(Component);
            if (!elementType.IsAssignableFrom(typeof(Component)) && !typeof(Component).IsAssignableFrom(elementType))
                elementType = typeof(Component);
            var result = (Component[])Array.CreateInstance(elementType, list.Count);
            for (int i = 0; i < list.Count; i++)
                result[i] = list[i];
            return result;
        }

        // ---- messages ----

        /// <summary>The most derived declaration of a method with that name, of any accessibility.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            methods[key] = found;
            return found;
        }

        internal static object CallMessage(Component target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null)
                return null;
            return Invoke(target, m, arg);
        }

        static object Invoke(Component target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                return m.Invoke(target, ps.Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Calls a life-cycle message; a message written as a coroutine starts as one.</summary>
        static void Message(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null)
                return;
            var result = Invoke(b, m, arg);
            var routine = result as IEnumerator;
            // Every message that returns an IEnumerator starts as a coroutine here, Awake and
            // Update included. Unity differs: Start may be a coroutine, but Awake and Update may
            // not.
            if (routine != null && !b.destroyed)
                StartCoroutine(b, routine, null);
        }

        internal static bool SendMessage(GameObject go, string name, object value, bool callDisabled)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed)
                    continue;
                var m = FindMethod(b.GetType(), name);
                if (m == null)
                    continue;
                received = true;
                var result = Invoke(b, m, value);
                var routine = result as IEnumerator;
                if (routine != null)
                    StartCoroutine(b, routine, null);
            }
            return received;
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && !c.gameObject.isAsset)
                behaviours.Add(b);
            if (c.gameObject.activeInHierarchy)
                Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                var b = c as MonoBehaviour;
                if (b != null)
                    Message(b, "Awake");
            }
            var beh = c as MonoBehaviour;
            if (beh != null && beh.enabledFlag && !beh.destroyed && beh.gameObject.activeInHierarchy)
                Message(beh, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.components.Count == 0)
                return;
            bool now = go.activeInHierarchy;
            if (now != wasActive)
                Propagate(go, now);
        }

        static void Propagate(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed)
                    continue;
                if (nowActive)
                {
                    Awaken(c);
                }
                else
                {
                    var b = c as MonoBehaviour;
                    if (b != null)
                    {
                        if (b.enabledFlag && c.awoken)
                            Message(b, "OnDisable");
                        StopCoroutines(b, null);
                    }
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfFlag)
                    Propagate(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !b.awoken || !b.gameObject.activeInHierarchy)
                return;
            Message(mb, b.enabledFlag ? "OnEnable" : "OnDisable");
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabledFlag && b.gameObject.activeInHierarchy;
        }

        static void StartPending()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (Runs(b) && !started.Contains(b))
                {
                    started.Add(b);
                    Message(b, "Start");
                }
            }
        }

        static void CallAll(string name)
        {
            foreach (var b in behaviours.ToArray())
                if (Runs(b) && started.Contains(b) && FindMethod(b.GetType(), name) != null)
                    Message(b, name);
        }

        // ---- the frame ----

        internal static void RunFrame()
        {
            Input.BeginFrame();
            StartPending();
            RunFixedUpdates();
            CallAll("Update");
            StepCoroutines(false);
            RunInvokes();
            ProcessDestroys();
            Animation.AdvanceAll(Time.deltaTime);
            AudioSource.AdvanceAll(Host.FrameTime);
            StartPending();
            CallAll("LateUpdate");
            ProcessDestroys();
            RenderCameras();
            StartPending();
            GUI.BeginFrame();
            foreach (var evt in Input.FrameEvents())
                DispatchGUI(evt);
            ProcessDestroys();
            StepCoroutines(true);
            ProcessDestroys();
            if (pendingLevel != null)
                LoadLevelNow();
            ProcessDestroys();
        }

        /// <summary>FixedUpdate runs once for each fixed step (Time.fixedDeltaTime of game time) the frame has passed, before Update.</summary>
        static void RunFixedUpdates()
        {
            // Nothing limits how many fixed steps one frame may run here, so a long gap in
            // Time.time runs FixedUpdate that many times. Unity differs: Time.maximumDeltaTime
            // bounds the time a single frame may add.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
            }
        }

        /// <summary>
        /// The enabled cameras render after LateUpdate, lowest depth first: each sends
        /// OnWillRenderObject to the objects whose renderers it sees, with Camera.current set to it.
        /// </summary>
        static void RenderCameras()
        {
            var cameras = new List<Camera>();
            foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                if (c.enabled)
                    cameras.Add(c);
            cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
            foreach (var camera in cameras)
            {
                Camera.rendering = camera;
                foreach (Renderer r in Object.FindObjectsOfType(typeof(Renderer)))
                    if (!r.destroyed && r.SeenBy(camera))
                        SendMessage(r.gameObject, "OnWillRenderObject", null, false);
            }
            Camera.rendering = null;
        }

        static void DispatchGUI(Event evt)
        {
            var list = new List<MonoBehaviour>();
            foreach (var b in behaviours)
                if (Runs(b) && FindMethod(b.GetType(), "OnGUI") != null)
                    list.Add(b);
            // Input reaches the lowest depth first; painting goes from the highest depth up.
            var order = new List<KeyValuePair<int, MonoBehaviour>>();
            for (int i = 0; i < list.Count; i++)
                order.Add(new KeyValuePair<int, MonoBehaviour>(i, list[i]));
            bool paint = evt.type == EventType.Repaint;
            if (paint)
            {
                Event.current = evt;
                GUIElement.PaintAll();
            }
            order.Sort((a, b) =>
            {
                int da = Depth(a.Value), db = Depth(b.Value);
                if (da != db)
                    return paint ? db.CompareTo(da) : da.CompareTo(db);
                return a.Key.CompareTo(b.Key);
            });
            foreach (var pair in order)
            {
                var b = pair.Value;
                if (!Runs(b))
                    continue;
                Event.current = evt;
                GUI.BeginCall(Depth(b), b.GetInstanceID());
                Message(b, "OnGUI");
                guiDepths[b] = GUI.depth;
                GUI.EndCall();
            }
            Event.current = null;
        }

        static int Depth(MonoBehaviour b)
        {
            int d;
            return guiDepths.TryGetValue(b, out d) ? d : 0;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            Step(co);
            if (!co.done)
                coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done)
            {
                if (co.owner.destroyed)
                {
                    Finish(co);
                    return;
                }
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                var child = current as Coroutine;
                if (child != null)
                {
                    if (child.done)
                        continue;
                    co.waitingOn = child;
                    return;
                }
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    co.resumeTime = Time.time + seconds.seconds;
                    co.waitingOn = seconds;
                    return;
                }
                // Any other yielded value, whether null or another yield instruction, resumes
                // after the next Update. Unity differs: WaitForFixedUpdate resumes after
                // FixedUpdate, and a yielded AsyncOperation waits until it is done.
                co.waitingOn = current;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (var waiting in coroutines.ToArray())
                if (waiting.waitingOn == co && !waiting.done)
                    Step(waiting);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.waitingOn is Coroutine)
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                bool atEnd = co.waitingOn is WaitForEndOfFrame;
                if (atEnd != endOfFrame)
                    continue;
                if (co.waitingOn is WaitForSeconds && Time.time < co.resumeTime)
                    continue;
                Step(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => i.target == (object)target && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                if (!invokes.Contains(entry))
                    continue;
                if (entry.target.destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (Time.time < entry.time)
                    continue;
                if (entry.repeat > 0f)
                    entry.time += entry.repeat;
                else
                    invokes.Remove(entry);
                Message(entry.target, entry.method);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void ProcessDestroys()
        {
            foreach (var pair in destroys.ToArray())
            {
                if (pair.Value - Time.time > 1e-6f)
                    continue;
                destroys.Remove(pair);
                if (!pair.Key.destroyed)
                    DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray())
                    DestroyComponent(c, active);
                var parent = go.transform.parent;
                if (parent != null)
                    parent.children.Remove(go.transform);
                go.destroyed = true;
                gameObjects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            var b = c as MonoBehaviour;
            if (b != null)
            {
                if (active && b.enabledFlag && b.awoken)
                    Message(b, "OnDisable");
                if (b.awoken)
                    Message(b, "OnDestroy");
                StopCoroutines(b, null);
                CancelInvoke(b, null);
                behaviours.Remove(b);
                started.Remove(b);
                guiDepths.Remove(b);
            }
            c.destroyed = true;
        }

        // ---- levels ----

        internal static int LevelIndex(string name)
        {
            int index;
            if (!levelIndices.TryGetValue(name, out index))
            {
                // Each name gets its index on first use, counting up from 0, so the first level
                // loaded is 0, the next new name is 1, and so on. Unity differs: a level's index
                // is its place in the build settings.
                index = levelIndices.Count;
                levelIndices[name] = index;
            }
            return index;
        }

        internal static void LoadLevelNow()
        {
            var name = pendingLevel;
            pendingLevel = null;
            foreach (var go in AllGameObjects())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
                    DestroyNow(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = LevelIndex(name);
            if (Host.SceneBuilder != null)
                Host.SceneBuilder(name);
            Application.isLoadingLevel = false;
            foreach (var b in behaviours.ToArray())
                if (Runs(b))
                    Message(b, "OnLevelWasLoaded", Application.loadedLevel);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
            {
                var copy = (Object)CloneObject(original);
                SetId(copy);
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var sourceGo = go ?? comp.gameObject;
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = CloneHierarchy(sourceGo, null, map, pairs);
            clone.m_name = sourceGo.m_name + "(Clone)";
            foreach (var pair in pairs)
                CopyComponent(pair.Key, pair.Value, map);
            if (position.HasValue)
                clone.transform.position = position.Value;
            if (rotation.HasValue)
                clone.transform.rotation = rotation.Value;
            RegisterBehaviours(clone);
            Activate(clone);
            if (comp != null)
                return (Object)map[comp];
            return clone;
        }

        static object CloneObject(object o)
        {
            var mi = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return mi.Invoke(o, null);
        }

        static void SetId(Object o)
        {
            typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, new Object().GetInstanceID());
        }

        static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var clone = (GameObject)CloneObject(source);
            typeof(GameObject).GetField("components", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clone, new List<Component>());
            SetId(clone);
            clone.dontDestroyOnLoad = false;
            clone.isAsset = false;
            map[source] = clone;
            gameObjects.Add(clone);
            foreach (var c in source.components)
            {
                if (c.destroyed)
                    continue;
                // Engine components copy their whole state; the game's scripts are built anew and
                // take their serialized fields, as the engine does.
                var cc = c.GetType().Assembly == typeof(Object).Assembly ? (Component)CloneObject(c) : (Component)Activator.CreateInstance(c.GetType(), true);
                SetId(cc);
                cc.go = clone;
                cc.awoken = false;
                cc.destroyed = false;
                var t = cc as Transform;
                if (t != null)
                    typeof(Transform).GetField("children", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, new List<Transform>());
                clone.components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            var ct = clone.transform;
            typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ct, parent);
            if (parent != null)
                parent.children.Add(ct);
            foreach (var child in source.transform.children)
                if (!child.destroyed)
                    CloneHierarchy(child.gameObject, ct, map, pairs);
            return clone;
        }

        static void CopyComponent(Component source, Component clone, Dictionary<object, object> map)
        {
            if (clone is Transform)
                return;
            bool engine = source.GetType().Assembly == typeof(Object).Assembly;
            for (var t = source.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!engine && !Serialized(f)))
                        continue;
                    // A serialized field of a type Unity does not serialize, such as a Dictionary,
                    // comes back from CopyValue as the same reference, so the clone and its source
                    // share it. Unity differs: such a field is not copied, and the clone keeps the
                    // value its constructor gave.
                    f.SetValue(clone, CopyValue(f.GetValue(source), map, 0));
                }
            }
        }

        /// <summary>
        /// A script's serialized fields are never null in the engine: a string is empty, an array
        /// or list has no items and a serializable class has its default instance.
        /// </summary>
        internal static void InitSerializedFields(object target)
        {
            if (target.GetType().Assembly == typeof(Object).Assembly)
                return;
            InitFields(target, 0);
        }

        static void InitFields(object target, int depth)
        {
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !Serialized(f) || f.GetValue(target) != null)
                        continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(target, string.Empty);
                    else if (ft.IsArray && ft.GetArrayRank() == 1)
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(target, Activator.CreateInstance(ft));
                    else if (depth < 7 && ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var value = Activator.CreateInstance(ft);
                        InitFields(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsStatic)
                return false;
            return f.IsPublic || f.GetCustomAttributes(typeof(SerializeField), true).Length > 0;
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType || depth > 8)
                return value;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            var arr = value as Array;
            if (arr != null)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            var type = value.GetType();
            if (value is IList && type.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(type, value);
                for (int i = 0; i < list.Count; i++)
                    list[i] = CopyValue(list[i], map, depth + 1);
                return list;
            }
            if (type.IsClass && type.IsSerializable && !(value is Delegate) && type.Assembly != typeof(object).Assembly && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                var copy = CloneObject(value);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly)
                            f.SetValue(copy, CopyValue(f.GetValue(copy), map, depth + 1));
                return copy;
            }
            return value;
        }

        static void RegisterBehaviours(GameObject go)
        {
            foreach (var c in go.components)
            {
                var b = c as MonoBehaviour;
                if (b != null)
                    behaviours.Add(b);
            }
            foreach (var child in go.transform.children)
                RegisterBehaviours(child.gameObject);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
                if (!c.destroyed)
                    Awaken(c);
            foreach (var child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }
    }
}

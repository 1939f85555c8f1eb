// Stand-in for the Unity engine's player loop (Unity is not available here): the scene registry,
// Awake/OnEnable/Start/Update/LateUpdate/FixedUpdate/OnGUI/OnDisable/OnDestroy messages found by
// name, coroutines, deferred Destroy, Instantiate, trigger events and the main thread's
// SynchronizationContext (work posted to it runs in the frame, after Update). The host program
// (player/) builds the scene between BeginLoad and EndLoad and then calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly MainThreadContext s_context = new MainThreadContext();
        private static int s_loading;
        private static float s_fixedTime;

        static EngineLoop()
        {
            int workers, ports;
            System.Threading.ThreadPool.GetMinThreads(out workers, out ports);
            System.Threading.ThreadPool.SetMinThreads(Math.Max(workers, 8), ports);
        }

        // Exceptions thrown by scripts: Unity logs them and goes on; so does this loop.
        public static int ExceptionCount { get; private set; }

        #region Scene building

        // Objects made between BeginLoad and EndLoad get Awake/OnEnable only at EndLoad, once their
        // fields are set, as when Unity loads a scene.
        public static void BeginLoad() { s_loading++; }

        public static void EndLoad()
        {
            if (--s_loading > 0) return;
            foreach (var go in Snapshot().Where(g => g.m_transform.m_parent == null).ToArray())
            {
                if (go.activeInHierarchy) Activate(go);
            }
        }

        // A prefab: an asset that is never in play; Instantiate makes live copies of it.
        public static GameObject MakePrefab(GameObject go)
        {
            go.m_isAsset = true;
            return go;
        }

        // Destroys every object and resets the clocks (a fresh start of the program).
        public static void Reset()
        {
            // Reset hands every object straight to Dispose, so enabled behaviours get OnDestroy
            // with no OnDisable before it. Unity sends OnDisable before OnDestroy when it unloads
            // a scene.
            foreach (var go in Snapshot()) Dispose(go);
            lock (s_objects) s_objects.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_contacts.Clear();
            s_context.m_posted.Clear();
            s_loading = 0;
            s_fixedTime = 0f;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            ExceptionCount = 0;
        }

        // The registry is locked so that a lookup from another thread (a Task continuation) reads
        // a consistent copy.
        internal static void Register(GameObject go) { lock (s_objects) s_objects.Add(go); }

        private static GameObject[] Snapshot() { lock (s_objects) return s_objects.ToArray(); }

        internal static IEnumerable<GameObject> AllObjects() { return Snapshot().Where(g => !g.m_isAsset && !g.m_destroyed && !IsInAsset(g)); }

        private static bool IsInAsset(GameObject go)
        {
            for (var t = go.m_transform; t != null; t = t.m_parent) if (t.m_gameObject.m_isAsset) return true;
            return false;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in AllObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                Component[] components;
                lock (go.m_components) components = go.m_components.ToArray();
                foreach (var c in components)
                {
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
                }
            }
        }

        #endregion

        #region Lifecycle

        private static bool Live(GameObject go) { return s_loading == 0 && go.activeInHierarchy; }

        internal static void ComponentAdded(Component component)
        {
            if (Live(component.m_gameObject)) Wake(component);
        }

        private static void Wake(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null || component.m_destroyed) return;
            if (!behaviour.m_awoken)
            {
                behaviour.m_awoken = true;
                CallMessage(behaviour, "Awake", null);
            }
            if (behaviour.m_enabled && !behaviour.m_enableCalled && behaviour.m_gameObject.activeInHierarchy)
            {
                behaviour.m_enableCalled = true;
                CallMessage(behaviour, "OnEnable", null);
            }
        }

        private static void Sleep(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null || !behaviour.m_enableCalled) return;
            behaviour.m_enableCalled = false;
            CallMessage(behaviour, "OnDisable", null);
        }

        // Awake and OnEnable, object by object down the tree, for what has just become active.
        private static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (var child in go.m_transform.m_children.ToArray()) Activate(child.m_gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                Sleep(c);
                var behaviour = c as MonoBehaviour;
                if (behaviour != null) StopCoroutines(behaviour, r => true);
            }
            foreach (var child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf) Deactivate(child.m_gameObject);
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (s_loading > 0) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!Live(behaviour.m_gameObject)) return;
            if (behaviour.m_enabled) Wake(behaviour);
            else Sleep(behaviour);
        }

        #endregion

        #region Messages

        private static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo method;
            if (s_methods.TryGetValue((type, name), out method)) return method;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(Members).Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (method != null) break;
            }
            s_methods[(type, name)] = method;
            return method;
        }

        // Calls a message by name; an IEnumerator result runs as a coroutine, as in Unity.
        internal static bool CallMessage(MonoBehaviour target, string name, object arg)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null) return false;
            object result = Call(target, method, arg);
            var routine = result as IEnumerator;
            if (routine != null) StartCoroutine(target, routine);
            return true;
        }

        private static object Call(MonoBehaviour target, MethodInfo method, object arg)
        {
            try
            {
                var parameters = method.GetParameters();
                return method.Invoke(target, parameters.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionCount++;
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static void Broadcast(string name, Func<MonoBehaviour, bool> filter)
        {
            foreach (var behaviour in LiveBehaviours().ToArray())
            {
                if (behaviour.isActiveAndEnabled && !behaviour.m_destroyed && filter(behaviour))
                    CallMessage(behaviour, name, null);
            }
        }

        private static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return Snapshot().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.OfType<MonoBehaviour>());
        }

        #endregion

        #region Frames

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        // One frame: clocks, fixed steps (FixedUpdate, then triggers), Start, Update, coroutines,
        // engine components, LateUpdate, OnGUI and the deferred Destroy calls.
        public static void Step()
        {
            var outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(s_context);
            try { Frame(); }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
        }

        private static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = Time.FrameTime;
            Time.unscaledTime += Time.FrameTime;
            Time.deltaTime = Time.FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            s_fixedTime += Time.deltaTime;
            // Fixed steps run before the Start pass, and FixedUpdate reaches only behaviours with
            // m_started set. So a behaviour whose Start runs in this frame gets no FixedUpdate
            // until a later frame. Unity runs Start ahead of the frame's fixed steps, so a script
            // there can get its first FixedUpdate in the same frame.
            while (s_fixedTime >= Time.fixedDeltaTime)
            {
                s_fixedTime -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate", b => b.m_started);
                UpdateTriggers();
            }

            foreach (var behaviour in LiveBehaviours().ToArray())
            {
                if (behaviour.isActiveAndEnabled && !behaviour.m_started && behaviour.m_awoken)
                {
                    behaviour.m_started = true;
                    CallMessage(behaviour, "Start", null);
                }
            }
            Broadcast("Update", b => b.m_started);
            s_context.RunPosted();
            RunCoroutines();
            foreach (var go in Snapshot().Where(g => g.activeInHierarchy).ToArray())
            {
                foreach (var c in go.m_components.ToArray())
                {
                    if (c.IsEnabled && !c.m_destroyed && go.activeInHierarchy) c.EngineUpdate();
                }
            }
            Broadcast("LateUpdate", b => b.m_started);
            GUI.Drawn.Clear();
            // OnGUI is sent once per frame here. Unity calls it at least twice per frame, for the
            // Layout and Repaint events, and again for each input event.
            Broadcast("OnGUI", b => b.m_started);
            Input.EndFrame();
            RunDestroyQueue();
            // A frame here takes far less than 1/60 s of real time: work queued to other threads
            // (Task continuations) gets the time a real frame would give it.
            System.Threading.SpinWait.SpinUntil(() => System.Threading.ThreadPool.PendingWorkItemCount == 0, 100);
        }

        // Scripts see this as SynchronizationContext.Current during a frame, as in Unity: work
        // posted to it from any thread runs on the frame's thread.
        private sealed class MainThreadContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> m_posted = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                m_posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(callback, state));
            }

            internal void RunPosted()
            {
                KeyValuePair<SendOrPostCallback, object> work;
                for (int count = m_posted.Count; count > 0 && m_posted.TryDequeue(out work); count--)
                {
                    try { work.Key(work.Value); }
                    catch (Exception e) { ExceptionCount++; Debug.LogException(e); }
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { m_owner = owner };
            coroutine.m_stack.Push(routine);
            s_coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_coroutines.Where(c => c.m_owner == (object)owner && which(c)).ToArray()) Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_coroutines.Remove(c);
        }

        // Runs the coroutine until it yields something to wait for.
        private static void Advance(Coroutine c)
        {
            c.m_lastFrame = Time.frameCount;
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ExceptionCount++;
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_done) return;
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                c.m_waitFor = current;
                var wait = current as WaitForSeconds;
                if (wait != null) c.m_resumeAt = Time.time + wait.m_seconds;
                return;
            }
        }

        private static void RunCoroutines()
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_owner.m_destroyed) { Finish(c); continue; }
                if (c.m_lastFrame == Time.frameCount) continue;
                var wait = c.m_waitFor;
                // Only WaitForSeconds and an unfinished Coroutine hold a routine back. Any other
                // yielded object that is not an IEnumerator resumes at this point of the next
                // frame, after Update and posted work. Unity instead resumes WaitForEndOfFrame at
                // the end of the frame and WaitForFixedUpdate after a fixed step.
                if (wait is WaitForSeconds && Time.time < c.m_resumeAt) continue;
                var other = wait as Coroutine;
                if (other != null && !other.m_done) continue;
                Advance(c);
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroyQueue()
        {
            foreach (var entry in s_destroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                s_destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Dispose(go);
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                if (component is Transform) { DestroyNow(component.m_gameObject); return; }
                Sleep(component);
                var behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    StopCoroutines(behaviour, c => true);
                    if (behaviour.m_awoken) CallMessage(behaviour, "OnDestroy", null);
                }
                lock (component.m_gameObject.m_components) component.m_gameObject.m_components.Remove(component);
            }
            obj.m_destroyed = true;
        }

        // OnDestroy down the tree, then the objects leave the scene.
        private static void Dispose(GameObject go)
        {
            foreach (var child in go.m_transform.m_children.ToArray()) Dispose(child.m_gameObject);
            foreach (var behaviour in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                StopCoroutines(behaviour, c => true);
                if (behaviour.m_awoken) CallMessage(behaviour, "OnDestroy", null);
            }
            if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
            foreach (var c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
            lock (s_objects) s_objects.Remove(go);
            s_contacts.RemoveWhere(p => p.Item1.m_destroyed || p.Item2.m_destroyed);
        }

        #endregion

        #region Instantiate

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var sourceObject = original is Component ? ((Component)original).m_gameObject : original as GameObject;
            if (sourceObject == null) return (Object)DeepCopy(original, map, true);

            s_loading++;
            var copy = CloneTree(sourceObject, map);
            foreach (var pair in map.ToArray())
            {
                var component = pair.Key as Component;
                if (component != null && !(component is Transform)) CopyFields(component, (Component)pair.Value, map);
            }
            copy.name = sourceObject.name + "(Clone)";
            if (parent != null) copy.m_transform.SetParent(parent, false);
            if (position.HasValue) copy.m_transform.position = position.Value;
            if (rotation.HasValue) copy.m_transform.rotation = rotation.Value;
            s_loading--;
            if (Live(copy)) Activate(copy);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_activeSelf = source.m_activeSelf;
            if (source.m_transform is RectTransform) copy.m_transform.ReplaceWith(new RectTransform());
            copy.m_transform.CopyValues(source.m_transform);
            map[source.m_transform] = copy.m_transform;
            foreach (var c in source.m_components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.m_gameObject = copy;
                copy.m_components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in source.m_transform.m_children)
            {
                var childCopy = CloneTree(child.m_gameObject, map);
                childCopy.m_transform.m_parent = copy.m_transform;
                copy.m_transform.m_children.Add(childCopy.m_transform);
            }
            return copy;
        }

        // Scripts keep their serialized fields (public or [SerializeField]); engine and package
        // components keep all their state, as Unity's native components do.
        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            var behaviour = source as Behaviour;
            if (behaviour != null) ((Behaviour)target).m_enabled = behaviour.m_enabled;
            bool script = source is MonoBehaviour && string.IsNullOrEmpty(source.GetType().Namespace);
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Members))
                {
                    if (field.IsInitOnly || field.IsLiteral) continue;
                    if (script && !IsSerialized(field)) continue;
                    field.SetValue(target, DeepCopy(field.GetValue(source), map, false));
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.GetCustomAttribute<NonSerializedAttribute>() != null) return false;
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) return false;
            var type = field.FieldType;
            return !typeof(Delegate).IsAssignableFrom(type) && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>));
        }

        // Objects of the cloned tree are re-pointed to their copies; other Unity objects are
        // shared; arrays, lists and plain objects of this assembly are copied.
        private static object DeepCopy(object value, Dictionary<object, object> map, bool top)
        {
            if (value == null || value is string || value is Delegate || value is Type || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            object mapped;
            // The map keeps shared references shared, so a plain object reached from two fields of
            // a script becomes one copy referenced twice. Unity's serializer writes such fields
            // out separately unless they are marked SerializeReference, so its clone holds two
            // distinct objects.
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Object && !top) return value;
            var type = value.GetType();
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(DeepCopy(array.GetValue(i), map, false), i);
                return copy;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var copy = Activator.CreateInstance(type);
                map[value] = copy;
                if (copy is IList)
                {
                    foreach (var item in (IList)value) ((IList)copy).Add(DeepCopy(item, map, false));
                }
                else
                {
                    foreach (DictionaryEntry entry in (IDictionary)value) ((IDictionary)copy)[DeepCopy(entry.Key, map, false)] = DeepCopy(entry.Value, map, false);
                }
                return copy;
            }
            if (type.Assembly != typeof(EngineLoop).Assembly) return value;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            map[value] = clone;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Members))
                {
                    if (field.IsLiteral || field.IsStatic) continue;
                    field.SetValue(clone, DeepCopy(field.GetValue(value), map, false));
                }
            }
            var copiedObject = clone as Object;
            if (copiedObject != null) copiedObject.NewInstanceID();
            return clone;
        }

        #endregion

        #region Triggers

        // Colliders whose world bounds overlap, one of them a trigger: Enter once, Stay while
        // they overlap, Exit when they part.
        private static void UpdateTriggers()
        {
            // Overlap is tested on world-space bounds boxes, not on the collider shapes, with no
            // Rigidbody or layer-collision check. Unity needs a Rigidbody on at least one collider
            // of the pair and tests the real shapes. So a sphere trigger here also fires in the
            // corners of its box.
            var colliders = Snapshot().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.m_components.OfType<Collider>()).Where(c => c.enabled).ToArray();
            var bounds = colliders.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || a.m_gameObject == b.m_gameObject) continue;
                    if (bounds[i].Intersects(bounds[j])) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            foreach (var pair in s_contacts.ToArray())
            {
                if (now.Contains(pair)) continue;
                s_contacts.Remove(pair);
                if (Live(pair.Item1.m_gameObject) && Live(pair.Item2.m_gameObject) && pair.Item1.enabled && pair.Item2.enabled)
                    SendTrigger(pair, "OnTriggerExit");
            }
            foreach (var pair in now)
            {
                if (!Live(pair.Item1.m_gameObject) || !Live(pair.Item2.m_gameObject) || !pair.Item1.enabled || !pair.Item2.enabled) continue;
                SendTrigger(pair, s_contacts.Add(pair) ? "OnTriggerEnter" : "OnTriggerStay");
            }
        }

        private static void SendTrigger((Collider, Collider) pair, string message)
        {
            foreach (var behaviour in pair.Item1.m_gameObject.m_components.OfType<MonoBehaviour>().ToArray())
                CallMessage(behaviour, message, pair.Item2);
            foreach (var behaviour in pair.Item2.m_gameObject.m_components.OfType<MonoBehaviour>().ToArray())
                CallMessage(behaviour, message, pair.Item1);
        }

        #endregion
    }
}

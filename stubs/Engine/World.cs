// Stand-in for the Unity engine: the running world (life cycle, frames, coroutines, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool buildingPrefab;
        internal static int frame;
        static int _building;
        static List<MonoBehaviour> _pendingAwake = new List<MonoBehaviour>();
        static List<Coroutine> _coroutines = new List<Coroutine>();
        static List<Object> _toDestroy = new List<Object>();
        internal static string levelToLoad;
        internal static List<Action> nextFrame = new List<Action>();
        static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        internal static void register(GameObject go)
        {
            if (!go._isAsset)
            {
                objects.Add(go);
            }
        }

        internal static void attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
        }

        internal static void replaceTransform(GameObject go, Transform replacement)
        {
            Transform old = go.transform;
            replacement._gameObject = go;
            replacement._parent = old._parent;
            replacement._children = old._children;
            replacement.localScale = old.localScale;
            replacement.localRotation = old.localRotation;
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = replacement;
            }
            foreach (Transform child in replacement._children)
            {
                child._parent = replacement;
            }
            go._components[0] = replacement;
            old._destroyed = true;
        }

        // ---------------------------------------------------------------- life cycle

        internal static MethodInfo findMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            _methods[key] = found;
            return found;
        }

        internal static void call(MonoBehaviour b, string name, object arg = null)
        {
            sendMessage(b, name, arg);
        }

        internal static bool sendMessage(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = findMethod(b.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object result = invoke(b, m, arg);
            if (result is IEnumerator routine && !b._destroyed)
            {
                startCoroutine(b, routine, null);
            }
            return true;
        }

        static object invoke(MonoBehaviour b, MethodInfo m, object arg)
        {
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.reportException(e.InnerException);
                return null;
            }
        }

        internal static void refresh(GameObject root)
        {
            if (root._isAsset || root._destroyed)
            {
                return;
            }
            bool active = root.activeInHierarchy;
            foreach (Component c in root._components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    refreshBehaviour(b, active);
                }
            }
            foreach (Transform child in root.transform._children.ToArray())
            {
                refresh(child.gameObject);
            }
            if (!active)
            {
                foreach (Component c in root._components)
                {
                    if (c is MonoBehaviour b)
                    {
                        stopCoroutines(b, null);
                    }
                }
            }
        }

        internal static void refreshComponent(Component c)
        {
            if (c is MonoBehaviour b && !c._gameObject._isAsset)
            {
                refreshBehaviour(b, c._gameObject.activeInHierarchy);
            }
        }

        static void refreshBehaviour(MonoBehaviour b, bool active)
        {
            if (b._destroyed)
            {
                return;
            }
            if (active)
            {
                if (!b._awoken)
                {
                    if (_building > 0)
                    {
                        if (!_pendingAwake.Contains(b))
                        {
                            _pendingAwake.Add(b);
                        }
                        return;
                    }
                    b._awoken = true;
                    call(b, "Awake");
                    if (b._destroyed || !b._gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
                if (b._enabled && !b._onEnableCalled)
                {
                    b._onEnableCalled = true;
                    call(b, "OnEnable");
                }
                else if (!b._enabled && b._onEnableCalled)
                {
                    b._onEnableCalled = false;
                    call(b, "OnDisable");
                }
            }
            else if (b._onEnableCalled)
            {
                b._onEnableCalled = false;
                call(b, "OnDisable");
            }
        }

        internal static void build(Action builder)
        {
            _building++;
            try
            {
                builder();
            }
            finally
            {
                _building--;
            }
            if (_building > 0)
            {
                return;
            }
            while (_pendingAwake.Count > 0)
            {
                MonoBehaviour[] pending = _pendingAwake.ToArray();
                _pendingAwake.Clear();
                foreach (MonoBehaviour b in pending)
                {
                    if (!b._destroyed && !b._awoken)
                    {
                        refreshBehaviour(b, b._gameObject.activeInHierarchy);
                    }
                }
            }
        }

        internal static IEnumerable<Object> findAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        static List<MonoBehaviour> liveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go._components)
                {
                    if (c is MonoBehaviour b && b._enabled && b._awoken && !b._destroyed)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        static void callAll(string name, bool needStarted)
        {
            foreach (MonoBehaviour b in liveBehaviours())
            {
                if (b._destroyed || !b._enabled || !b._gameObject.activeInHierarchy || (needStarted && !b._started))
                {
                    continue;
                }
                call(b, name);
            }
        }

        // ---------------------------------------------------------------- frame

        internal static void step(float deltaTime)
        {
            // A LoadLevel asked for during the last frame completes before this one starts, as Unity does.
            if (levelToLoad != null)
            {
                string level = levelToLoad;
                levelToLoad = null;
                loadLevel(level);
            }
            frame++;
            Time.deltaTime = deltaTime;
            Time.fixedDeltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount = frame;
            Action[] answers = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action answer in answers)
            {
                answer();
            }

            bool startedOne = true;
            while (startedOne)
            {
                startedOne = false;
                foreach (MonoBehaviour b in liveBehaviours())
                {
                    if (!b._started && !b._destroyed && b._enabled && b._gameObject.activeInHierarchy)
                    {
                        b._started = true;
                        startedOne = true;
                        call(b, "Start");
                    }
                }
            }
            // FixedUpdate runs exactly once per step here, with fixedDeltaTime equal to the
            // frame's deltaTime. Unity runs it on its own fixed timestep, zero or more times per
            // frame.
            callAll("FixedUpdate", true);
            callAll("Update", true);
            runCoroutines(false);
            callAll("LateUpdate", true);
            // OnGUI is called once per frame here. Unity calls it once per GUI event, which can be
            // several times in a frame.
            callAll("OnGUI", true);
            foreach (Object o in findAll(typeof(UI.Graphic)))
            {
                ((UI.Graphic)o).draw();
            }
            runCoroutines(true);
            Input.endFrame();

            Object[] toDestroy = _toDestroy.ToArray();
            _toDestroy.Clear();
            foreach (Object o in toDestroy)
            {
                destroy(o, true);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            _coroutines.Add(co);
            advance(co);
            return co;
        }

        static void advance(Coroutine co)
        {
            bool next;
            try
            {
                next = co._routine.MoveNext();
            }
            catch (Exception e)
            {
                EngineHost.reportException(e);
                next = false;
            }
            if (!next)
            {
                co._done = true;
                return;
            }
            co._frame = frame;
            co._wait = co._routine.Current;
            if (co._wait is WaitForSeconds w)
            {
                co._until = Time.time + w._seconds;
            }
        }

        static bool ready(Coroutine co, bool endOfFrame)
        {
            object wait = co._wait;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame && co._frame < frame || endOfFrame && co._frame == frame && !co._yieldedAtEnd;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return co._frame < frame && Time.time >= co._until;
            }
            if (wait is Coroutine inner)
            {
                return inner._done;
            }
            if (wait is WWW www)
            {
                return www.isDone;
            }
            return co._frame < frame;
        }

        static void runCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done || co._owner._destroyed || !co._owner._gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (ready(co, endOfFrame))
                {
                    co._yieldedAtEnd = endOfFrame;
                    advance(co);
                }
            }
            _coroutines.RemoveAll(c => c._done || c._owner._destroyed);
        }

        internal static void stopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (co._owner == owner && (methodName == null || co._methodName == methodName))
                {
                    co._done = true;
                }
            }
        }

        // ---------------------------------------------------------------- destroy and scenes

        internal static void destroy(Object obj, bool immediate)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }
            if (!immediate)
            {
                if (!_toDestroy.Contains(obj))
                {
                    _toDestroy.Add(obj);
                }
                return;
            }
            // Destroying a Transform falls through every branch here and does nothing, silently.
            // Unity refuses it and logs an error.
            if (obj is GameObject go)
            {
                destroyGameObject(go);
                Transform parent = go.transform._parent;
                if (parent != null)
                {
                    parent._children.Remove(go.transform);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                destroyComponent(c);
                c._gameObject._components.Remove(c);
            }
            else if (!(obj is Transform))
            {
                obj._destroyed = true;
            }
        }

        static void destroyGameObject(GameObject go)
        {
            foreach (Transform child in go.transform._children.ToArray())
            {
                destroyGameObject(child.gameObject);
            }
            foreach (Component c in go._components.ToArray())
            {
                destroyComponent(c);
            }
            go._destroyed = true;
            objects.Remove(go);
        }

        static void destroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b._onEnableCalled)
                {
                    b._onEnableCalled = false;
                    call(b, "OnDisable");
                }
                stopCoroutines(b, null);
                if (b._awoken)
                {
                    call(b, "OnDestroy");
                }
            }
            c._destroyed = true;
        }

        internal static void loadLevel(string name)
        {
            Action builder;
            if (!EngineHost.scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go._destroyed && go.transform._parent == null && !go._dontDestroyOnLoad)
                {
                    destroy(go, true);
                }
            }
            Application.loadedLevelName = name;
            Application.loadedLevel = EngineHost.sceneOrder.IndexOf(name);
            build(builder);
            foreach (MonoBehaviour b in liveBehaviours())
            {
                if (!b._destroyed && b._gameObject.activeInHierarchy)
                {
                    call(b, "OnLevelWasLoaded", Application.loadedLevel);
                }
            }
        }

        internal static void clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go._destroyed && go.transform._parent == null)
                {
                    destroy(go, true);
                }
            }
            objects.Clear();
            _coroutines.Clear();
            _toDestroy.Clear();
            _pendingAwake.Clear();
            nextFrame.Clear();
            levelToLoad = null;
            Application.loadedLevelName = string.Empty;
        }
    }
}

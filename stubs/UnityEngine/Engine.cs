// Stand-in for the Unity player loop: wakes and enables objects, runs Start, Update, coroutines and
// OnGUI each fixed frame of simulated time, loads scenes that the host builds in code, and quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Frame advances simulated time by exactly this step every frame, whereas Unity's frame
        /// time follows the real, varying frame rate.
        /// </summary>
        internal const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(float at, Action action)> posted = new List<(float, Action)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<string> guiLabels = new List<string>();
        internal static string guiClick;
        internal static bool loading, quitRequested, hasQuit;
        internal static string pendingScene;
        /// <summary>Builds the named scene's objects; false when the build has no such scene.</summary>
        internal static Func<string, bool> sceneBuilder;
        internal static string dataPath = System.IO.Path.GetTempPath();

        /// <summary>Runs an action at the start of a later frame (the host's answer to a call).</summary>
        internal static void Post(Action action, float delay = 0) { posted.Add((Time.time + delay, action)); }

        internal static void LoadScene(string name)
        {
            var old = roots.ToArray();
            roots.Clear();
            loading = true;
            bool built;
            try { built = sceneBuilder != null && sceneBuilder(name); }
            finally { loading = false; }
            if (!built)
            {
                // The current scene stays, as in Unity.
                roots.AddRange(old);
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in old) Destroy(root);
            coroutines.Clear();
            posted.Clear();
            foreach (var root in roots.ToArray())
                if (root.activeInHierarchy) Activate(root);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        /// <summary>Awake (first time only) then OnEnable for every component, parents first.</summary>
        internal static void Activate(GameObject go)
        {
            if (loading) return;
            var woken = new List<MonoBehaviour>();
            ActivateTree(go, woken);
            foreach (var mb in woken)
                if (!mb.destroyed) Messages.Send(mb, "OnApplicationPause", false);
        }

        static void ActivateTree(GameObject go, List<MonoBehaviour> woken)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !go.activeInHierarchy) continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    woken.Add(mb);
                    Messages.Send(mb, "Awake");
                }
                if (mb.enabled && go.activeInHierarchy) Enable(mb, true);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.parentTransform == go.transform) ActivateTree(child.gameObject, woken);
        }

        internal static void Wake(Component c)
        {
            if (loading || !(c is MonoBehaviour mb)) return;
            mb.awoken = true;
            Messages.Send(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Enable(mb, true);
            if (!mb.destroyed) Messages.Send(mb, "OnApplicationPause", false);
        }

        internal static void Enable(MonoBehaviour mb, bool on)
        {
            if (mb.enabledState == on) return;
            mb.enabledState = on;
            Messages.Send(mb, on ? "OnEnable" : "OnDisable");
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Enable(mb, false);
            foreach (var child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        static void Destroy(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (var c in go.components)
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledState) Enable(mb, false);
                    if (mb.awoken) Messages.Send(mb, "OnDestroy");
                }
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        internal static Transform FindActiveByName(Transform t, string name)
        {
            foreach (var child in t.children)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                if (child.name == name) return child;
                var found = FindActiveByName(child, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Every live MonoBehaviour whose object is active, in hierarchy order.</summary>
        internal static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var root in roots.ToArray()) Collect(root.transform, list);
            return list;
        }

        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components)
                if (c is MonoBehaviour mb && mb.enabled) list.Add(mb);
            foreach (var child in t.children.ToArray()) Collect(child, list);
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>One frame: posted answers, Start, Update, coroutines, OnGUI, end of frame.</summary>
        internal static void Frame()
        {
            if (hasQuit) return;
            Time.Advance(FrameTime);
            foreach (var p in posted.Where(p => p.at <= Time.time).ToList())
            {
                posted.Remove(p);
                p.action();
            }
            var behaviours = ActiveBehaviours();
            foreach (var mb in behaviours)
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Messages.Send(mb, "Start");
                }
            foreach (var mb in behaviours)
                if (Live(mb)) Messages.Send(mb, "Update");
            foreach (var co in coroutines.ToArray())
                if (!co.atEndOfFrame) Step(co);
            guiLabels.Clear();
            foreach (var mb in ActiveBehaviours())
                if (Messages.Find(mb.GetType(), "OnGUI") != null) Messages.Send(mb, "OnGUI");
            foreach (var co in coroutines.ToArray())
                if (co.atEndOfFrame) Step(co);
            coroutines.RemoveAll(co => co.done);
            keysDown.Clear();
            guiClick = null;
            if (quitRequested) Quit();
            else if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        internal static void Step(Coroutine co)
        {
            if (co.done) return;
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
            co.atEndOfFrame = false;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            co.atEndOfFrame = co.routine.Current is WaitForEndOfFrame;
        }

        /// <summary>OnApplicationQuit on every live component, prefs saved, player ended.</summary>
        internal static void Quit()
        {
            if (hasQuit) return;
            foreach (var mb in ActiveBehaviours()) Messages.Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            hasQuit = true;
            Debug.Log("Application quit");
        }
    }

    /// <summary>Instantiate: clones a hierarchy with its serialized fields, pointing references into the clone.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = Engine.loading;
            Engine.loading = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent);
                clone.transform.localPosition = source.transform.localPosition;
                foreach (var pair in map)
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            finally { Engine.loading = wasLoading; }
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.selfActive = source.selfActive;
            map[source] = go;
            map[source.transform] = go.transform;
            for (int i = 1; i < source.components.Count; i++)
            {
                var c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                c.gameObject = go;
                go.components.Add(c);
                map[source.components[i]] = c;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform t)
            {
                var u = (Transform)to;
                u.localPosition = t.localPosition;
                u.localScale = t.localScale;
                u.eulerAngles = t.eulerAngles;
                if (t is RectTransform rt) ((RectTransform)u).sizeDelta = rt.sizeDelta;
                return;
            }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        /// <summary>
        /// Only Unity objects, arrays and generic lists are remapped or copied here. Any other
        /// reference value, such as an instance of a serializable class, stays shared between
        /// source and clone, whereas Unity's Instantiate gives the clone its own copy of such
        /// fields.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}

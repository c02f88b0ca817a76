// Stand-in for the Unity engine's player loop: object registry, messages by reflection, coroutines, Invoke, Instantiate and Destroy, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Pending { public MonoBehaviour owner; public string method; public float at; }
        internal class Doomed { public Object obj; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Doomed> doomed = new List<Doomed>();
        static readonly List<MonoBehaviour> toWake = new List<MonoBehaviour>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        internal static bool inFrame;
        internal static int frame;
        internal static object levelAsked;
        static float fixedTime;

        internal static void Reset()
        {
            objects.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear(); toWake.Clear();
            inFrame = false; frame = 0; levelAsked = null; fixedTime = 0f;
        }

        internal static List<GameObject> Tree(GameObject go)
        {
            var l = new List<GameObject> { go };
            for (int i = 0; i < l.Count; i++) foreach (Transform t in l[i].transform) l.Add(t.gameObject);
            return l;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methods.TryGetValue(key, out found))
            {
                var l = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !l.Exists(o => o.GetParameters().Length == m.GetParameters().Length)) l.Add(m);
                methods[key] = found = l.ToArray();
            }
            return found;
        }

        // Calls a message on one behaviour; true when it has a receiver.
        internal static bool Call(MonoBehaviour mb, string name, object arg, out object result)
        {
            result = null;
            MethodInfo[] ms = Methods(mb.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms[0];
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg != null && !ps[0].ParameterType.IsInstanceOfType(arg) ? Convert.ChangeType(arg, ps[0].ParameterType) : arg };
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }
        internal static bool Call(MonoBehaviour mb, string name, object arg = null) { object r; return Call(mb, name, arg, out r); }

        internal static bool Send(GameObject go, string name, object arg, bool single)
        {
            if (!go.inScene || !go.activeInHierarchy) return false;
            bool got = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                object r;
                if (Call(mb, name, arg, out r)) { got = true; if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r); }
            }
            return got;
        }

        // Unity's serializer gives a scene object's public arrays, lists and strings empty values.
        internal static void Serialize(Component c)
        {
            if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!Serialized(f) || f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1 && !f.FieldType.GetElementType().IsArray) f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) return false;
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) t = f.FieldType.GetGenericArguments()[0];
            if (t.IsArray || (f.FieldType.IsArray && f.FieldType.GetArrayRank() != 1)) return false;
            // Fields of a user's [Serializable] class or struct type fail this test, so
            // Instantiate leaves them at their constructor values; Unity serializes such fields
            // and copies them into the clone.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine";
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (inFrame) Wake(mb); else toWake.Add(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go)
        {
            foreach (GameObject g in Tree(go))
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || !g.inScene) continue;
                    if (!mb.awoken) { if (inFrame) Wake(mb); else if (!toWake.Contains(mb)) toWake.Add(mb); }
                    else if (mb.enabled) Call(mb, g.activeInHierarchy ? "OnEnable" : "OnDisable");
                }
            if (!go.activeInHierarchy) coroutines.RemoveAll(co => !co.owner.gameObject.activeInHierarchy);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitTime = -1f; co.waitFor = null; co.waitFrame = frame + 1;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                // A yielded WWW or AsyncOperation does not wait in this stub: the routine runs on
                // in the same pass, whereas Unity resumes it only once the request or operation is
                // done.
                if (y is WWW || y is AsyncOperation) continue;
                if (y is Coroutine) { if (((Coroutine)y).done) continue; co.waitFor = (Coroutine)y; return; }
                // Every other yield, WaitForSeconds included, waits at least until the next Step,
                // where it resumes after Update. So WaitForEndOfFrame and WaitForFixedUpdate act
                // like null here, unlike Unity, which resumes them at the end of the same frame
                // and after the next physics step.
                if (y is WaitForSeconds) co.waitTime = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            co.done = true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.inScene) { co.done = true; continue; }
                if (frame < co.waitFrame || (co.waitFor != null && !co.waitFor.done) || Time.time < co.waitTime) continue;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { Object copy = original.Copy(); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>();
            var made = new List<Component>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = null;
            foreach (GameObject g in Tree(src))
            {
                var n = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
                if (root == null) root = n;
                map[g] = n;
                Transform t = n.transform, gt = g.transform;
                map[gt] = t;
                t.localPos = gt.localPos; t.localRot = gt.localRot; t.localScl = gt.localScl;
                if (g != src) { t.parentT = (Transform)map[gt.parentT]; t.parentT.children.Add(t); }
                foreach (Component c in g.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    Component k = c.GetType().Assembly == typeof(Engine).Assembly ? (Component)c.Copy() : (Component)Activator.CreateInstance(c.GetType(), true);
                    k.go = n;
                    if (k is MonoBehaviour) { ((MonoBehaviour)k).awoken = ((MonoBehaviour)k).started = false; }
                    n.components.Add(k);
                    map[c] = k; made.Add(k); pairs.Add(new KeyValuePair<Component, Component>(c, k));
                }
            }
            Func<object, object> remap = v => { Object o = v as Object; Object m; return o != null && map.TryGetValue(o, out m) ? m : v; };
            foreach (var p in pairs)
            {
                p.Value.Cloned(remap);
                if (p.Key.GetType().Assembly == typeof(Engine).Assembly) continue;
                if (p.Key is Behaviour) ((Behaviour)p.Value).enabled = ((Behaviour)p.Key).enabled;
                foreach (FieldInfo f in p.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Serialized(f)) continue;
                    object v = f.GetValue(p.Key);
                    if (v is System.Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType()))
                    {
                        var a = (System.Array)((System.Array)v).Clone();
                        for (int i = 0; i < a.Length; i++) a.SetValue(remap(a.GetValue(i)), i);
                        v = a;
                    }
                    else if (v is System.Array) v = ((System.Array)v).Clone();
                    else if (v is IList && !(v is System.Array)) { var l = (IList)Activator.CreateInstance(v.GetType()); foreach (object o in (IList)v) l.Add(remap(o)); v = l; }
                    f.SetValue(p.Value, remap(v));
                }
            }
            root.name = src.name + "(Clone)";
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            // Called outside a Step, the clones' Awake and OnEnable wait for the start of the next
            // Step; Unity runs Awake inside Instantiate itself.
            foreach (Component k in made) Added(k);
            return original is GameObject ? root : map[original];
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            doomed.Add(new Doomed { obj = obj, at = Time.time + t });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (GameObject g in Tree(go))
                {
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) Call((MonoBehaviour)c, "OnDestroy");
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                return;
            }
            Component comp = obj as Component;
            // Destroying a Transform destroys its whole GameObject in this stub, whereas Unity
            // refuses and logs an error.
            if (comp is Transform) { DestroyNow(comp.gameObject); return; }
            if (comp is MonoBehaviour && ((MonoBehaviour)comp).awoken) Call((MonoBehaviour)comp, "OnDestroy");
            obj.destroyed = true;
            if (comp != null) comp.gameObject.components.Remove(comp);
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject g in objects.ToArray())
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && g.inScene && g.activeInHierarchy && mb.enabled && mb.awoken) yield return mb;
                }
        }

        static void Pass(string message)
        {
            foreach (MonoBehaviour mb in Live())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message);
        }

        internal static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt;
            Time.time += dt;
            inFrame = true;
            try
            {
                foreach (MonoBehaviour mb in toWake.ToArray()) Wake(mb);
                toWake.Clear();
                // objects made by a Start are started in the same pass, before any Update (as Unity's delayed start calls)
                for (bool begun = true; begun; )
                {
                    begun = false;
                    foreach (MonoBehaviour mb in Live())
                    {
                        if (mb.started) continue;
                        mb.started = begun = true;
                        object r;
                        if (Call(mb, "Start", null, out r) && r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
                    }
                }
                while (fixedTime + Physics.fixedStep <= Time.time + 1e-5f)
                {
                    fixedTime += Physics.fixedStep;
                    Pass("FixedUpdate");
                    Physics.Simulate(Physics.fixedStep);
                }
                Pass("Update");
                foreach (Pending p in invokes.ToArray())
                    if (p.at <= Time.time + 1e-5f) { invokes.Remove(p); if (!p.owner.destroyed) Call(p.owner, p.method); }
                RunCoroutines();
                Animation.Tick(dt);
                Pass("LateUpdate");
                GUI.BeginFrame();
                // OnGUI runs once per Step here; Unity calls it at least twice a frame, for layout
                // and repaint, and again for each input event.
                Pass("OnGUI");
                Renderer.CheckVisibility();
                foreach (Doomed d in doomed.ToArray())
                    if (d.at <= Time.time + 1e-5f) { doomed.Remove(d); DestroyNow(d.obj); }
                if (levelAsked != null)
                {
                    object level = levelAsked;
                    levelAsked = null;
                    foreach (GameObject g in objects.ToArray()) if (g.transform.parentT == null && !g.keep && !g.isPrefab) DestroyNow(g);
                    invokes.RemoveAll(p => p.owner.destroyed);
                    Application.Loaded(level);
                }
            }
            finally { inFrame = false; }
        }
    }
}

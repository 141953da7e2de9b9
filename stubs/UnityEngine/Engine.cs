// Stand-in for the Unity engine: the frame loop that the engine runs (Start, Update, coroutines,
// 2D bodies and triggers, visibility, destroys), instantiation, and a text rendering of the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public const float ViewHalfWidth = 3f, ViewHalfHeight = 5f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frameCount;

        public static IEnumerable<GameObject> Objects => objects.ToList();

        /// <summary>Runs the frames of that many seconds, then carries out the destroys that are due.</summary>
        public static void Step(float seconds)
        {
            for (var i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                Frame();
            Flush();
        }

        /// <summary>Destroys every object and starts a new scene on the current data folder.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
                DestroyNow(g);
            objects.Clear();
            destroys.Clear();
            touching.Clear();
            Time.time = 0;
            PlayerPrefs.Load();
        }

        static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in live)
                if (b.live && !b.started) { b.started = true; b.Send("Start"); }
            foreach (var b in live)
                if (b.live) b.Send("Update");
            foreach (var b in live)
                foreach (var c in b.coroutines.ToList())
                    if (b.live && b.coroutines.Contains(c) && c.frame < frameCount && c.wakeAt <= Time.time)
                        Advance(b, c);

            var active = objects.Where(g => g.activeInHierarchy).ToList();
            foreach (var g in active)
            {
                var body = g.GetComponent<Rigidbody2D>();
                if (body != null) g.transform.position += (Vector3)(body.velocity * FrameTime);
            }
            var colliders = active.Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (var b in colliders.Where(c => c.gameObject != a.gameObject))
                {
                    if (!Overlap(a, b)) touching.Remove((a, b));
                    else if (touching.Add((a, b))) SendAll(a.gameObject, "OnTriggerEnter2D", b);
                }
            foreach (var g in active)
            {
                var r = g.GetComponent<Renderer>();
                var p = g.transform.position;
                var visible = Math.Abs(p.x) <= ViewHalfWidth && Math.Abs(p.y) <= ViewHalfHeight;
                if (r == null || r.visible == visible) continue;
                r.visible = visible;
                SendAll(g, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
            Flush();
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            return Math.Abs(p.x - q.x) <= (a.size.x + b.size.x) / 2 && Math.Abs(p.y - q.y) <= (a.size.y + b.size.y) / 2;
        }

        static void SendAll(GameObject g, string message, params object[] args)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                if (b.live) b.Send(message, args);
        }

        static void Flush()
        {
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void Advance(MonoBehaviour b, Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { b.coroutines.Remove(c); return; }
                c.frame = frameCount;
                c.wakeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            }
            catch (Exception e)
            {
                b.coroutines.Remove(c);
                Debug.LogException(e);
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject g, bool includeInactive)
        {
            if (!includeInactive && !g.active) yield break;
            yield return g;
            foreach (var child in g.transform.children.ToList())
                foreach (var x in Tree(child.gameObject, includeInactive))
                    yield return x;
        }

        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var x in Tree(g, false).ToList())
                foreach (var b in x.components.OfType<MonoBehaviour>().ToList())
                    Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; b.Send("Awake"); }
            if (!b.live && !b.destroyed && b.gameObject.activeInHierarchy) { b.live = true; b.Send("OnEnable"); }
        }

        internal static void Deactivate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var x in Tree(g, false).ToList())
                foreach (var b in x.components.OfType<MonoBehaviour>().ToList())
                    Disable(b);
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.live) return;
            b.live = false;
            b.coroutines.Clear();
            b.Send("OnDisable");
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                Deactivate(g);
                foreach (var x in Tree(g, true).ToList())
                {
                    foreach (var b in x.components.OfType<MonoBehaviour>().ToList())
                        if (b.awoken) b.Send("OnDestroy");
                    x.components.ForEach(c => c.destroyed = true);
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.transform._parent?.children.Remove(g.transform);
                return;
            }
            if (obj is MonoBehaviour m)
            {
                Disable(m);
                if (m.awoken) m.Send("OnDestroy");
            }
            if (obj is Component comp) comp.gameObject.components.Remove(comp);
            obj.destroyed = true;
        }

        /// <summary>Copies the hierarchy, its components and their serialized fields; references
        /// into the copied hierarchy are pointed at the copies.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var clone = CloneTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component)
                    for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                            if (!f.IsNotSerialized && (f.IsPublic || t.Assembly == typeof(Engine).Assembly || Attribute.IsDefined(f, typeof(SerializeField))))
                                f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            clone.name = original.name + "(Clone)";
            if (parent != null) { clone.transform._parent = parent; parent.children.Add(clone.transform); }
            return clone;
        }

        static GameObject CloneTree(GameObject g, Dictionary<object, object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, active = g.active };
            map[g] = c;
            map[g.transform] = c.transform;
            foreach (var comp in g.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(comp.GetType());
                copy.gameObject = c;
                c.components.Add(copy);
                map[comp] = copy;
            }
            foreach (var child in g.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform._parent = c.transform;
                c.transform.children.Add(cc.transform);
            }
            return c;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out var copy)) return copy;
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copyList = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copyList.Add(Remap(item, map));
                return copyList;
            }
            return value;
        }

        /// <summary>Each active object, indented under its parent, with what its components show.</summary>
        public static string Render()
        {
            var sb = new StringBuilder();
            foreach (var root in objects.Where(g => g.transform.parent == null).ToList())
                Render(root, 0, sb);
            return sb.ToString();
        }

        static void Render(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.active) return;
            sb.Append(' ', depth * 2).Append(g.name);
            foreach (var shown in g.components.Select(c => c.Show()).Where(s => s != null))
                sb.Append(" | ").Append(shown);
            sb.AppendLine();
            foreach (var child in g.transform.children)
                Render(child.gameObject, depth + 1, sb);
        }
    }
}

// Stand-in for the Unity engine (not Unity's code): the engine's part. The frame loop with coroutines,
// Awake on activation, cloning and destroying, trigger contacts, and the host that runs it in a terminal,
// reading keys and drawing the sprites and texts as text.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine {
    public static class Engine {
        public const float step = 0.02f;
        static int frame;
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine {
            public GameObject owner;
            public IEnumerator body;
            public int frame;
            public float time;
        }

        // Forgets the scene, as a new process would.
        public static void Reset() {
            components.Clear();
            destroyed.Clear();
            routines.Clear();
            touching.Clear();
            frame = 0;
            Time.time = 0f;
            Input.keys.Clear();
            Input.touches = new Touch[0];
            AudioSource.lastPlayed = null;
        }

        // One frame: Start where due, FixedUpdate, trigger contacts, Update, coroutines, LateUpdate, then destruction.
        public static void Step() {
            // Each frame advances game time by exactly step, so Time.time is frame × 0.02 (frame
            // 50 gives 1.0 s) and deltaTime never varies. Unity takes deltaTime from the real
            // frame time and may run FixedUpdate zero or several times per frame, whereas here it
            // runs exactly once.
            frame++;
            Time.time = (float)(frame * (double)step);
            Time.deltaTime = step;
            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours) {
                if (runs(b) && !b.started) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            each(behaviours, "FixedUpdate");
            contacts();
            each(behaviours, "Update");
            foreach (Routine r in routines.ToList()) {
                if (r.frame <= frame && r.time <= Time.time && routines.Contains(r) && !advance(r)) {
                    routines.Remove(r);
                }
            }
            each(behaviours, "LateUpdate");
            foreach (GameObject go in destroyed.ToList()) {
                Remove(go);
            }
            destroyed.Clear();
            Input.keys.Clear();
            Input.touches = new Touch[0];
        }

        static bool runs(MonoBehaviour b) {
            return b.enabled && b.gameObject.activeInHierarchy;
        }

        static void each(List<MonoBehaviour> behaviours, string method) {
            foreach (MonoBehaviour b in behaviours) {
                if (runs(b)) {
                    Call(b, method);
                }
            }
        }

        internal static void Call(Component target, string method, params object[] args) {
            (Type, string) key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info)) {
                info = methods[key] = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Awake, once per behaviour, for every object of this hierarchy that is active in the scene.
        internal static void Wake(GameObject go) {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
                if (!b.awoken && go.activeInHierarchy) {
                    b.awoken = true;
                    // Only Awake is sent; Unity would also send OnEnable on activation.
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform) {
                if (child.gameObject.activeInHierarchy) {
                    Wake(child.gameObject);
                }
            }
        }

        // Runs at once up to the first yield; null resumes next frame, WaitForSeconds once its time has passed.
        internal static void StartCoroutine(GameObject owner, IEnumerator body) {
            Routine r = new Routine { owner = owner, body = body };
            if (advance(r)) {
                routines.Add(r);
            }
        }

        static bool advance(Routine r) {
            if (!r.body.MoveNext()) {
                return false;
            }
            r.frame = frame + 1;
            r.time = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            return true;
        }

        internal static void Remove(GameObject go) {
            foreach (Transform child in go.transform) {
                Remove(child.gameObject);
            }
            // No OnDestroy message is sent, unlike Unity.
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            components.RemoveAll(c => c.gameObject == go);
            routines.RemoveAll(r => r.owner == go);
        }

        // A clone of original's object and children: public fields copied (arrays element by element),
        // references into the original's hierarchy pointed at the clone's; active, unparented, awake.
        internal static Object Clone(Object original, Vector3 position) {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = build(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component c && !(c is Transform)) {
                    copyFields(c, (Component)pair.Value, map);
                }
            }
            clone.transform.position = position;
            // Unity gives the clone the original's active state, but here the clone is always
            // activated, so the inactive prefabs yield active, awake objects.
            clone.SetActive(true);
            return map[original];
        }

        static GameObject build(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(source.name) { tag = source.tag };
            go.activeSelf = parent != null && source.activeSelf;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform))) {
                map[c] = go.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in source.transform) {
                build(child.gameObject, go.transform, map);
            }
            return go;
        }

        // Scripts keep their public fields; the engine's own components keep all their state.
        static void copyFields(Component from, Component to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Unity also copies private fields marked SerializeField and leaves
                    // dictionaries uncopied. Here a script's copied fields are only its public
                    // ones, and dictionaries are copied too.
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(Engine).Assembly)) {
                        f.SetValue(to, copy(f.GetValue(from), map));
                    }
                }
            }
        }

        static object copy(object value, Dictionary<Object, Object> map) {
            if (value is Object o) {
                return map.TryGetValue(o, out Object counterpart) ? counterpart : o;
            }
            if (value is Array array) {
                Array copied = (Array)array.Clone();
                for (int i = 0; i < copied.Length; i++) {
                    copied.SetValue(copy(copied.GetValue(i), map), i);
                }
                return copied;
            }
            if (value is IDictionary) {
                return Activator.CreateInstance(value.GetType(), value);
            }
            return value;
        }

        // OnTriggerEnter2D on both objects when a pair starts to touch; one of the two needs a Rigidbody2D.
        static void contacts() {
            List<Collider2D> colliders = components.OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Only distance and a Rigidbody2D decide a contact; there is no trigger flag.
                    // Unity sends OnTriggerEnter2D only when one of the two colliders is a
                    // trigger.
                    if (a.gameObject == b.gameObject || Math.Abs(d.x) >= 0.5f || Math.Abs(d.y) >= 0.5f
                        || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null)) {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) {
                        tell(a, b);
                        tell(b, a);
                    }
                }
            }
            touching = now;
        }

        static void tell(Collider2D self, Collider2D other) {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Call(b, "OnTriggerEnter2D", other);
            }
        }

        // Cell (i, j) covers world x from i-1 to i and y from j-1 to j; later sprites are drawn over earlier ones.
        public static string Render() {
            List<SpriteRenderer> sprites = components.OfType<SpriteRenderer>().Where(s => s.enabled && s.gameObject.activeInHierarchy).ToList();
            Func<float, int> cell = v => (int)Math.Floor(v) + 1;
            int left = sprites.Min(s => cell(s.transform.position.x)), right = sprites.Max(s => cell(s.transform.position.x));
            int bottom = sprites.Min(s => cell(s.transform.position.y)), top = sprites.Max(s => cell(s.transform.position.y));
            char[,] grid = new char[right - left + 1, top - bottom + 1];
            foreach (SpriteRenderer s in sprites) {
                grid[cell(s.transform.position.x) - left, cell(s.transform.position.y) - bottom] = s.glyph;
            }
            StringBuilder screen = new StringBuilder();
            for (int y = top; y >= bottom; y--) {
                for (int x = left; x <= right; x++) {
                    screen.Append(grid[x - left, y - bottom] == '\0' ? ' ' : grid[x - left, y - bottom]);
                }
                screen.Append('\n');
            }
            foreach (UI.Text text in components.OfType<UI.Text>().Where(t => t.gameObject.activeInHierarchy)) {
                screen.Append(text.gameObject.name + ": " + text.text + "\n");
            }
            foreach (AudioSource source in components.OfType<AudioSource>().Where(a => a.clip != null)) {
                screen.Append("music: " + source.clip.name + " " + source.state + " at " + source.volume.ToString("0.00") + ", ");
            }
            return screen.Append("last sound: " + (AudioSource.lastPlayed?.name ?? "none") + "\n").ToString();
        }

        // Runs the loaded scene paced to the clock. In a terminal keys are read without echo and Ctrl+C ends it;
        // otherwise standard input's characters are key presses, its end ends the game, and changed screens are printed.
        public static void Run() {
            bool terminal = !Console.IsInputRedirected;
            ConcurrentQueue<char> typed = new ConcurrentQueue<char>();
            bool ended = false;
            if (terminal) {
                Console.CursorVisible = false;
                Console.CancelKeyPress += (sender, e) => Console.CursorVisible = true;
                Console.Write("\x1b[2J");
            } else {
                new Thread(() => {
                    for (int c; (c = Console.In.Read()) >= 0;) {
                        typed.Enqueue((char)c);
                    }
                    ended = true;
                }) { IsBackground = true }.Start();
            }
            Stopwatch clock = Stopwatch.StartNew();
            string shown = null;
            while (!ended || !typed.IsEmpty) {
                while (terminal && Console.KeyAvailable) {
                    typed.Enqueue(Console.ReadKey(true).KeyChar);
                }
                if (typed.TryDequeue(out char key)) {
                    Input.keys.Add(char.ToLowerInvariant(key).ToString());
                }
                Step();
                string screen = Render();
                if (screen != shown) {
                    Console.Write(terminal ? "\x1b[H" + screen.Replace("\n", "\x1b[K\n") + "\x1b[J" : screen + "\n");
                    shown = screen;
                }
                int wait = (int)(frame * step * 1000 - clock.ElapsedMilliseconds);
                if (wait > 0) {
                    Thread.Sleep(wait);
                }
            }
        }
    }
}

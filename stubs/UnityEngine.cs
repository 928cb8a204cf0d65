// Stand-in for the Unity engine (UnityEngine), which cannot be had outside the Unity player.
// It holds only what the scripts in src/, the host and the iTween stand-in call: a scene of game
// objects with components, the frame loop that runs their scripts, a plain orthographic raycast,
// and input, screen and time that the host sets. Nothing is drawn: the host's `look` prints what
// would be on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum Space { World, Self }

    /// <summary>
    /// Only Escape exists here, unlike Unity's KeyCode, which lists every key.
    /// </summary>
    public enum KeyCode { Escape }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        /// <summary>
        /// Any index other than 0 or 1 gives z here, while Unity throws for an index outside 0 to
        /// 2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    /// <summary>Kept as Euler angles only: the scripts set and read nothing else.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F3}, y:{1:F3}, width:{2:F3}, height:{3:F3})", x, y, width, height);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public class Object
    {
        public string name;

        /// <summary>The object and its children leave the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A Component passed here is ignored, unlike Unity, which removes that component.
            if (obj is GameObject gameObject) FrameLoop.destroyed.Add(gameObject);
        }

        /// <summary>A deep copy of the hierarchy; each copied Renderer gets its own Material.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied here, and any other Object throws on the cast, while
            // Unity's Instantiate also accepts components.
            GameObject copy = ((GameObject)original).Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>There is one scene and it is never unloaded: nothing to do.</summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    /// <summary>
    /// A child's position is its parent's position plus its own offset; parents' rotation and
    /// scale are not applied to it.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        Vector3 euler;

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 keep = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keep;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 eulerAngles
        {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = euler };
            set => eulerAngles = value.eulerAngles;
        }

        /// <summary>The angles add up: right for turns about one axis at a time, as here.</summary>
        public void Rotate(Vector3 eulers, Space relativeTo) => eulerAngles = euler + eulers;

        /// <summary>
        /// Only direct children are matched, by exact name; Unity's Find also takes paths such as
        /// a/b.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.gameObject.name == name);
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle < 0) angle += 360f;
            return angle >= 360f ? 0f : angle;
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool activeFlag = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            FrameLoop.objects.Add(this);
        }

        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            activeFlag = value;
            FrameLoop.Sync(Tree());
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject o in Tree().ToList()) o.activeFlag = state;
            FrameLoop.Sync(Tree());
        }

        /// <summary>This object, then its children, depth first.</summary>
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject o in child.gameObject.Tree()) yield return o;
        }

        /// <summary>
        /// The Transform is not in the component list, so GetComponent&lt;Transform&gt;() gives
        /// null here, unlike Unity.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Inactive objects are searched too.</summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive objects are searched here, while Unity's GetComponentInChildren skips them
        /// unless asked to include them.
        /// </summary>
        public Component GetComponentInChildren(Type type) => Tree().SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake, and OnEnable on an active object, as soon as a script is added;
            // here Awake is never called and OnEnable waits for the next Sync, at the latest the
            // next frame.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null) continue;
                received = true;
                FrameLoop.Invoke(behaviour, method, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.activeFlag = activeFlag;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.eulerAngles = transform.eulerAngles;
            foreach (Component component in components) copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal int frame;
        internal float time;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started, enabledInLoop;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs at once to the first yield; stops when the object goes inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            FrameLoop.Advance(this, coroutine);
            return coroutine;
        }
    }

    public class Material
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public void SetTextureOffset(string name, Vector2 offset)
        {
            // Only _MainTex is kept; offsets for any other texture name are dropped.
            if (name == "_MainTex") mainTextureOffset = offset;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component CopyTo(GameObject owner)
        {
            Renderer copy = (Renderer)base.CopyTo(owner);
            copy.material = new Material { mainTexture = material.mainTexture, mainTextureOffset = material.mainTextureOffset };
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class BoxCollider : Component { }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are dropped, so the texture has no size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Camera : Component
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// The first active object's camera in creation order counts, whatever its tag, while Unity
        /// takes the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FrameLoop.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);

        /// <summary>Orthographic: screen x, y are world x, y, looking along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
    }

    public static class Physics
    {
        /// <summary>The nearest active object with a BoxCollider whose box (position, localScale) the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (GameObject o in FrameLoop.objects)
            {
                Vector3 size = o.transform.localScale, center = o.transform.position;
                if (!o.activeInHierarchy || o.GetComponent<BoxCollider>() == null || size.x * size.y * size.z == 0) continue;
                float enter = 0, exit = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    // The object's rotation is not applied to the box, as it is for Unity's box
                    // collider.
                    float min = center[i] - Math.Abs(size[i]) / 2, max = center[i] + Math.Abs(size[i]) / 2;
                    if (ray.direction[i] == 0)
                    {
                        if (ray.origin[i] < min || ray.origin[i] > max) enter = float.MaxValue;
                        continue;
                    }
                    float t1 = (min - ray.origin[i]) / ray.direction[i], t2 = (max - ray.origin[i]) / ray.direction[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > exit || enter > nearest) continue;
                nearest = enter;
                hitInfo.transform = o.transform;
            }
            return hitInfo.transform != null;
        }
    }

    /// <summary>Set by the host for one frame per typed click or key.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButtonDown;
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>max is excluded; min is returned when max is not above it.</summary>
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame lasts exactly 1/30 s here, whereas Unity's deltaTime is the measured frame
        /// time.
        /// </summary>
        public static float deltaTime => FrameLoop.Step;
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends its loop on it.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Only sets the flag that the host polls, whereas Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => quitRequested = true;

        /// <summary>Nothing is opened here: the URL is printed.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// The engine's frame loop, driven by the host: each frame moves simulated time on by a fixed
    /// step, then calls OnEnable on scripts that became active, Start once before a script's first
    /// Update, Update, then resumes due coroutines; destroyed objects leave the scene at the end.
    /// </summary>
    public static class FrameLoop
    {
        public const float Step = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frameCount;

        public static IEnumerable<GameObject> Objects => objects;

        /// <summary>Empties the scene and starts time and the ad service again, as a new start of the game.</summary>
        public static void Reset()
        {
            Advertisements.Advertisement.isInitialized = false;
            Advertisements.Advertisement.isSupported = true;
            objects.Clear();
            destroyed.Clear();
            Time.time = 0;
            frameCount = 0;
            Application.quitRequested = false;
            Input.mouseButtonDown = false;
            Input.keysHeld.Clear();
        }

        public static void RunFrame()
        {
            frameCount++;
            Time.time += Step;
            Sync(objects);
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabledInLoop && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabledInLoop) Call(b, "Update");
            foreach (MonoBehaviour b in Behaviours())
                foreach (Coroutine c in b.coroutines.ToList())
                    if (b.coroutines.Contains(c) && c.frame < frameCount && Time.time + 1e-4f >= c.time) Advance(b, c);
            Input.mouseButtonDown = false;
            Input.keysHeld.Clear();
            // The scripts of removed objects get no OnDestroy, unlike Unity.
            foreach (GameObject gone in destroyed.ToList())
            {
                foreach (GameObject o in gone.Tree()) objects.Remove(o);
                gone.transform.parent?.children.Remove(gone.transform);
            }
            destroyed.Clear();
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>OnEnable for scripts that became active in the hierarchy; coroutines stop for those that did not stay.</summary>
        internal static void Sync(IEnumerable<GameObject> changed)
        {
            foreach (GameObject o in changed.ToList())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    bool on = o.activeInHierarchy;
                    if (on == b.enabledInLoop) continue;
                    b.enabledInLoop = on;
                    // Going inactive calls no OnDisable here, unlike Unity; only the coroutines
                    // are dropped.
                    if (on) Call(b, "OnEnable");
                    else b.coroutines.Clear();
                }
        }

        internal static void Advance(MonoBehaviour b, Coroutine c)
        {
            bool more = false;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.Log(e); }
            if (!more) { b.coroutines.Remove(c); return; }
            c.frame = frameCount;
            c.time = Time.time + (c.routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }

        static void Call(MonoBehaviour b, string name)
        {
            (Type, string) key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null) Invoke(b, method, null);
        }

        /// <summary>An exception from a script is printed and the loop goes on, as Unity does.</summary>
        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }
}

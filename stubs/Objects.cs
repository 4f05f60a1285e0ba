// Stand-in for Unity's object model (UnityEngine): GameObject, components, transforms, assets and saved
// prefs, with only the members that the scripts in src/ and the start call. Not Unity; Engine.cs runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public Object() { }
        public Object(string name) { this.name = name; }

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>Copies the object with its children and components, named "name(Clone)", into the scene.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject clone = original.CopyTree(null, copies);
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            foreach (Component c in copies.Values.OfType<Component>())
                foreach (var field in Engine.Fields(c.GetType()))
                    if (field.GetValue(c) is Object o && copies.TryGetValue(o, out Object copy))
                        field.SetValue(c, copy);
            Engine.Place(clone);
            return clone;
        }

        /// <summary>Removes the object at the end of this frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // Only a GameObject is removed here, so a component or asset passed with no delay is
            // left in place, whereas Unity also destroys components and assets.
            if (t > 0f)
                Engine.StartRoutine(null, Engine.After(t, () => Destroy(obj)));
            else if (obj is GameObject go)
                Engine.Destroy(go);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal bool inScene, dying;
        internal List<Component> components = new List<Component>();

        /// <summary>A new object in the open scene; a RectTransform among the types stands in for its Transform.</summary>
        public GameObject(string name, params Type[] types) : base(name)
        {
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Place(this);
            foreach (Type type in types.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag, whereas Unity also sends OnEnable or OnDisable to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            Engine.Added(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(go => go.name == name);

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Tree()));

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> copies)
        {
            var go = (GameObject)Copy();
            copies[this] = go;
            go.components = new List<Component>();
            foreach (Component c in components)
            {
                var copy = (Component)c.Copy();
                copies[c] = copy;
                go.Attach(copy);
            }
            go.transform.children = new List<Transform>();
            go.transform.parent = parent;
            foreach (Transform child in transform.children)
                child.gameObject.CopyTree(go.transform, copies);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield, then on from frame to frame.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));

        public void Invoke(string methodName, float time) => Engine.StartRoutine(this, Engine.After(time, () => Engine.Call(this, methodName)), methodName);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>Setting the parent keeps the local position, rotation and scale.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position, rotation and scale by default, and
            // this one keeps only the local values.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parent scale is never applied here, unlike Unity, whose world position also scales
            // by the parents' lossy scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index) => children[index];
    }

    /// <summary>A transform on the screen, in pixels; its anchored position is its place within its parent.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = value;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera, pivot, rotation and scale are ignored and the result is always true,
            // whereas Unity projects the point through the camera onto the rectangle's plane and
            // may return false.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public class HideInInspector : Attribute { }

    public class Camera : Behaviour { }

    public class Sprite : Object
    {
        public Sprite(string name) : base(name) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) : base(name) { }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>The clip of the last Play.</summary>
        public AudioClip played;

        public void Play() => played = clip;
    }

    /// <summary>Remembers the parameters that the scripts set, in place of animation.</summary>
    public class Animator : Behaviour
    {
        public SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = "set";
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime => Engine.FrameTime * timeScale;
    }

    /// <summary>Whole numbers kept by key in a text file, so they last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-shooter", "playerprefs.txt");

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            if (prefs.TryGetValue(key, out int old) && old == value)
                return;
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, prefs.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}

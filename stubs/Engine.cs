// Stand-in for the Unity engine's player loop: scenes, messages by name, coroutines, time and end-of-frame
// destroys, enough to run the scripts in src/ the way Unity runs them. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Game time in seconds: it stands still while the time scale is 0.</summary>
        static double time;
        /// <summary>Scene builders by name: each makes the scene's objects with new GameObject.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene, nextScene;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<GameObject> destroying = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static bool loading;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wakeAt;
            public string invoked;
        }

        /// <summary>The objects of the open scene that are active in the hierarchy.</summary>
        public static IEnumerable<GameObject> Live() => objects.Where(go => go.activeInHierarchy && !go.dying);

        internal static void Place(GameObject go)
        {
            foreach (GameObject g in go.Tree())
            {
                g.inScene = true;
                objects.Add(g);
                foreach (Component c in g.components)
                    Added(c);
            }
        }

        internal static void Added(Component component)
        {
            if (!(component is MonoBehaviour mb))
                return;
            pendingStart.Add(mb);
            if (!loading && mb.gameObject.inScene && mb.gameObject.activeInHierarchy)
                Send(mb, "Awake");
        }

        /// <summary>Takes a built object out of the scene, to serve as a prefab that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in go.Tree())
            {
                g.inScene = false;
                objects.Remove(g);
            }
            return go;
        }

        internal static void Destroy(GameObject go)
        {
            foreach (GameObject g in go.Tree())
                g.dying = true;
            destroying.Add(go);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string invoked = null)
        {
            var routine = new Routine { owner = owner, body = body, invoked = invoked };
            if (Resume(routine))
                routines.Add(routine);
        }

        static bool Resume(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"error: coroutine: {e}");
                return false;
            }
            routine.wakeAt = time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0f);
            return true;
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName) =>
            routines.RemoveAll(routine => routine.owner == owner && routine.invoked == methodName);

        internal static IEnumerator After(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        internal static object Call(MonoBehaviour mb, string methodName) =>
            mb.GetType().GetMethod(methodName, Members, null, Type.EmptyTypes, null).Invoke(mb, null);

        internal static IEnumerable<FieldInfo> Fields(Type type) =>
            type == null ? Enumerable.Empty<FieldInfo>() : type.GetFields(Members | BindingFlags.DeclaredOnly).Concat(Fields(type.BaseType));

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the message by name on the behaviour, private ones included, if it has one.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            if (!messages.TryGetValue((mb.GetType(), message), out MethodInfo method))
                messages[(mb.GetType(), message)] = method = mb.GetType().GetMethod(message, Members);
            if (method == null)
                return;
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine($"error: {mb.GetType().Name}.{message}: {e.InnerException}");
            }
        }

        /// <summary>Sends the message to every started, enabled behaviour on the object while it stays active.</summary>
        internal static void SendAll(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.started && mb.enabled && go.activeInHierarchy)
                    Send(mb, message, args);
        }

        /// <summary>One frame: (while time runs) FixedUpdate and physics, Update, routines, end of frame, which starts what is new.</summary>
        public static void Frame()
        {
            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate");
                Physics2D.Step(FrameTime * Time.timeScale);
            }
            Broadcast("Update");
            time += FrameTime * Time.timeScale;
            foreach (Routine routine in routines.ToList().Where(routines.Contains))
            {
                GameObject owner = routine.owner?.gameObject;
                if (owner != null && (!owner.inScene || owner.dying || !owner.activeInHierarchy))
                    routines.Remove(routine);
                else if (time + 1e-6 >= routine.wakeAt && !Resume(routine))
                    routines.Remove(routine);
            }
            EndOfFrame();
        }

        /// <summary>Applies this frame's destroys and scene load, then starts what is new.</summary>
        public static void EndOfFrame()
        {
            foreach (GameObject go in destroying.SelectMany(d => d.Tree()).ToList())
            {
                go.inScene = false;
                objects.Remove(go);
            }
            destroying.Clear();
            if (nextScene != null)
                Load();
            RunStarts();
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in objects.ToList().Where(go => !go.dying))
                SendAll(go, message);
        }

        static void RunStarts()
        {
            for (int i = 0; i < pendingStart.Count; i++)
            {
                MonoBehaviour mb = pendingStart[i];
                GameObject go = mb.gameObject;
                if (!go.inScene || go.dying)
                    pendingStart.RemoveAt(i--);
                else if (go.activeInHierarchy && mb.enabled)
                {
                    pendingStart.RemoveAt(i--);
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        static void Load()
        {
            string name = nextScene;
            nextScene = null;
            foreach (GameObject go in objects)
                go.inScene = false;
            objects.Clear();
            pendingStart.Clear();
            destroying.Clear();
            routines = new List<Routine>();
            activeScene = name;
            loading = true;
            scenes[name]();
            loading = false;
            foreach (GameObject go in objects.Where(go => go.activeInHierarchy).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>())
                    Send(mb, "Awake");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Replaces every object with the named scene's at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

// Stand-in for the Unity engine's player loop: registered scenes, frames, messages, coroutines,
// touches and end-of-frame destroys and scene loads. The start drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// What the start calls to play the engine's part.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Touches put on the screen for the next frame only.
        /// </summary>
        public static List<Touch> touches = new List<Touch>();

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int sceneToLoad = -1;
        internal static int frame;
        internal static double clock;
        static bool building;

        /// <summary>
        /// Starts anew: every object, coroutine and registered scene is gone.
        /// </summary>
        public static void Reset()
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            scenes.Clear();
            touches.Clear();
            sceneToLoad = -1;
            frame = 0;
            clock = 0;
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        /// <summary>
        /// Keeps the object and its children out of the scene: no messages, no taps.
        /// </summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.isPrefab = true;
        }

        /// <summary>
        /// The objects in the scene, in the order they were made.
        /// </summary>
        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.InScene).ToList();

        public static void Frame(float deltaTime)
        {
            frame++;
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Input.touches = touches.ToArray();
            touches.Clear();

            foreach (GameObject o in SceneObjects.Where(o => o.activeInHierarchy))
            {
                Rigidbody2D body = o.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    // Only velocity moves a body here, with no gravity or collisions, whereas a
                    // dynamic Rigidbody2D in Unity also falls under gravity and is stopped by
                    // colliders.
                    o.transform.position += (Vector3)(body.velocity * deltaTime);
                }
            }

            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Runs(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Runs(b)))
            {
                Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && frame >= c.resumeFrame && clock >= c.resumeTime - 1e-4)
                {
                    Step(c);
                }
            }
            Input.touches = new Touch[0];

            toDestroy.ToList().ForEach(DestroyNow);
            toDestroy.Clear();
            if (sceneToLoad >= 0)
            {
                Load(sceneToLoad);
            }
        }

        /// <summary>
        /// Sends OnApplicationPause to every component.
        /// </summary>
        public static void SendPause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                Send(b, "OnApplicationPause", paused);
            }
        }

        static List<MonoBehaviour> Behaviours() => SceneObjects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Runs(Behaviour b) => b.awoken && b.enabled && b.gameObject.InScene && b.gameObject.activeInHierarchy;

        internal static void RequestLoad(int index)
        {
            sceneToLoad = index;
        }

        internal static void RequestLoad(string name)
        {
            // An unregistered name gives -1 here, so nothing loads and nothing is reported, where
            // Unity logs an error that the scene could not be loaded.
            sceneToLoad = scenes.FindIndex(s => s.name == name);
        }

        static void Load(int index)
        {
            sceneToLoad = -1;
            objects.Where(o => o.transform.parent is null && !o.keepOnLoad).ToList().ForEach(DestroyNow);
            int before = objects.Count;
            building = true;
            scenes[index].build();
            building = false;
            Console.WriteLine("scene " + scenes[index].name);
            objects.Skip(before).Where(o => o.transform.parent is null).ToList().ForEach(Activate);
        }

        static void DestroyNow(GameObject o)
        {
            o.transform.parent = null;
            // No OnDisable or OnDestroy is sent to a destroyed hierarchy in this stub, unlike
            // Unity, which calls both on each active component it destroys.
            foreach (GameObject d in Hierarchy(o))
            {
                d.destroyed = true;
                objects.Remove(d);
                coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, d));
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject o)
        {
            return new[] { o }.Concat(o.transform.children.SelectMany(t => Hierarchy(t.gameObject))).ToList();
        }

        /// <summary>
        /// Awake (once) and OnEnable for each component of a hierarchy that has just become active.
        /// </summary>
        internal static void Activate(GameObject root)
        {
            if (building || !root.InScene || !root.activeInHierarchy)
            {
                return;
            }
            foreach (Behaviour b in Hierarchy(root).SelectMany(o => o.components.OfType<Behaviour>()).ToList())
            {
                if (!b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabled)
                {
                    Send(b, "OnEnable");
                }
            }
        }

        /// <summary>
        /// OnDisable for an active hierarchy about to go inactive; its coroutines stop.
        /// </summary>
        internal static void Deactivate(GameObject root)
        {
            if (building || !root.InScene || !root.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject o in Hierarchy(root).Where(o => o.activeInHierarchy))
            {
                coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, o));
                foreach (Behaviour b in o.components.OfType<Behaviour>().Where(b => b.awoken && b.enabled))
                {
                    Send(b, "OnDisable");
                }
            }
        }

        internal static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = frame + 1;
            c.resumeTime = c.routine.Current is WaitForSeconds wait ? clock + wait.seconds : 0;
        }

        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Behaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = target.GetType(); method == null && type != typeof(Behaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // The exception is rethrown and leaves Frame, unlike Unity, which logs an
                // exception thrown by a message method and keeps running the frame.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

// Stand-in for the frame loop that the Unity engine runs, at a fixed 0.02 s step; not a physics engine.
// A frame: a pending scene load, Start for new scripts, FixedUpdate and the physics step while
// timeScale > 0, Update, LateUpdate, due Invokes, then the deferred destroys. The physics step moves each
// Rigidbody by its velocity and sends OnTriggerEnter, OnTriggerStay and OnTriggerExit to both sides of
// two colliders, one of them with a Rigidbody, whose distance in the x-y plane is below the sum of their
// radii. Messages reach active objects only, and an exception in one is printed, as Unity's console
// shows it, and the frame goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int sceneIndex = -1;
        internal static int pendingScene = -1;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs one frame of 0.02 s.
        /// </summary>
        public static void Step()
        {
            if (pendingScene >= 0)
            {
                LoadPendingScene();
            }
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            StartNewScripts();
            if (Time.timeScale > 0)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                PhysicsStep();
                Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
                StartNewScripts();
            }
            SendAll("Update");
            SendAll("LateUpdate");
            foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target)
                {
                    Send(invoke.target, invoke.method, null);
                }
            }
            while (destroyQueue.Count > 0)
            {
                GameObject go = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!go.destroyed)
                {
                    go.transform.parent = null;
                    roots.Remove(go);
                    DestroyTree(go);
                }
            }
            Input.keysDown.Clear();
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return roots.ToList().SelectMany(ActiveTree);
        }

        private static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            return go.activeSelf && !go.destroyed
                ? new[] { go }.Concat(go.transform.children.ToList().SelectMany(child => ActiveTree(child.gameObject)))
                : Enumerable.Empty<GameObject>();
        }

        /// <summary>
        /// Puts a root into the scene and wakes its active objects.
        /// </summary>
        internal static void Bring(GameObject root)
        {
            roots.Add(root);
            MarkLoaded(root);
            AwakeTree(root);
        }

        private static void MarkLoaded(GameObject go)
        {
            go.loaded = true;
            go.transform.children.ForEach(child => MarkLoaded(child.gameObject));
        }

        internal static void AwakeTree(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                go.components.ToList().ForEach(Awake);
                go.transform.children.ToList().ForEach(child => AwakeTree(child.gameObject));
            }
        }

        internal static void Awake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake", null);
            }
        }

        private static void StartNewScripts()
        {
            foreach (Component component in Object.FindObjectsOfType<Component>().Where(c => c.awoken && !c.started))
            {
                component.started = true;
                Send(component, "Start", null);
            }
        }

        private static void SendAll(string message)
        {
            foreach (Component component in Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.started))
            {
                if (component && component.gameObject.activeInHierarchy)
                {
                    Send(component, message, null);
                }
            }
        }

        /// <summary>
        /// Calls the component's method of that name, with the value if it takes one.
        /// </summary>
        internal static void Send(Component component, string message, object value)
        {
            Type type = component.GetType();
            if (!(component is MonoBehaviour) || component.destroyed)
            {
                return;
            }
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({type.Name}.{message})");
            }
        }

        private static void PhysicsStep()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    SphereCollider a = colliders[i];
                    SphereCollider b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    if ((HasBody(a.transform) || HasBody(b.transform)) && MathF.Sqrt(d.x * d.x + d.y * d.y) < a.radius + b.radius)
                    {
                        var pair = a.instanceId < b.instanceId ? (a, b) : (b, a);
                        now.Add(pair);
                        Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
                    }
                }
            }
            // A collider that is destroyed or switched off leaves without OnTriggerExit, as in Unity.
            foreach (var pair in touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)))
            {
                Touch(pair, "OnTriggerExit");
            }
            touching = now;
        }

        /// <summary>
        /// As in Unity, two colliders meet only when one of them has a Rigidbody on it or above it.
        /// </summary>
        private static bool HasBody(Transform t)
        {
            return t.GetComponent<Rigidbody>() != null || (t.parent != null && HasBody(t.parent));
        }

        private static void Touch((Collider, Collider) pair, string message)
        {
            foreach (var (self, other) in new[] { pair, (pair.Item2, pair.Item1) })
            {
                if (self.gameObject.activeInHierarchy)
                {
                    self.gameObject.components.ToList().ForEach(c => Send(c, message, other));
                }
            }
        }

        private static void DestroyTree(GameObject go)
        {
            go.components.ForEach(DestroyComponent);
            go.transform.children.ForEach(child => DestroyTree(child.gameObject));
            go.destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component.awoken)
            {
                Send(component, "OnDestroy", null);
            }
            component.destroyed = true;
        }

        private static void LoadPendingScene()
        {
            List<GameObject> old = roots.ToList();
            roots.Clear();
            old.ForEach(DestroyTree);
            sceneIndex = pendingScene;
            pendingScene = -1;
            foreach (GameObject root in SceneManagement.SceneManager.scenesInBuild[sceneIndex]())
            {
                roots.Add(root);
                MarkLoaded(root);
            }
            roots.ToList().ForEach(AwakeTree);
        }
    }
}

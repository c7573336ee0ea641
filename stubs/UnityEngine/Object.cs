// Stand-in for Unity's object tree (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// no renderer, only what src/ and the example call. A position adds up the parents' positions; rotation
// and scale stay with their own object. A new GameObject lies outside the scene, as a prefab or a part
// of a scene being built: Instantiate and SceneManager.LoadScene bring objects into the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Behaviour, this one has no enabled property.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal readonly int instanceId = ++lastInstanceId;
        private static int lastInstanceId;

        public static implicit operator bool(Object exists)
        {
            return !(exists is null) && !exists.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /// <summary>
        /// Clones the whole tree; public and [SerializeField] fields are copied, and references to
        /// objects inside the original point at the clone's own.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = original.CloneTree(clones);
            clone.name = original.name + "(Clone)";
            foreach (var pair in clones)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, (Component)pair.Value, clones);
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Bring(clone);
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> clones)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        object value = field.GetValue(from);
                        // A public or serialized list or array that is not a key in clones is
                        // shared by reference with the original here, whereas Unity's Instantiate
                        // gives the clone its own serialized copy.
                        field.SetValue(to, value != null && clones.TryGetValue(value, out object own) ? own : value);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the object's whole tree at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Only a GameObject can be passed and there is no delay argument, unlike Unity's
            // Destroy, which also takes a component or asset and an optional delay in seconds.
            if (obj)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool loaded;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            // The name is matched exactly here, while Unity's Find also treats a name containing
            // '/' as a path through the hierarchy.
            return Engine.ActiveObjects().FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.ActiveObjects().Where(go => go.tag == tag).ToArray();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (loaded && activeInHierarchy)
            {
                Engine.Awake(component);
            }
            return component;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (loaded && activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (loaded && activeInHierarchy)
            {
                components.ForEach(c => Engine.Send(c, methodName, value));
            }
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            SendMessage(methodName, value);
            transform.children.ToList().ForEach(child => child.gameObject.BroadcastMessage(methodName, value));
        }

        internal GameObject CloneTree(Dictionary<object, object> clones)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            clones[this] = copy;
            clones[transform] = copy.transform;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                var own = (Component)Activator.CreateInstance(component.GetType(), true);
                own.gameObject = copy;
                copy.components.Add(own);
                clones[component] = own;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(clones).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// On this object or the nearest parent that has one.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            T own = GetComponent<T>();
            return own != null || transform.parent is null ? own : transform.parent.GetComponentInParent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls the named method after that many seconds of scaled time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => mParent is null ? localPosition : mParent.position + localPosition;
            set => localPosition = mParent is null ? value : value - mParent.position;
        }

        /// <summary>
        /// Setting it keeps the world position, as Unity does.
        /// </summary>
        public Transform parent
        {
            get => mParent;
            set
            {
                Vector3 world = position;
                if (mParent is null)
                {
                    Engine.roots.Remove(gameObject);
                }
                else
                {
                    mParent.children.Remove(this);
                }
                mParent = value;
                if (value is null)
                {
                    if (gameObject.loaded)
                    {
                        Engine.roots.Add(gameObject);
                    }
                }
                else
                {
                    value.children.Add(this);
                }
                position = world;
            }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, while
            // Unity throws a UnityException.
            return children[index];
        }
    }
}

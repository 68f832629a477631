// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): plain objects whose messages the Engine class sends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool IsDestroyed => false;

        static bool IsNull(Object o) => o is null || o.IsDestroyed;

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, Quaternion.identity);
        }

        /// <summary>
        /// Copies the object with its children and components; references inside the copy point at
        /// the copy, and the copy is awoken at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    // Only public instance fields are copied here, so private fields keep their
                    // initial values, whereas Unity also copies private fields marked
                    // SerializeField.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                    }
                }
                if (pair.Key is Behaviour behaviour)
                {
                    ((Behaviour)pair.Value).isEnabled = behaviour.isEnabled;
                }
            }
            // The rotation argument is ignored and only the position is set; Unity applies the
            // rotation too.
            copy.transform.position = position;
            Engine.Activate(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            // Only a GameObject can be destroyed here: a component makes the cast throw, while
            // Unity's Destroy removes just that component.
            Engine.toDestroy.Add((GameObject)o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            ((GameObject)o).keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        internal List<Component> components = new List<Component>();
        internal bool destroyed, keepOnLoad, isPrefab;

        internal override bool IsDestroyed => destroyed;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene => !destroyed && !Root.isPrefab;

        internal GameObject Root => transform.parent is null ? this : transform.parent.gameObject.Root;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Unity calls Awake and OnEnable at once when a component is added to an active
            // object; this stub sends nothing, and since Runs needs the component awoken, it gets
            // no Start or Update until its hierarchy is activated again.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!value)
            {
                Engine.Deactivate(this);
            }
            activeSelf = value;
            if (value && !wasActive)
            {
                Engine.Activate(this);
            }
        }

        /// <summary>
        /// The active object in the scene with that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.InScene && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        internal override bool IsDestroyed => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && gameObject.InScene)
                {
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        /// <summary>
        /// Runs to the first yield at once; the rest runs after the Updates of later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub starts the coroutine even on an inactive object, where Unity refuses and
            // logs an error.
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this));
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // World position is the sum of the local positions only; Unity also applies each
            // parent's scale and rotation.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// Setting it keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}

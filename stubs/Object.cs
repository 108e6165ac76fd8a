// Stand-in for UnityEngine's Object/GameObject/Component model: not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        // Every live Object (assets included), in creation order; destroyed ones are dropped lazily.
        static readonly List<Object> all = new List<Object>();
        static int destroyedCount;

        [NonSerialized] string objectName = "";
        [NonSerialized] internal bool destroyed;

        public Object()
        {
            all.Add(this);
        }

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        // Stand-in only: every live Object, so ES3 can find an asset again by type and name.
        public static IEnumerable<Object> AllObjects
        {
            get
            {
                foreach (Object item in all.ToArray())
                {
                    if (!item.destroyed)
                    {
                        yield return item;
                    }
                }
            }
        }

        // Marks this object dead: == null and false from now on.
        internal void MarkDestroyed()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            destroyedCount++;
            if (destroyedCount > 256 && destroyedCount > all.Count / 2)
            {
                all.RemoveAll(item => item.destroyed);
                destroyedCount = 0;
            }
        }

        internal static void ForgetAll()
        {
            foreach (Object item in all.ToArray())
            {
                item.destroyed = true;
            }
            all.Clear();
            destroyedCount = 0;
        }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>
        /// This stub uses plain reference equality, unlike Unity, whose Equals, like ==, also
        /// reports a destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)SerializedFields.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)SerializedFields.Instantiate(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored in this stub and the copy only takes the position,
            // unlike Unity, which also gives the copy that rotation.
            return (T)SerializedFields.Instantiate(original, null, position);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)SerializedFields.Instantiate(original, parent, position);
        }

        // Destroyed at the end of the current frame (or of the next one when called between frames).
        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj, 0f);
        }

        // Destroyed at the end of the first frame after t seconds of game time.
        public static void Destroy(Object obj, float t)
        {
            Engine.QueueDestroy(obj, t);
        }

        // Keeps the root object of target (and its hierarchy) across SceneManager.LoadScene.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject != null)
            {
                Transform root = gameObject.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                root.gameObject.keepOnLoad = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] Transform transformComponent;
        [NonSerialized] string tagName = "Untagged";

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // Used by the Instantiate copier: makes a root object, active or not, without running anything.
        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelfFlag = active;
            transformComponent = new Transform();
            Attach(transformComponent);
            Engine.roots.Add(this);
        }

        public GameObject gameObject => this;

        public Transform transform => transformComponent;

        public string tag
        {
            get => tagName;
            // Any string is accepted here, unlike Unity, which throws when the tag is not defined
            // in the project's tag list.
            set => tagName = value;
        }

        public bool CompareTag(string tag) => tagName == tag;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // Awake/OnEnable run for the objects that become active in hierarchy, OnDisable for those that stop being so.
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            activeSelfFlag = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                // A UI object: the RectTransform takes the Transform's place, as in Unity.
                if (!(transformComponent is RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    transformComponent.HandOver(rect);
                    components[components.IndexOf(transformComponent)] = rect;
                    rect.owner = this;
                    transformComponent.MarkDestroyed();
                    transformComponent = rect;
                }
                return transformComponent;
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is Behaviour behaviour)
            {
                Engine.Refresh(behaviour);
            }
            return component;
        }

        // Adds the component without any message (the copier and AddComponent use it).
        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // This object and its descendants depth first, children in sibling order.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (gameObject.destroyed || (!includeInactive && !gameObject.activeInHierarchy))
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is T item && !component.destroyed)
                {
                    found.Add(item);
                }
            }
            foreach (Transform child in gameObject.transformComponent.children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        // This object, then its parents upwards; only active objects are searched.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        // The first active object with this name, roots in creation order, depth first.
        public static GameObject Find(string name)
        {
            // Only whole names are matched in this stub, unlike Unity, which walks a name
            // containing '/' as a path through the hierarchy.
            foreach (GameObject root in Engine.roots.ToArray())
            {
                GameObject found = FindIn(root, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindIn(GameObject gameObject, string name)
        {
            if (gameObject.destroyed || !gameObject.activeSelfFlag)
            {
                return null;
            }
            if (gameObject.name == name)
            {
                return gameObject;
            }
            foreach (Transform child in gameObject.transformComponent.children)
            {
                GameObject found = FindIn(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        internal override string GetName() => owner != null ? owner.name : base.GetName();

        internal override void SetName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        // Life-cycle state kept by the Engine.
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool enableCalled;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    Engine.Refresh(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs routine at once up to its first yield; null (with an error) when the object is inactive, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (destroyed || owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            Engine.StartCoroutine(coroutine);
            return coroutine;
        }

        // Stops the coroutine that StartCoroutine was given this enumerator for.
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.routine == routine)
                {
                    Engine.StopCoroutine(coroutine);
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only the constructor runs in this stub, unlike Unity, whose CreateInstance also
            // calls Awake and OnEnable on the new instance.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform()
        {
        }

        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        // Scale of the whole chain of parents (no rotation is ever applied by the game).
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 scale = localScale;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    scale = new Vector3(scale.x * t.localScale.x, scale.y * t.localScale.y, scale.z * t.localScale.z);
                }
                return scale;
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPosition;
                }
                Vector3 scale = parentTransform.lossyScale;
                Vector3 origin = parentTransform.position;
                return new Vector3(origin.x + localPosition.x * scale.x, origin.y + localPosition.y * scale.y, origin.z + localPosition.z * scale.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parentTransform.lossyScale;
                Vector3 origin = parentTransform.position;
                localPosition = new Vector3(Divide(value.x - origin.x, scale.x), Divide(value.y - origin.y, scale.y), Divide(value.z - origin.z, scale.z));
            }
        }

        static float Divide(float value, float scale) => scale == 0f ? 0f : value / scale;

        // Setting the parent keeps the world position, as in Unity.
        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
            {
                return;
            }
            Vector3 world = position;
            bool wasActive = owner.activeInHierarchy;
            Detach();
            parentTransform = parent;
            if (parent == null)
            {
                Engine.roots.Add(owner);
            }
            else
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (wasActive != owner.activeInHierarchy)
            {
                Engine.Refresh(owner);
            }
        }

        // Takes this transform out of its parent's children (or the roots).
        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
            else
            {
                Engine.roots.Remove(owner);
            }
        }

        // Moves place, children and values to the RectTransform that replaces this one.
        internal void HandOver(Transform replacement)
        {
            replacement.parentTransform = parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = replacement;
            }
            foreach (Transform child in children)
            {
                child.parentTransform = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            replacement.localPosition = localPosition;
            replacement.localScale = localScale;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // Enumerates the children as they are when the loop starts.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        // Anchors and pivot are taken as centred, so the anchored position is the local x/y.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}

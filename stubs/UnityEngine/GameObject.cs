// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour (components,
// activation, enabling and coroutines; the lifecycle itself runs in Host).
using System.Collections;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { owner = this });
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any string is accepted as a tag in this stub, and CompareTag only compares strings,
        /// whereas Unity throws when a tag not defined in the project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentRef == null || transform.parentRef.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Refresh(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>This object's and its children's, depth first; inactive objects are skipped unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).Where(type.IsInstanceOfType).ToArray();

        /// <summary>
        /// This stub walks up through the parents without checking whether they are active, so it
        /// also finds components on inactive objects, whereas Unity's GetComponentInParent skips
        /// inactive objects unless includeInactive is true.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentRef)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Awake and OnEnable come at once when the object is active (outside loading mode).</summary>
        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            Host.Wake(new List<Component> { c });
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }

        /// <summary>The components of this object and its children, depth first.</summary>
        internal List<Component> Tree(bool includeInactive)
        {
            var list = new List<Component>();
            if (includeInactive || activeInHierarchy) Walk(this, includeInactive, list);
            return list;
        }

        static void Walk(GameObject g, bool includeInactive, List<Component> list)
        {
            list.AddRange(g.components);
            foreach (var child in g.transform.children)
                if (includeInactive || child.gameObject.active) Walk(child.gameObject, includeInactive, list);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, isOn, started; // lifecycle state kept by Host

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => owner.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        /// <summary>OnEnable/OnDisable follow when the object is active.</summary>
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                Host.Apply(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once; it stops when the object goes inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Host.coroutines)
                if (c.owner == this) c.done = true;
        }
    }
}

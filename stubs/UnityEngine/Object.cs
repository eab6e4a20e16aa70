// Stand-in for the Unity engine: UnityEngine.Object, its null semantics, Instantiate (a deep copy of a
// whole hierarchy) and Destroy (done at the end of the frame).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>False for null and for destroyed objects.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>A destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, position, rotation);

        /// <summary>Marks a GameObject (with its children) or a component for destruction at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.doomed.Add(obj);
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Copies the hierarchy of a GameObject or component: a root clone with every component's
        /// fields, references into the copied hierarchy pointing at the copies.</summary>
        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (original is not GameObject && original is not Component)
            {
                var copy = (Object)memberwiseClone.Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CopyTree(root.transform, map);
            clone.gameObject.name = root.name + "(Clone)";
            clone.position = position ?? root.transform.position;
            clone.rotation = position == null ? root.transform.rotation : rotation;
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is not Component from || from is Transform) continue;
                for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        f.SetValue(pair.Value, Map(f.GetValue(from), map));
                if (from is Behaviour b) ((Behaviour)pair.Value).enabledField = b.enabledField;
            }
            Host.Refresh(clone.gameObject);
            return (Object)map[original];
        }

        static Transform CopyTree(Transform from, Dictionary<object, object> map)
        {
            var g = from.gameObject;
            var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
            var t = copy.transform;
            map[g] = copy;
            map[from] = t;
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            foreach (var c in g.components.Skip(1)) map[c] = copy.Attach(c.GetType());
            foreach (var child in from.children)
            {
                var ct = CopyTree(child, map);
                ct.parentRef = t;
                t.children.Add(ct);
            }
            return t;
        }

        /// <summary>A field value for the clone: objects of the copied hierarchy become their copies, lists
        /// and arrays are new, [Serializable] plain class instances are copied.</summary>
        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            var type = v.GetType();
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                map[v] = n;
                if (!type.GetElementType().IsValueType)
                    for (int i = 0; i < n.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && type.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(type);
                map[v] = n;
                foreach (var x in list) n.Add(Map(x, map));
                return n;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return v;
            var copy = memberwiseClone.Invoke(v, null);
            map[v] = copy;
            for (var t = type; t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    f.SetValue(copy, Map(f.GetValue(v), map));
            return copy;
        }
    }
}

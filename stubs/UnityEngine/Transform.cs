// Stand-in for the Unity engine: Transform, a local pose (position, rotation, scale) under a parent.
namespace UnityEngine
{
    /// <summary>
    /// Holds a local pose under an optional parent and derives world position, rotation and
    /// matrices by walking up the parent chain. Reparenting moves the transform between its
    /// parents' child lists and, when asked, re-solves the local pose so the world pose stays.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentRef == null ? localPosition : parentRef.TransformPoint(localPosition);
            set => localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? localRotation : parentRef.rotation * localRotation;
            set => localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentRef == null ? m : parentRef.localToWorldMatrix * m;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        /// <summary>Setting it keeps the world pose, as SetParent does.</summary>
        public Transform parent { get => parentRef; set => SetParent(value); }
        public Transform root => parentRef == null ? this : parentRef.root;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = Lossy();
            Quaternion r = rotation;
            parentRef?.children.Remove(this);
            parentRef = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = parent == null ? s : Divide(s, parent.Lossy());
            }
            // Unlike Unity's SetParent, each reparenting here also calls Host.Refresh on the game
            // object, even when the parent is unchanged.
            Host.Refresh(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Rotations are about the local axes (Space.Self).</summary>
        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Multiply(localScale, point);
            return parentRef == null ? p : parentRef.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = parentRef == null ? point : parentRef.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        Vector3 Lossy() => parentRef == null ? localScale : Multiply(parentRef.Lossy(), localScale);
        static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }
}

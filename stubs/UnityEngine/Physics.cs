// Stand-in for Unity's physics (Unity is not available here). Nothing is simulated: a Rigidbody moves
// by its velocity each fixed step, forces change the velocity, and Raycast hits nothing. Triggers and
// collisions are what the host hands in (Engine.Message with OnTriggerEnter / OnCollisionEnter).
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force * (1f / mass); break;
                default: velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force, ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }

        internal override void EngineFixedStep(float step)
        {
            if (isKinematic) return;
            transform.position += velocity * step;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        bool enabledRaw = true;
        public bool enabled { get { return enabledRaw; } set { enabledRaw = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class WheelCollider : Collider { public float radius = 0.5f; public float suspensionDistance = 0.1f; }
    public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class MeshCollider : Collider { }

    /// <summary>A collision the host hands in: the other object and the relative speed.</summary>
    public class Collision
    {
        public Collision(Collider other, Vector3 relativeVelocity) { collider = other; this.relativeVelocity = relativeVelocity; }
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>Layer names and numbers: Unity's built-in layers, then the project's, in the host's order.</summary>
    public static class LayerMask
    {
        static readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>
            { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>The host's part: the project's layer names (Tags and Layers settings), from layer 8 on.</summary>
        public static void Define(params string[] layers)
        {
            while (names.Count < 8) names.Add("");
            foreach (var layer in layers) if (!names.Contains(layer)) names.Add(layer);
        }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : names.IndexOf(layerName); }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
    }
}

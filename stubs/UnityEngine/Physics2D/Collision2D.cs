// Stand-in for Unity's Collision2D: what OnCollisionEnter2D is told about the other collider of a new contact.
namespace UnityEngine {
    public class Collision2D {
        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody, Vector2 relativeVelocity) {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.relativeVelocity = relativeVelocity;
        }

        // The other object's collider and body (null when it has none).
        public Collider2D collider { get; private set; }
        public Rigidbody2D rigidbody { get; private set; }
        // The other's velocity minus the receiver's.
        public Vector2 relativeVelocity { get; private set; }

        // The other body's object, else the other collider's (as Unity).
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }
}

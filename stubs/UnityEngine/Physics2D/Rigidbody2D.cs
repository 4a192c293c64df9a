// Stand-in for Unity's Rigidbody2D: moves its object by velocity, gravity and added forces on each fixed step
// (Physics2D.Simulate); no collision response, no rotation.
namespace UnityEngine {
    public sealed class Rigidbody2D : Component {
        private Vector2 m_Velocity;
        private float m_AngularVelocity;
        private float m_Mass = 1f;
        private float m_GravityScale = 1f;
        private bool m_IsKinematic;
        private Vector2 m_Force;    // forces added since the last step
        private float m_Torque;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        // Degrees per second; kept and changed by torque, but the body does not turn.
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value > 0.0001f ? value : 0.0001f; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        // Linear drag: the velocity loses this share per second.
        public float drag;
        // A kinematic body still moves by its velocity, but gravity and forces do not act on it.
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

        public Vector2 position { get { return transform.position; } }

        public void AddForce(Vector2 force) { m_Force += force; }

        // The force acts on the body's centre (it would turn the body, but bodies do not turn here).
        public void AddForceAtPosition(Vector2 force, Vector2 position) { m_Force += force; }

        public void AddTorque(float torque) { m_Torque += torque; }

        // One fixed step: forces and gravity change the velocity, the velocity moves the object.
        internal void Step(float dt) {
            if (!m_IsKinematic) {
                m_Velocity += (Physics2D.gravity * m_GravityScale + m_Force / m_Mass) * dt;
                m_Velocity *= 1f / (1f + drag * dt);
                m_AngularVelocity += m_Torque / m_Mass * Mathf.Rad2Deg * dt;
            }
            m_Force = Vector2.zero;
            m_Torque = 0f;
            if (m_Velocity.x != 0f || m_Velocity.y != 0f) {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
            }
        }
    }
}

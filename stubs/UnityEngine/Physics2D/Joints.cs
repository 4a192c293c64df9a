// Stand-in for Unity's 2D joints (Joint2D, AnchoredJoint2D, HingeJoint2D, JointAngleLimits2D): they keep their settings;
// no joint motion is simulated.
namespace UnityEngine {
    public class Joint2D : Behaviour {
        private Rigidbody2D m_ConnectedBody;

        // The other body the joint holds to (null: the world).
        public Rigidbody2D connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
    }

    public class AnchoredJoint2D : Joint2D {
        private Vector2 m_Anchor;

        // The joint's point in this object's local space.
        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
    }

    public sealed class HingeJoint2D : AnchoredJoint2D {
        private JointAngleLimits2D m_Limits;
        private bool m_UseLimits;

        public JointAngleLimits2D limits { get { return m_Limits; } set { m_Limits = value; } }
        public bool useLimits { get { return m_UseLimits; } set { m_UseLimits = value; } }
    }

    public struct JointAngleLimits2D {
        private float m_LowerAngle;
        private float m_UpperAngle;

        // Degrees.
        public float min { get { return m_LowerAngle; } set { m_LowerAngle = value; } }
        public float max { get { return m_UpperAngle; } set { m_UpperAngle = value; } }
    }
}

// Stand-in for Unity's Rigidbody2D and 2D joints, written for this project from Unity's documented behaviour; not the real library.

namespace UnityEngine
{
    #region Enums

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    #endregion

    #region Rigidbody2D

    /// <summary>
    /// Holds the body's settings and velocity; nothing is simulated, so the body never moves by itself.
    /// position reads the transform.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public Vector2 position => transform.position;

        /// <summary>Impulse adds the force to the velocity (a mass of 1); Force adds it over one fixed step.</summary>
        public void AddForce(Vector2 pForce, ForceMode2D pMode = ForceMode2D.Force)
        {
            velocity += pForce * (pMode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    #endregion

    #region Joints

    /// <summary>Base of the 2D joints: the body it connects to.</summary>
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    /// <summary>Joint with the anchor on the connected body, in that body's local space.</summary>
    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public class FixedJoint2D : AnchoredJoint2D
    {
    }

    #endregion
}

/*
 * Spins a Rigidbody about its local X axis while an arrow key is held and passes its spin rate,
 * scaled and clamped, to a material float on an optional renderer. Start must run before Update,
 * because Update uses the Rigidbody that Start caches.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raised so that the torque added every frame can keep building spin well past the default
        // angular speed cap.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // The sign is flipped and the value divided by 100, then clamped to ±0.25. For example, an
        // angular velocity of -40 rad/s gives 0.4, which is sent as 0.25.
        float amt = (-m_Rigidbody.angularVelocity.x) / 100f;
        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amt, -0.25f, 0.25f));
        }
    }
}

using UnityEngine.AI;
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class MotionHandler : MonoBehaviour
{
    private NavMeshAgent m_Agent;

    [SerializeField]
    private Animator m_Animator;
    /// <summary>
    /// Holds squared speed, so Animator thresholds are squared: 2 m/s gives 4.
    /// </summary>
    float m_Velocity;

    // Use this for initialization
    void Start()
    {
        m_Agent = GetComponent<NavMeshAgent>();
        if (m_Animator == null)
        {
            // Disabled without an Animator, so Update never runs against a null reference.
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // update Animator
        m_Velocity = Mathf.Abs(m_Agent.velocity.sqrMagnitude);
        m_Animator.SetFloat("velocity", m_Velocity);
    }
}

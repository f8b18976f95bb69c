// Stand-in for PolyNav's PolyNavAgent: SetDestination moves the agent's transform straight to the goal, at maxSpeed units a second, one step each frame.
using UnityEngine;

public class PolyNavAgent : MonoBehaviour
{
    // Top speed in units a second.
    public float maxSpeed = 3.5f;

    // Set by the game while the agent should be kept to the current map section (not used by the straight-line move here).
    public bool shouldRestrict;

    bool m_HasDestination;
    Vector3 m_Destination;

    // Speed of the last step, in units a second (0 when standing).
    public float currentSpeed { get; private set; }

    // Velocity of the last step (direction times speed; zero when standing).
    public Vector2 movingDirection { get; private set; }

    public void SetDestination(Vector3 goal)
    {
        m_Destination = new Vector3(goal.x, goal.y, transform.position.z);
        m_HasDestination = true;
    }

    void Update()
    {
        if (!m_HasDestination)
            return;
        Vector3 position = transform.position;
        Vector3 toGoal = m_Destination - position;
        float distance = toGoal.magnitude;
        float step = maxSpeed * Time.deltaTime;
        if (distance <= step || distance <= 0f)
        {
            transform.position = m_Destination;
            m_HasDestination = false;
            currentSpeed = 0f;
            movingDirection = new Vector2(0f, 0f);
            return;
        }
        Vector3 direction = toGoal / distance;
        transform.position = position + direction * step;
        currentSpeed = maxSpeed;
        movingDirection = new Vector2(direction.x * maxSpeed, direction.y * maxSpeed);
    }
}

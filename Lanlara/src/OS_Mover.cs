/*
 * Moves an object by steering forces. Each frame Update zeroes steering, then doDrive adds a seek
 * toward TargetPosition and, if enabled, wall avoidance. updateMove then caps the sum, divides it
 * by mass, smooths it, adds it to Velocity, translates the object and faces it along Velocity.
 * When a PolyNavAgent is present the agent does the moving: the TargetPosition setter forwards the
 * destination, and updateMove only feeds the animator. updateJoystickMove is a separate path that
 * sets Velocity straight from the joystick, and Update does not call it.
 */
using UnityEngine;
using PigeonCoopToolkit.TIM;

[System.Serializable]
public class SteeringInfo
{
    /// <summary>
    /// Multiplies max_speed in seek, flee and the velocity cap. Start resets it to 1.
    /// </summary>
    public float speed_mod = 1f; // for x1, x2, x4 battle mode.

    /// <summary>
    /// Cap on the summed steering before it is divided by mass.
    /// </summary>
    public float maxSteeringForce; // maybe unitless

    public float max_speed;
    /// <summary>
    /// Divides the steering in updateMove, so it must be nonzero.
    /// </summary>
    public float mass;

    public bool lerpRotation;
    public float lerpRotationSpeed;
}

public class OS_Mover : MonoBehaviour {

    // common variables.
    public Vector3 _targetPosition;
    /// <summary>
    /// While joystick input mode is active and the joystick is running, the value is only stored.
    /// Otherwise it is also handed to the nav agent, if there is one.
    /// </summary>
    public Vector3 TargetPosition
    {
        get { return _targetPosition; }

        set {
            _targetPosition = value; 

            if ((OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick) && OSJoystickManager.instance.isRunning) {
            } else if (navAgent != null) {
                navAgent.SetDestination(_targetPosition);
            }
        }
    }
    public Vector3 Velocity { get; set; }

    public SteeringInfo steeringInfo;
    public SeekInfo seekInfo;

    // steering features.
    public Vector3 steering;
    /// <summary>
    /// Kept as a field so OnDrawGizmos can draw the last desired direction.
    /// </summary>
    private Vector3 desired_velocity = Vector3.zero;

    /// <summary>
    /// Holds the squared distance to the target.
    /// </summary>
    protected float distance = 0f;

    // for collision avoidance.
    private int avoidCollisionLayerMask;

    // animator.
    public Animator anim;

    // for pathfinding.
    public PolyNavAgent navAgent;

    /// <summary>
    /// StandStill zeroes Velocity and skips translation in updateMove, and it disables collision
    /// avoidance.
    /// </summary>
    public bool StandStill { get; set; }

    /// <summary>
    /// LockSteering stops the steering from changing Velocity and stops rotation, while the current
    /// Velocity still moves the object.
    /// </summary>
    public bool LockSteering { get; set; }

    private Vector3 ahead;

    public bool canAvoidCollision;
    public float maxCollisionAvoidForce;
    private Vector3 targetVelocity;
    /// <summary>
    /// The smoothed steering actually added to Velocity. seek zeroes it on arrival so no leftover
    /// push remains.
    /// </summary>
    protected Vector3 currentSteering;

    public virtual void Awake()
    {
        navAgent = GetComponent<PolyNavAgent>();
    }

    // Use this for initialization
    public virtual void Start () {
        // just init settings.
        steeringInfo.speed_mod = 1.0f;
        this.avoidCollisionLayerMask = 1 << LayerMask.NameToLayer("WALL");
        LockSteering = false;
        StandStill = false;
        distance = 0f;
        desired_velocity = Vector3.zero;
    }
    
    // Update is called once per frame
    protected virtual void Update () {
        // Must be reset every frame because doDrive accumulates into steering with +=.
        steering = Vector3.zero;
        doDrive();
        updateMove();
    }

    #region Steering Algorithms

    /// <summary>
    /// Returns desired velocity minus current velocity. Within the arrival radius the speed scales
    /// with squared distance divided by the unsquared radius. Example: max_speed 6, speed_mod 1,
    /// radius 2 and actual distance 1 give 6/3 × 1/2 = 1. Under a squared distance of 0.1 (about
    /// 0.32 units) it stops dead and zeroes Velocity and currentSteering.
    /// </summary>
    protected Vector3 seek(Vector3 targetPosition, float arrival_radius)
    {
        desired_velocity = targetPosition - this.transform.position;
        distance = desired_velocity.sqrMagnitude;
        if (distance < arrival_radius * arrival_radius)
        {
            if (distance < (0.1f)) {
                currentSteering = Vector3.zero;
                Velocity = Vector3.zero;
                return Vector3.zero;
            }
            // 급정지가 되지 않도록 속도를 도착점 인근에서 벗어나려할 떄 느리게 가다가 다시 정상 속도로 가게 한다.
            desired_velocity = desired_velocity.normalized * (steeringInfo.max_speed * steeringInfo.speed_mod) / 3 * (distance / arrival_radius);
        }
        else
        {
            desired_velocity = desired_velocity.normalized * (steeringInfo.max_speed * steeringInfo.speed_mod);
        }
        return desired_velocity - Velocity;
    }

    /// <summary>
    /// The desired velocity points away from the target at full scaled speed, and the result is the
    /// difference from the current Velocity.
    /// </summary>
    protected Vector3 flee(Vector3 targetPosition)
    {
        desired_velocity = this.transform.position - targetPosition;
        distance = desired_velocity.sqrMagnitude; 
        if (distance < seekInfo.fleeDistance * seekInfo.fleeDistance)
        {
            desired_velocity = desired_velocity.normalized * (steeringInfo.max_speed * steeringInfo.speed_mod);
        }
        else
        {
            desired_velocity = desired_velocity.normalized * (steeringInfo.max_speed * steeringInfo.speed_mod);
        }
        return desired_velocity - Velocity;
    }

    protected Vector3 collisionAvoidance()
    {
        if (StandStill) return Vector3.zero;
        // Below a squared speed of 0.15 there is no usable heading to probe along, so no force is
        // applied.
        if (Velocity.sqrMagnitude < 0.15f) return Vector3.zero;
        ahead = Velocity.normalized * 2f;
        RaycastHit2D hitInfo = Physics2D.Raycast(transform.position, ahead, 2f, avoidCollisionLayerMask);
        if (hitInfo.collider != null) {
            float best_dir = 0;
            // Probes 2.5-unit rays at 0, 6, 12 … 174 degrees, trying −i before +i at each step,
            // and the first clear ray wins. If the straight ray at 0 is clear, best_dir stays 0
            // and no force results.
            for (int i = 0; i < 180; i+= 6) { // check every 6 degrees.
                hitInfo = Physics2D.Raycast(transform.position, Quaternion.AngleAxis((-i), Vector3.forward) * ahead, 2.5f, avoidCollisionLayerMask);

                if (hitInfo.collider == null) {
                    best_dir = -i;
                    break;
                }
                hitInfo = Physics2D.Raycast(transform.position, Quaternion.AngleAxis((i), Vector3.forward) * ahead, 2.5f, avoidCollisionLayerMask);
                if (hitInfo.collider == null) {
                    best_dir = i;
                    break;
                }
            }
            if (best_dir != 0) {
                // Pushes sideways by the difference between the rotated and the original
                // look-ahead vector. Example: a clear ray at +6° yields a small lateral vector,
                // normalized and then scaled to maxCollisionAvoidForce.
                Vector3 vv = (Quaternion.AngleAxis(best_dir, Vector3.forward) * ahead) - ahead;
                return new Vector3(vv.x, vv.y, 0).normalized * maxCollisionAvoidForce;
            } else  {
                // straight forward mode all directions are blocked, i don't care.
                return Vector3.zero;
            }
        } else {
            return Vector3.zero;
        }
    }
    #endregion

    public virtual void doDrive()
    {
        steering += this.seek(TargetPosition, seekInfo.slowRadius);
        if (canAvoidCollision) steering += this.collisionAvoidance();
    }

    /// <summary>
    /// The order matters: cap the force, divide by mass, smooth at 7×dt, add to Velocity and cap at
    /// max_speed×speed_mod, then move in world space. Rotation follows Velocity only when it is
    /// nonzero, so a stopped mover keeps its facing.
    /// </summary>
    public virtual void updateMove()
    {

        if (navAgent != null) {// pathfind mode.
            // update follow character animation.
            if (anim != null) {
                anim.SetFloat("velocity", navAgent.currentSpeed);
            }
        } else {           
            // update move commond.
            steering = truncate(steering, steeringInfo.maxSteeringForce);
            steering = steering / steeringInfo.mass;

            if (StandStill) this.Velocity = Vector3.zero;

            currentSteering = Vector3.Lerp(currentSteering, steering, Time.deltaTime * 7f);

            this.Velocity  = truncate(this.Velocity + (LockSteering ? Vector3.zero : currentSteering), steeringInfo.max_speed * steeringInfo.speed_mod);

            if (!StandStill) this.transform.Translate(this.Velocity * Time.deltaTime, Space.World);

            if (!LockSteering) {
                if (Velocity.sqrMagnitude > 0) {
                    if (steeringInfo.lerpRotation) {
                        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(0f, 0f, Mathf.Atan2(Velocity.y, Velocity.x) * Mathf.Rad2Deg), Time.deltaTime * steeringInfo.lerpRotationSpeed);
                    } else {
                        this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(Velocity.y, Velocity.x) * Mathf.Rad2Deg);
                    }
                }
            }

            if (anim != null) {
                anim.SetFloat("velocity", Velocity.magnitude);
            }
        }
    }

    public void updateJoystickMove()
    {
        if (TouchInput.GetJoystick(LayerID.MainLayer, DeviceID.MainJoyStick)) {
            c = TouchInput.JoystickValue(LayerID.MainLayer, DeviceID.MainJoyStick, true);
            // The stick's y is inverted, and the speed is capped at 80% of the scaled max speed.
            // Example: max_speed 5 with full stick asks for 5 and is capped to 4. Facing follows
            // the raw stick direction.
            this.Velocity = truncate(new Vector3(c.x , -c.y, 0) * (steeringInfo.max_speed * steeringInfo.speed_mod), steeringInfo.max_speed * 0.8f * steeringInfo.speed_mod);
            this.transform.Translate(Velocity * Time.deltaTime, Space.World);
            this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-c.y, c.x) * Mathf.Rad2Deg);
        } else {
            Velocity = Vector3.zero;
        }

        if (anim != null)
            anim.SetFloat("velocity", Velocity.magnitude);
    }

    private Vector2 c;

    /// <summary>
    /// Leaves vectors shorter than max unchanged and scales longer ones to exactly max.
    /// </summary>
    protected Vector3 truncate(Vector3 vector, float max)
    {
        if (vector.sqrMagnitude < (max * max)) return vector;
        else return vector.normalized * max;
    }

    public void OnDrawGizmos()
    {
        // Debug rays: red is Velocity, white is the desired direction, yellow is steering, magenta
        // is the heading, and green is the avoidance look-ahead.
        Gizmos.color = Color.red;
        Vector3 v = transform.TransformDirection(Velocity * 5f);
        Gizmos.DrawRay(this.transform.position, this.Velocity);
        Gizmos.color = new Color(1, 1, 1, 0.5f);
        Gizmos.DrawRay(this.transform.position, desired_velocity.normalized);
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(this.transform.position, steering);
        Gizmos.color = Color.magenta;
        Gizmos.DrawRay(this.transform.position, Velocity.normalized * 2);
        Gizmos.color = Color.green;
        Gizmos.DrawRay(this.transform.position, ahead * 2.5f);

        if (StandStill) {
            Gizmos.color = Color.green;
            Gizmos.DrawIcon(transform.position, "Refresh-icon.png");
        }

    }
}

[System.Serializable]
public class SeekInfo
{
    /// <summary>
    /// doDrive passes slowRadius to seek as the arrival radius.
    /// </summary>
    public float slowRadius; // for arrival.
    public float fleeDistance; // for flee mode. 
}

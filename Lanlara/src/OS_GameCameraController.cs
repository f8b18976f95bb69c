/*
 * Drives the main 2D game camera. Each frame it eases toward the commander's position plus a
 * look-ahead offset in the direction of travel, or toward the centre of the allied forces when
 * there is no commander. A ratcheting floor keeps it from falling more than allowedGoBackDistance
 * below the highest point it has reached. It also caches the world-space corners of the view once
 * a second for the visibility and spawn checks, and it handles pinch zoom, shake and the grayscale
 * effect when a mission fails. LateUpdate does nothing until a level has finished loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class OS_GameCameraController : MonoBehaviour {

    public OS_Mover commander;

    /// <summary>
    /// World distance the target is pushed ahead of the commander along its movement direction.
    /// </summary>
    public float lookAheadDistance; 
    
    private Vector3 targetPosition;
    public float followSpeed;
    /// <summary>
    /// How far the camera may drift back below its highest floor; Start raises it to 100 in VS and
    /// survival modes.
    /// </summary>
    public float allowedGoBackDistance;

    public Camera gameMainCamera;
    public float horizontalMoveFactor;

    private BRANELOR_Shakable shakable;
    public static OS_GameCameraController instance;
    public float minimumY;
    public float genAheadDistance;

    public Grayscale commanderDeadEffect;

    /// <summary>
    /// Bottom-left and top-right corners of the view in world space; updated once a second and
    /// whenever one of the center properties is read.
    /// </summary>
    public Vector3 bLeft { get; set; }
    public Vector3 tRight { get; set; }

    private Vector3 alliedCenter;
    /// <summary>
    /// Magnitude of the previous pinch event; starts negative so the first pinch only records a
    /// value.
    /// </summary>
    float lastMagnitude = -1;
    
    private void OnEnable()
    {
        print("OnEnable");
        OS_Commander.OnCommanderCreated += onCommandCreated;
        OS_GameController.OnMissionFailed += onMissionFailed;
        OS_GameController.OnNewCommanderElected += HandleOnNewCommanderElected;
        OS_GameController.OnLoadLevelFinished += HandleOnLoadLevelFinished;
        Gesture.onPinchE += HandleonPinchE;
    }




    void OnDisable()
    {
        OS_Commander.OnCommanderCreated -= onCommandCreated;
        OS_GameController.OnMissionFailed -= onMissionFailed;
        OS_GameController.OnNewCommanderElected -= HandleOnNewCommanderElected;
        OS_GameController.OnLoadLevelFinished -= HandleOnLoadLevelFinished;
        Gesture.onPinchE -= HandleonPinchE;
    }


    void HandleonPinchE (PinchInfo PI)
    {
        print("PI:" + PI.magnitude);
        // A zoom step needs two pinch events in a row with the same sign and the current one
        // beyond ±3. For example, a previous value of 2 and a current one of 4 adds 0.3 to the
        // orthographic size, clamped to the range 4 to 6.5.
        if(lastMagnitude>0 && PI.magnitude> 3)
        {
            gameMainCamera.orthographicSize = Mathf.Clamp(gameMainCamera.orthographicSize + 0.3f, 4, 6.5f);
        }else if (lastMagnitude < 0 && PI.magnitude < -3)
        {
            gameMainCamera.orthographicSize = Mathf.Clamp(gameMainCamera.orthographicSize - 0.3f, 4, 6.5f);
        }
        lastMagnitude = PI.magnitude;

    }

    void onCommandCreated(OS_Commander new_commander)
    {
        commander = new_commander;
    }

    void HandleOnNewCommanderElected(OS_Commander new_commander)
    {
        commander = new_commander;
    }

    void Awake()
    {
        instance = this;
    }
    bool cameraReady;
    void HandleOnLoadLevelFinished()
    {
        // Snaps to the commander spawn point and sets the target to the same spot, so the first
        // LateUpdate does not ease in from the old position.
        transform.position = OS_SpawnLocations.instance.commanderSpawnLocation.position;
        targetPosition = transform.position;
        cameraReady = true;
    }
    // Use this for initialization
    void Start () {
        shakable = GetComponentInChildren<BRANELOR_Shakable>();
        commanderDeadEffect.enabled = false;
        // The starting height is the first floor for the ratchet in LateUpdate.
        minimumY = transform.position.y;
        updateWorldVisibleBounds();
        if (OS_GameController.instance.isVSMode || OS_GameUtil.isSurvival())
        {
            allowedGoBackDistance = 100f;
        }
        InvokeRepeating("updateWorldVisibleBounds", 1f, 1f);
    }

    void onMissionFailed()
    {
        StartCoroutine(coMissionFailEffect());
    }
    IEnumerator coMissionFailEffect()
    {
        // Waits two frames before turning on the grayscale effect.
        yield return null;
        yield return null;
        commanderDeadEffect.enabled = true;
    }
    void LateUpdate()
    {
        if (!cameraReady)
        {
            return;
        }
        if (commander != null)
        {
            // With no nav agent, or while the joystick is in use, the look-ahead follows the
            // commander's velocity; otherwise it follows the agent's moving direction. While the
            // commander stands still the target stays where it was.
            if (commander.navAgent == null || DorroRix.MonoSingletonBase<OSJoystickManager>.instance.isRunning)
            {
                // The threshold of 0.1 on squared speed means a speed above about 0.32.
                if (commander.Velocity.sqrMagnitude > 0.1f)
                {
                    targetPosition = commander.transform.position + commander.Velocity.normalized * lookAheadDistance;
                }
            }
            else if (commander.navAgent.currentSpeed > 0.1f)
            {
                targetPosition = commander.transform.position + new Vector3(commander.navAgent.movingDirection.x, commander.navAgent.movingDirection.y, 0) * lookAheadDistance;
            }
            
        }
        else
        {
            if (OS_GameController.instance.alliesContainer.childCount > 0)
            {
				alliedCenter = getAlliedCenter();
				// The target's y is kept at 0 or above while the camera follows the allies.
				targetPosition = new Vector3(alliedCenter.x, Mathf.Max(0,alliedCenter.y), 0);
            }
        }
        if (OS_GameUtil.isRun())
        {
            // In run mode the target moves up 1.5 units per second. The shift keeps adding up
            // while nothing else resets the target.
            targetPosition += new Vector3(0, Time.deltaTime * 1.5f, 0);
        }
        // Each frame covers the fraction deltaTime × followSpeed of the gap; with followSpeed 2 at
        // 60 fps, that is about 3.3%.
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * followSpeed);

        // The floor only rises. With allowedGoBackDistance 5 and the camera at y 20, the floor is
        // 15, and the camera is pushed back up whenever it falls below that.
        minimumY = Mathf.Max(transform.position.y - allowedGoBackDistance, minimumY);
        if (transform.position.y < minimumY)
        {
            transform.position = new Vector3(transform.position.x, minimumY, transform.position.z);
        }


    }
    Vector3 getAlliedCenter()
    {
        Vector3 center = Vector3.zero;
        if (OS_GameController.instance.alliesContainer.childCount > 0)
        {
            var forces = (OS_GameController.instance.alliesContainer.GetComponentsInChildren<OS_LifeMover>());
            int counted = 0;
            foreach (var f in forces)
            {
                // Forces marked this way are left out of the average; if every force is left out,
                // the zero vector is returned.
                if (f.disableRepositionOutofCamera)
                {
                    continue;
                }
                center += f.transform.position;
                counted++;
            }
            if (counted > 0)
            {
                center /= counted;
            }
        }
        return center;
    }
    void updateWorldVisibleBounds()
    {
        // Both corners are taken at the near clip plane and rely on the cached values being
        // current, which is why they are refreshed each second.
        bLeft = gameMainCamera.ViewportToWorldPoint(new Vector3(0, 0,
                                                             gameMainCamera.nearClipPlane));
        tRight = gameMainCamera.ViewportToWorldPoint(new Vector3(1, 1,
                                                gameMainCamera.nearClipPlane));
    }

    public Vector3 centerLeft
    {
        get
        {
            updateWorldVisibleBounds();
            return new Vector3(this.bLeft.x, this.bLeft.y + (this.tRight.y - this.bLeft.y) / 2, 0); ;
        }
    }

    public Vector3 centerRight
    {
        get
        {
            updateWorldVisibleBounds();
            return new Vector3(this.tRight.x, this.bLeft.y + (this.tRight.y - this.bLeft.y) / 2, 0); ;
        }
    }

    public Vector3 centerBottom
    {
        get
        {
            updateWorldVisibleBounds();
            return new Vector3((this.bLeft.x + this.tRight.x) / 2, this.bLeft.y, 0); ;
        }
    }

    public Vector3 centerTop
    {
        get
        {
            updateWorldVisibleBounds();
            return new Vector3((this.bLeft.x + this.tRight.x) / 2, this.tRight.y, 0);
        }
    }

    public Vector3 center
    {
        get
        {
            updateWorldVisibleBounds();
            return new Vector3((this.bLeft.x + this.tRight.x) / 2, this.bLeft.y + (this.tRight.y - this.bLeft.y) / 2, 0);
        }
    }


    public bool isVisible(Vector3 pos)
    {
        // Only the bottom edge is checked, so anything above or to either side of the view still
        // counts as visible.
        if (pos.y < bLeft.y)
        {
            return false;
        }
        return true;
    }
    public bool isOutOfCamera(Transform t)
    {
        // A transform counts as out of camera once it is more than the singleton's
        // allowedGoBackDistance below the bottom edge of the view.
        if (t.position.y < bLeft.y - OS_GameCameraController.instance.allowedGoBackDistance)
        {
            return true;
        }
        return false;

    }

    public bool shoudGen(Vector3 pos)
    {
        // True while pos is less than genAheadDistance above the top edge: with a top edge of 10
        // and a distance of 3, y 12 gives true and y 14 gives false.
        return pos.y - tRight.y < genAheadDistance;
    }

    public void shake(float intensity=1.0f)
    {
        // Both shake arguments scale linearly with intensity; 1 passes 0.8 and 0.25 on each axis.
        shakable.shakeCamera(0.8f*intensity, Vector3.one * 0.25f*intensity);
    }

}

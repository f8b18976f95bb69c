/*
 * Turns touch and mouse gestures into commands for OS_GameController. Presses and drags stream the
 * world position under the finger, and a release picks an attack target or a move destination.
 * Handlers are attached to Gesture's static events in OnEnable and removed in OnDisable. Start
 * restores the touch/joystick choice from persistent storage; setInputMode saves it again and
 * raises onInputModeChanged.
 */
using System;
using UnityEngine;
using DorroRix;

public class OS_ControlInput : MonoSingletonBase<OS_ControlInput> {

	public enum CONTROL_MODE {auto_play, user_touch}
	public enum INPUT_MODE {touch, joystick};
	public INPUT_MODE inputMode;
	public BRANELORPersistentInt df_input;
	public Camera gameMainCamera;
	public Camera GUICamera;
	public PoolableObject fxControlPoint;

	public static event Action onInputModeChanged;
	private OS_GameController gamecontroller;

	/// <summary>
	/// A plain static field rather than an event, so any code can assign or invoke it; it is
	/// null-checked before each call.
	/// </summary>
	public static Action<OS_Follower> OnTargetEnemyUpdated;

	/// <summary>
	/// Releases are ignored until setControlActivated sets this; presses and drags are forwarded
	/// either way.
	/// </summary>
	public bool isControlActivated;

	/// <summary>
	/// Layer indices looked up by name in Start; the release handler builds its raycast mask from
	/// them.
	/// </summary>
	int layerEnemyForce;
	int layerPopBreakable;

	void OnEnable() {
		Gesture.onMouse1UpE += HandleonTouchUpE;
		Gesture.onTouchUpE += HandleonTouchUpE;
		Gesture.onDraggingE += HandleonDraggingE;
		Gesture.onTouchDownE += HandleonTouchDownE;
		Gesture.onMouse1DownE += HandleonTouchDownE;
	}
	
	void HandleonTouchDownE (Vector2 pos) {
		// Using minus the camera's z as the distance puts the point on the z=0 plane when the
		// camera sits on negative z and looks along +z.
		OS_GameController.instance.onTouchPos(gameMainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, -gameMainCamera.transform.position.z)));
	}

	void HandleonDraggingE (DragInfo dragInfo) {
		OS_GameController.instance.onTouchPos(gameMainCamera.ScreenToWorldPoint(new Vector3(dragInfo.pos.x, dragInfo.pos.y, -gameMainCamera.transform.position.z)));
	}

	void OnDisable() {
		Gesture.onMouse1UpE -= HandleonTouchUpE;
		Gesture.onTouchUpE -= HandleonTouchUpE;
		Gesture.onDraggingE -= HandleonDraggingE;
		Gesture.onTouchDownE -= HandleonTouchDownE;
		Gesture.onMouse1DownE -= HandleonTouchDownE;
	}

	public void setControlActivated() {
		isControlActivated = true;
	}

	void HandleonTouchUpE (Vector2 pos) {

		// Ignored while control is inactive, in joystick mode, or when the point hits a widget
		// seen by the GUI camera.
		if(!isControlActivated || inputMode == INPUT_MODE.joystick || GameUtil.isGUIHit(pos, GUICamera)) {
			return;
		}

		Ray ray = gameMainCamera.ScreenPointToRay(pos);
		Ray2D r2 = new Ray2D(ray.origin, ray.direction);
		// One bit per layer, so the raycast hits only enemy forces and breakable props.
		int layerMask = (1 << layerEnemyForce ) | (1 << layerPopBreakable);
		RaycastHit2D rh = Physics2D.Raycast(r2.origin, r2.direction, 10, layerMask);
		
		if(rh.collider != null) {
			OS_GameController.instance.ControlAttackTarget = rh.collider.gameObject.transform;
			if(OnTargetEnemyUpdated != null) {
				OS_Follower follower = rh.collider.gameObject.GetComponent<OS_Follower>();
				if(follower != null) {
					OnTargetEnemyUpdated(follower);
				}
			}
		} else {
			// With no collider hit, falls back to proximity. sqrMagnitude below 1.8 means within
			// about 1.34 world units of the touch point. The first enemy in container order wins,
			// then breakables are tried. Only if neither is near does the touch become a move
			// point marked by a pooled effect.
			Vector3 trp = gameMainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, -gameMainCamera.transform.position.z));
			bool same_point_target_enemy = false;
			Transform te = null;
			foreach(Transform t in gamecontroller.enemyContainer) {
				Vector3 v = t.transform.position - trp; 
				if(v.sqrMagnitude < 1.8f) {
					same_point_target_enemy = true;
					te = t;
					if(OnTargetEnemyUpdated != null) {
						OnTargetEnemyUpdated(te.GetComponent<OS_Follower>());
					}
					break;
				}
			}
			
			if(same_point_target_enemy) {
				OS_GameController.instance.ControlAttackTarget = te;
			} else {
				Transform tb = null;
				foreach(Transform t in gamecontroller.breakablesContainer) {
					Vector3 v = t.transform.position - trp;
					if(v.sqrMagnitude < 1.8f) {
						same_point_target_enemy = true;
						tb = t;
						break;
					}
				}
				
				if(same_point_target_enemy) {
					OS_GameController.instance.ControlAttackTarget = tb;
				} else {
					// Here the distance is 0 and the result is flattened to z 0 before being
					// stored as the target position.
					Vector3 p = gameMainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
					OS_GameController.instance.ControlTargetPosition = new Vector3(p.x, p.y, 0);
					ObjectPoolController.Instantiate(fxControlPoint.gameObject, OS_GameController.instance.ControlTargetPosition, Quaternion.identity);
				}
			}
		}
	}

	void Awake() {
		base.Awake();
	}

	/// <summary>
	/// Stores the mode as an int in df_input so Start can restore it, then notifies listeners.
	/// </summary>
	public void setInputMode(INPUT_MODE im) {
		inputMode = im;
		df_input.val = (int) im;
		if(onInputModeChanged != null) {
			onInputModeChanged();
		}
	}
	
	// Use this for initialization
	void Start () {

		// The stored int is cast back to INPUT_MODE. The tutorial forces touch without saving that
		// choice.
		inputMode = (INPUT_MODE)df_input.val;
		if(OS_GameUtil.isTutorial()) {
			inputMode = INPUT_MODE.touch;
		}

		layerEnemyForce = LayerMask.NameToLayer("ENEMY_FORCES");
		layerPopBreakable = LayerMask.NameToLayer("PROP_BREAKABLE");

		gamecontroller = OS_GameController.instance;
		// In touch mode the joystick is hidden at start.
		if(inputMode == INPUT_MODE.touch) {
			OSJoystickManager.instance.toggleJoyStickActive(false);
		}
	}
}

/*
 * Runs a coroutine state machine over a stack of state coroutines and tracks a hunting target
 * together with its cached OS_LifeMover. StartFSM runs the top state to completion, then reads the
 * top again. A state moves on by pushing or popping before it ends, and an empty stack stops the
 * loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OS_StackFSM : MonoBehaviour
{
	public delegate IEnumerator StateDelegator();
	protected StateDelegator fsm;
	private Stack<StateDelegator> stack;

	public bool isInBossGroup;

	public float visible_offset_y = 0;

	public Transform huntingTarget;

	public OS_LifeMover huntingTargetLifeMover;

	public Transform HuntingTarget {
		get {return huntingTarget;}
		set {
			// The setter keeps huntingTargetLifeMover in step with the target; assigning the
			// public field directly skips that.
			huntingTarget = value;
			if (huntingTarget != null) {
				huntingTargetLifeMover = huntingTarget.GetComponent<OS_LifeMover> ();
			} else {
				huntingTargetLifeMover = null;
			}
		}
	}

	public IEnumerator StartFSM (StateDelegator initialState)
	{
		stack = new Stack<StateDelegator> ();
		pushState (initialState);
		fsm = getCurrentState ();

		while (fsm != null) {
			yield return StartCoroutine (fsm ());
			fsm = getCurrentState ();
		}
	}

	public void popState ()
	{
		stack.Pop ();
	}

	/// <summary>
	/// The stack is created in StartFSM, so pushing before it runs has no stack to use.
	/// </summary>
	public void pushState (StateDelegator state)
	{
		if (getCurrentState () != state) {
			stack.Push (state);
		}
	}

	public StateDelegator getCurrentState ()
	{
		return stack.Count > 0 ? stack.Peek () : null;
	}
}

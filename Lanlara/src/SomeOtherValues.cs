/*
 * Holds two integers, integer and score, set in the inspector.
 */
using UnityEngine;

public class SomeOtherValues : MonoBehaviour {
	public int integer;
	public int score;
}

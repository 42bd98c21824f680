/*
 * Carries the same values that SMapMovementAgentController.Sync takes.
 */
using UnityEngine;

public class SMapMovementAgentData {

	public Vector3[] path;
	public UnityEngine.Vector3 currentPosition;
	public int currentPointIndex;
	public float delayTime;
	public float speed;
}

/*
 * Stores an editor-set road flag and integer; it has no logic of its own.
 */
using UnityEngine;

public class RoadLineScript : MonoBehaviour
{
	public bool _IsMainRoad;
	public int _DirectionMoving;
}

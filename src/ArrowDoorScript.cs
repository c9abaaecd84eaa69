using UnityEngine;

/// <summary>
/// On "Camera": the current objective's door and its arrow image, set by
/// GameControllerScript.SetRadarWayPoint.
/// </summary>
public class ArrowDoorScript : MonoBehaviour {
	public Renderer targetFunalDoor;
	public Renderer targetArrowImage;
}

using UnityEngine;

/// <summary>
/// On the drive twin of a stealable car; the door opens while the driver is dragged out.
/// </summary>
public class CarPlayerScript : MonoBehaviour {
	public GameObject door;
}

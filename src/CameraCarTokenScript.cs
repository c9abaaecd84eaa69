using UnityEngine;

public class CameraCarTokenScript : MonoBehaviour {
	// The car being driven; PlayerScript.SitInCar sets it.
	public static Transform tokenTransform;
}

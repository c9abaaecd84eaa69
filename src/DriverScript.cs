using UnityEngine;

/// <summary>
/// The driver seated in a car.
/// </summary>
public class DriverScript : MonoBehaviour {

	public void DragFromCar () {
		GetComponent<Animator> ().SetTrigger ("DragFromCar");
	}
}

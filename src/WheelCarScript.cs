/*
 * Spins a car wheel about its local X axis and sets its steering angle from turn codes.
 */
using UnityEngine;
using System.Collections;

public class WheelCarScript : MonoBehaviour {
	public  bool _IsFrontWheel;
	public  float _Speed = 1000f;

	private void Update () {
		transform.Rotate (_Speed * Time.deltaTime, 0, 0);
	}

	//method for Direct On Board
	public void TurnLeftRightWheel (int direction) {
		// Code 1 steers to -25 degrees, 2 steers to +25, 0 straightens after 0.5 s, and other
		// codes do nothing. Setting the rotation also resets the built-up spin angle to zero.
		if (direction == 0) {
			StartCoroutine (TurnWheels ());
		} else if (direction == 1) {
			transform.localRotation = Quaternion.Euler (0, -25, 0);
		} else if (direction == 2) {
			transform.localRotation = Quaternion.Euler (0, 25, 0);
		}
	}

	public IEnumerator TurnWheels () {
		yield return new WaitForSeconds (0.5f);
		transform.localRotation = Quaternion.Euler (0, 0, 0);
	}
}

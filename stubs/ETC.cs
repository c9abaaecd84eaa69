// Stand-in for the touch-controls asset (ETCJoystick, ETCTouchPad): plain scripts with the fields the
// game sets. The example plays the joystick's part: it calls PlayerScript and moves what the enabled
// joystick drives at its tmSpeed.
using UnityEngine;

public class ETCJoystick : MonoBehaviour {
	public bool activated = true;
	public float tmSpeed = 6;
}

public class ETCTouchPad : MonoBehaviour {
}

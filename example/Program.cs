// The start: plays the Unity player's part. It builds the scene, runs the frames and reads typed
// commands, one a line, for the player's taps (the list is in README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	static readonly string[] Icons = { "StateIconPistol", "StateIconHand", "CarIcon", "Strike", "Shoot" };

	static PlayerScript Player { get { return GameObject.Find ("MAX").GetComponent<PlayerScript> (); } }

	public static void Main () {
		Host.Start (GameScene.Build, 0);
		Host.Frame ();
		string _line;
		while (!Host.quitCalled && (_line = Console.ReadLine ()) != null) {
			string[] _words = _line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (_words.Length == 0) {
				continue;
			}
			try {
				Command (_words);
			} catch (Exception e) {
				Console.WriteLine (_words [0] + ": " + e.Message);
			}
		}
		// End of input presses Exit too, so the game saves.
		if (!Host.quitCalled) {
			Player.ExitApp ();
		}
	}

	static float Number (string text) {
		return float.Parse (text, CultureInfo.InvariantCulture);
	}

	// One typed command, as its words; public so the tests play the same way.
	public static void Command (string[] words) {
		PlayerScript _player = Player;
		switch (words [0]) {
		case "wait": Host.Run (Number (words [1])); break;
		case "move": Move (Number (words [1]), Number (words [2]), Number (words [3])); break;
		case "jab": _player.StartJabAnimation (); break;
		case "pistol": _player.SetPistol (); break;
		case "shoot": _player.ShootPistol (); break;
		case "car": _player.SitInCar (); break;
		case "gas": _player.StartDrive (); break;
		case "brake": _player.StopDrive (); break;
		case "cars": _player.SwithCars (); break;
		case "touch": Contact (words, Host.Touch); break;
		case "leave": Contact (words, Host.Leave); break;
		case "show": Show (_player); break;
		case "exit": _player.ExitApp (); break;
		default: Console.WriteLine ("unknown command: " + words [0]); break;
		}
	}

	static void Contact (string[] words, Action<GameObject, GameObject> contact) {
		GameObject _a = GameObject.Find (words [1]), _b = GameObject.Find (words [2]);
		if (_a == null || _b == null) {
			Console.WriteLine ("no active object named " + (_a == null ? words [1] : words [2]));
			return;
		}
		contact (_a, _b);
	}

	// Each frame the enabled joystick drives: on foot MovingByJoyStick and MAX moves, in a car the
	// token car moves, each at the joystick's tmSpeed times the stick's deflection. Letting go on foot stops.
	static void Move (float x, float z, float seconds) {
		Vector3 _way = new Vector3 (x, 0, z);
		if (_way.magnitude > 1) {
			_way = _way.normalized;
		}
		bool _onFoot = false;
		for (int i = 0; i < Math.Round (seconds / Host.FrameTime); i++) {
			PlayerScript _player = Player;
			ETCJoystick _stick = new[] { _player.joystickScript, _player.joystickShootScript, _player.joystickCarScript }.FirstOrDefault (j => j.isActiveAndEnabled);
			_onFoot = _stick != null && _stick != _player.joystickCarScript;
			if (_onFoot) {
				_player.MovingByJoyStick (new Vector2 (x, z));
			}
			Transform _driven = _onFoot ? _player.transform : CameraCarTokenScript.tokenTransform;
			if (_stick != null && _driven) {
				_driven.position = _driven.position + _way * _stick.tmSpeed * Host.FrameTime;
			}
			Host.Frame ();
		}
		if (_onFoot && !PlayerScript._IsCarControll) {
			Player.StartStopAnimation ();
		}
	}

	static void Show (PlayerScript player) {
		Renderer _door = GameObject.Find ("Camera").GetComponent<ArrowDoorScript> ().targetFunalDoor;
		Console.WriteLine ("time {0}  money {1}  bullets {2}{3}  health {4}  stars {5}  level {6}  objective {7}",
			player.currentTimeText.text, player.currentMoneyText.text, player.bulletText.text,
			player.bulletText.enabled ? "" : " (hidden)", PlayerScript.currentHealth, PlayerScript._CurrentStar,
			GameControllerScript.LevelNumber, _door ? _door.name : "none");
		string[] _icons = player.canvasControl.GetComponentsInChildren<Image> (true)
			.Where (i => Icons.Contains (i.name) && i.gameObject.activeInHierarchy).Select (i => i.name).ToArray ();
		Console.WriteLine ("MAX {0}  animation {1}  icons {2}  {3}", player.transform.position, player.animControll.lastTrigger,
			string.Join (" ", _icons), PlayerScript._IsCarControll ? "in a car at " + CameraCarTokenScript.tokenTransform.position : "on foot");
	}
}

// The example's scene, for every build index: only what the game's scripts look up or are handed,
// with the components and inspector values their code reads. No art: a placeholder is an empty object.
using UnityEngine;
using UnityEngine.UI;

public static class GameScene {

	public static GameObject Make (string name, GameObject parent = null, float x = 0, float z = 0, string tag = "Untagged") {
		GameObject _object = new GameObject (name) { tag = tag };
		if (parent != null) {
			_object.transform.parent = parent.transform;
		}
		_object.transform.position = new Vector3 (x, 0, z);
		return _object;
	}

	static T Add<T> (GameObject target) where T : Component, new () {
		return target.AddComponent<T> ();
	}

	static void AddSounds (GameObject target, int count) {
		for (int i = 0; i < count; i++) {
			Add<AudioSource> (target);
		}
	}

	static GameObject Waypoint (string name, GameObject line, float x, float z) {
		GameObject _point = Make (name, line, x, z, "PeopleWayPoint");
		Add<WayPointCarScript> (_point);
		Add<SphereCollider> (_point);
		return _point;
	}

	public static void Build (int buildIndex) {
		GameControllerScript _gameController = Add<GameControllerScript> (Make ("GameController"));

		GameObject _max = Make ("MAX", null, 0, 0, "Player");
		PlayerScript _player = Add<PlayerScript> (_max);
		RadarCarScript _radarCar = Add<RadarCarScript> (_max);
		_player.animControll = Add<Animator> (_max);
		Add<SphereCollider> (_max);
		Add<BoxCollider> (_max);
		Add<CapsuleCollider> (_max);
		Add<Rigidbody> (_max);
		Add<NavMeshAgent> (_max).enabled = false;
		AddSounds (_max, 10);
		Add<ParticleSystem> (Make ("Blood", _max));
		Add<SkinnedMeshRenderer> (Make ("Body", _max));
		// The radar markers' prefab: an empty placeholder, out of the way.
		GameObject _radarMarker = Make ("RadarMarker", null, 0, -500);
		RadarScript _radar = Add<RadarScript> (Make ("Radar", _max));
		_radar.radarPrefab = _radarMarker;
		_radar.switchDistance = 10;
		_radar.helpTransform = Make ("RadarHelper", _max).transform;
		_player.pistol = Make ("Pistol", _max);
		_player.pistolAim = Make ("PistolAim", _max);
		_player.bullet = Make ("Bullet", _max, 0, 1, "BulletPlayer");
		Add<Rigidbody> (_player.bullet);
		Add<SphereCollider> (_player.bullet);
		_player.bulletPosition = Make ("BulletPosition", _max, 0, 1);
		_gameController.player = _max;
		Make ("CarRadarPoint");

		GameObject _camera = Make ("Camera", null, 0, -10);
		Add<Camera> (_camera);
		Add<ArrowDoorScript> (_camera);
		Make ("WaypointTargetObject", null, 0, -5);
		GameObject _radarCarCamera = Make ("RadarCarCamera", _max);
		Add<Camera> (_radarCarCamera);
		_radarCar.radarPrefab = _radarMarker;
		_radarCar.switchDistance = 10;
		_radarCar.helpTransform = Make ("RadarCarHelper", _max).transform;
		_radarCar.cameraRadar = _radarCarCamera;
		_player.radarCarCamera = Make ("RadarCarDisplay");

		GameObject _controls = Make ("Controls");
		_player.canvasControl = _controls;
		_player.joystickScript = Control<ETCJoystick> ("JoystickMove", _controls, "PersonControl");
		_player.joystickCarScript = Control<ETCJoystick> ("JoystickCar", _controls, "CarControl");
		_player.joystickCarScript.tmSpeed = 10;
		_player.joystickShootScript = Control<ETCJoystick> ("JoystickShoot", _controls, "PersonControl");
		_player.touchPadShootScript = Control<ETCTouchPad> ("TouchPadShoot", _controls, "PersonControl");
		_player.touchPadShootScript.enabled = false;
		foreach (string _icon in new[] { "StateIconPistol", "StateIconHand", "CarIcon", "Strike", "Shoot" }) {
			Add<Image> (Make (_icon, _controls));
		}

		_player.currentMoneyText = Add<Text> (Make ("MoneyText"));
		_player.currentTimeText = Add<Text> (Make ("TimeText"));
		_player.bulletText = Add<Text> (Make ("BulletText"));
		_player.healthSlider = Add<Slider> (Make ("HealthSlider"));
		_player.sliderRun = Add<Image> (Make ("RunEnergy"));
		_player.stars = Make ("Stars");
		for (int i = 1; i <= 5; i++) {
			Add<Image> (Make ("Star" + i, _player.stars));
		}

		for (int i = 1; i <= 9; i++) {
			Make ("WayPtn" + i, null, 20 * i, 60);
			Add<Renderer> (Make ("ArrowFinalDoor" + i, null, 20 * i, 62, "ExitDoor"));
			Add<Renderer> (Make ("ArrowImage" + i, null, 20 * i, 64));
		}
		Make ("DollarsPackWayPoint", null, 10, 60);

		GameObject _people = Make ("People");
		GameObject _line = Make ("PeopleLine", _people, 30, 20);
		Waypoint ("PeoplePoint1", _line, 30, 20);
		Waypoint ("PeoplePoint2", _line, 30, 30);
		Waypoint ("PeoplePoint3", _line, 30, 40);
		WalkinPersonScript _gang = Person ("Gang", _people, 30, 10, _line);
		Add<SphereCollider> (_gang.gameObject);
		_gang.moneyPack = Make ("MoneyPack", null, 30, 10);
		WalkinPersonScript _police = Person ("Police", _people, -30, 10, _line);
		_police.isPoliceMan = true;
		PoliceWalkScript _policeWalk = Add<PoliceWalkScript> (_police.gameObject);
		_policeWalk.enabled = false;
		_policeWalk.pistol = Make ("PolicePistol", _police.gameObject, -30, 10);
		_policeWalk.bullet = Make ("PoliceBullet", _police.gameObject, -30, 10.5f, "BulletPolice");
		Add<Rigidbody> (_policeWalk.bullet);
		Add<SphereCollider> (_policeWalk.bullet);
		_policeWalk.bulletPosition = Make ("PoliceBulletPosition", _police.gameObject, -30, 10.5f);
		_policeWalk.bulletMag = Make ("Magazine", null, -30, 10, "BulletMag");
		Add<BoxCollider> (_policeWalk.bulletMag);
		_policeWalk.bulletsMagCount = 1;
		_policeWalk.bulletMag.SetActive (false);

		GameObject _prisoner = Make ("Prisoner", null, -20, -30);
		PrisonFriendScript _prisonFriend = Add<PrisonFriendScript> (_prisoner);
		Add<Animator> (_prisoner);
		Add<NavMeshAgent> (_prisoner);
		Add<AudioSource> (_prisoner);
		Add<BoxCollider> (_prisoner);
		GameObject _prisonLine = Make ("PrisonLine", null, -20, -40);
		Waypoint ("PrisonPoint1", _prisonLine, -20, -40);
		Waypoint ("PrisonPoint2", _prisonLine, -20, -50);
		_prisonFriend.lineList = new[] { _prisonLine };
		_prisonFriend.prisonDoor = Make ("PrisonDoor", null, -20, -28);
		_prisonFriend.numberWayPoint = 40;

		GameObject _cars = Make ("Cars");
		_player.cars = _cars;
		GameObject _carsZone = Make ("CarsZone1", _cars);
		GameObject _stealPair = Make ("StealCar", _carsZone, 10, 0);
		GameObject _taxi = Make ("TaxiNav", _stealPair, 10, 0, "CarRadarPoint");
		CarScript _taxiScript = Add<CarScript> (_taxi);
		Add<BoxCollider> (_taxi);
		_taxiScript._CanBeGanged = true;
		_taxiScript._PointExitCar = Make ("ExitPoint", _taxi, 8, 0);
		_taxiScript.wayPointToSeatCarList = new Transform[5];
		for (int i = 0; i < 5; i++) {
			_taxiScript.wayPointToSeatCarList [i] = Make ("SeatPoint" + i, _taxi, 8.5f, -2 + i).transform;
		}
		Driver ("Driver", _taxi);
		Add<WheelCarScript> (Make ("Wheel", _taxi, 9, 1))._IsFrontWheel = true;
		Add<WheelCarScript> (Make ("WheelBack", _taxi, 11, 1));
		GameObject _playerCar = Make ("PlayerCar", _stealPair, 10, 0, "Player");
		Add<CarPlayerScript> (_playerCar).door = Make ("CarDoor", _playerCar, 9, 0);
		_playerCar.GetComponent<CarPlayerScript> ().door.SetActive (false);
		Add<Rigidbody> (_playerCar);
		Add<BoxCollider> (_playerCar);
		Driver ("DriverInCar", _playerCar);
		_playerCar.SetActive (false);
		PoliceCar ("PoliceCar", _carsZone, -40, -10);
		GameObject _policeCarExtra = PoliceCar ("PoliceCarExtra", _cars, -60, -10);
		_policeCarExtra.tag = "PoliceCarZone";
		_policeCarExtra.SetActive (false);
		_player.policeCarAdditional = new[] { _policeCarExtra };

		GameObject _zones = Make ("Zones");
		_player.zones = _zones;
		ZoneEnterScript _zone = Add<ZoneEnterScript> (Make ("Zone1", _zones, 0, 20));
		Add<BoxCollider> (_zone.gameObject);
		_zone._zoneNumber = 1;
		_zone._list = new[] { _carsZone, _policeCarExtra, _people };

		GameObject _wall = Make ("Wall", null, 0, 200);
		_wall.layer = LayerMask.NameToLayer ("Building");
		Add<BoxCollider> (_wall).size = new Vector3 (20, 10, 1);
	}

	static T Control<T> (string name, GameObject controls, string tag) where T : Component, new () {
		GameObject _control = Make (name, controls);
		Add<Image> (_control).gameObject.tag = tag;
		return Add<T> (_control);
	}

	static void Driver (string name, GameObject car) {
		GameObject _driver = Make (name, car, 10, 0);
		Add<Animator> (_driver);
		Add<DriverScript> (_driver);
	}

	static WalkinPersonScript Person (string name, GameObject people, float x, float z, GameObject line) {
		GameObject _person = Make (name, people, x, z, "Enemy");
		WalkinPersonScript _walker = Add<WalkinPersonScript> (_person);
		_walker.lineList = new[] { line };
		Add<Animator> (_person);
		Add<NavMeshAgent> (_person);
		Add<BoxCollider> (_person);
		Add<Rigidbody> (_person);
		AddSounds (_person, 2);
		Add<ParticleSystem> (Make (name + "Blood", _person, x, z));
		return _walker;
	}

	static GameObject PoliceCar (string name, GameObject cars, float x, float z) {
		GameObject _car = Make (name, cars, x, z);
		Add<CarScript> (_car)._IsPoliceCar = true;
		Add<NavMeshAgent> (_car).speed = 8;
		Add<BoxCollider> (_car);
		return _car;
	}
}

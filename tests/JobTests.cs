/*
 * Runs one scenario for each job through the game. Each test launches scene 0, either fresh or
 * from the single saved record that Launch(Character) writes, then drives it with text commands,
 * direct script calls and waits for frames, and checks texts, animation triggers, found objects
 * and the game's static state. The base class resets those statics before each test and fails it
 * in Dispose if any script error was logged.
 */
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One short test a job of ../shared/jobs.md, from the job's start.
public class JobTests : GameTest {

	[Fact]
	public void NewGameStartsAtLevelOneWithTheFirstObjective () {
		Launch ();
		Do ("wait 0.3");
		PlayerScript _player = Player;
		// A fresh launch starts with no money and a zero clock. The pistol is full at 8 rounds,
		// but its counter stays hidden until the pistol is drawn (see
		// PistolDrawsShootsAndPutsAway), and the hand icon shows as the active state.
		Assert.Equal ("$ 0", _player.currentMoneyText.text);
		Assert.Equal ("00:00", _player.currentTimeText.text);
		Assert.Equal ("8", _player.bulletText.text);
		Assert.False (_player.bulletText.enabled);
		Assert.NotNull (Find ("StateIconHand"));
		Assert.Null (Find ("StateIconPistol"));
		Assert.False (_player.stars.activeSelf);
		// The ad types set up at launch and the one ad shown at start are compared as raw numbers;
		// AdShowsOnceEachWholeMinute shows how the shown list grows.
		Assert.Equal (133, Appodeal.adTypes);
		Assert.Equal (new[] { 8 }, Appodeal.shownAdTypes);
		// At level one the radar's objective point sits on WayPtn1 and the arrow aims at the first
		// door, the only object tagged ExitDoor; on later street levels ObjectiveRuleTests finds
		// nine.
		Assert.Equal (Find ("WayPtn1").transform.position, Find ("CarRadarPoint").transform.position);
		ArrowDoorScript _arrow = Find ("Camera").GetComponent<ArrowDoorScript> ();
		Assert.Equal ("ArrowFinalDoor1", _arrow.targetFunalDoor.name);
		Assert.Equal ("ArrowImage1", _arrow.targetArrowImage.name);
		Assert.Single (GameObject.FindGameObjectsWithTag ("ExitDoor"));
	}

	[Fact]
	public void ExitSavesOneRecordOnQuit () {
		Launch ();
		// A second of movement takes MAX past x 5. Exit both calls quit and writes one record
		// whose _additionalTime holds the play time so far, about 1.02 s here.
		Do ("move 1 0 1", "exit");
		Assert.True (Host.quitCalled);
		Character _saved = LastSave ();
		Assert.Equal (1, _saved._levelNumber);
		Assert.False (_saved._IsFirstStartScene);
		Assert.True (_saved._x > 5);
		Assert.Equal (1.02f, _saved._additionalTime, 2);
		// A save reloaded by a scene change in the same run counts its seconds once: the second
		// before and 20 in this run.
		Launch ();
		Do ("wait 10");
		Find ("GameController").GetComponent<GameControllerScript> ().SaveGame (false);
		UnityEngine.SceneManagement.SceneManager.LoadScene (0);
		Do ("wait 10", "exit");
		// Here that is about 1 s from the first save plus 10 s on each side of the scene change;
		// counting the 10 s before the change twice would give about 31.
		Assert.Equal (21, LastSave ()._additionalTime, 1);
	}

	[Fact]
	public void NextStartRestoresTheSave () {
		Launch (new Character { _levelNumber = 3, _moneyCount = 50, _bulletCount = 3, _health = 70, _currentStar = 2,
			_additionalTime = 120, _isOffice1MoneyTaken = true, _x = 5, _z = 7 });
		Do ("wait 5.3");
		Assert.Equal (3, GameControllerScript.LevelNumber);
		Assert.Equal ("$ 50", Player.currentMoneyText.text);
		Assert.Equal (3, PlayerScript.currentBullets);
		// Health maps onto the slider as a fraction of 100, so 70 reads 0.7.
		Assert.Equal (0.7f, Player.healthSlider.value, 3);
		Assert.Equal (2, Player.stars.GetComponentsInChildren<Image> ().Count (i => i.color.Equals (Color.yellow)));
		// The 120 saved seconds plus the 5.3 s waited make about 125 s, shown as minutes and whole
		// seconds: 02:05.
		Assert.Equal ("02:05", Player.currentTimeText.text);
		Assert.True (GameControllerScript._isOffice1MoneyTaken);
		// The position comes back from _x and _z with y 0, unlike a first start, which places MAX
		// by a waypoint (see FirstStartOnAStreetLevelStandsByItsWaypoint).
		Assert.Equal (new Vector3 (5, 0, 7), Player.transform.position);
	}

	[Fact]
	public void DeathByJabEndsTheGameAndStartsOver () {
		Launch ();
		// An enemy jab takes 10 health (see JabHitsAndEnemyJabHurts), so with 5 the next one is
		// fatal.
		PlayerScript.currentHealth = 5;
		GameObject _max = Find ("MAX");
		// Placed 1.5 units from MAX, the gang member starts its jab on its own; the test waits for
		// its jab sphere before letting it touch MAX.
		Find ("Gang").transform.position = new Vector3 (1.5f, 0, 0);
		RunUntil (() => Find ("Gang").GetComponent<SphereCollider> ().enabled, 3);
		Do ("touch MAX Gang", "wait 0.2");
		Assert.Equal ("Dead", Animation ("MAX"));
		// The game-over flag is saved at the moment of death, before the restart.
		Assert.True (LastSave ()._isGameOver);
		Do ("wait 3.5");
		// _max still refers to the first MAX. After 3.5 s that object has been destroyed, so it
		// tests false, and the fresh start is back at level 1 with full health.
		Assert.False (_max);
		Assert.Equal (1, GameControllerScript.LevelNumber);
		Assert.Equal (100, PlayerScript.currentHealth);
		Assert.False (GameControllerScript.IsGameOver);
	}

	[Fact]
	public void OfficeLevelHidesTheTakenMoneyPack () {
		Launch (new Character { _levelNumber = 2, _isOffice1MoneyTaken = true });
		Do ("wait 0.1");
		// Level 2 is an office level and loads build index 1. Its money was already taken, so the
		// money pack's waypoint is absent and the radar points at WayPtn2 instead.
		Assert.Equal (1, UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);
		Assert.Null (Find ("DollarsPackWayPoint"));
		Assert.Equal (Find ("WayPtn2").transform.position, Find ("CarRadarPoint").transform.position);
	}

	[Fact]
	public void JoystickWalksRunsAndStops () {
		Launch ();
		// A 0.5 s move at 0.3 of the stick along x ends 0.9 units out, which fits the tmSpeed of 6
		// that PlayerRuleTests reads at full energy. Once the stick is released, MAX is idle
		// again.
		Do ("move 0.3 0 0.5");
		Assert.Equal ("Idle", Animation ("MAX"));
		Assert.Equal (0.9f, Player.transform.position.x, 3);
		// Called directly, the animation follows the stick value: 0.3 walks and 1 runs.
		Player.MovingByJoyStick (new Vector2 (0.3f, 0));
		Assert.Equal ("Walk", Animation ("MAX"));
		Player.MovingByJoyStick (new Vector2 (1, 0));
		Assert.Equal ("Run", Animation ("MAX"));
		Do ("move 1 0 3");
		// Three seconds of running use energy, shown as sliderRun's fill. The clock then reads
		// 00:03 after about 3.5 s of play, so seconds are cut, not rounded.
		Assert.True (Player.sliderRun.fillAmount > 0.05f);
		Assert.Equal ("00:03", Player.currentTimeText.text);
	}

	[Fact]
	public void JabHitsAndEnemyJabHurts () {
		Launch ();
		// After one jab lands, the gang member bleeds and squares up but lives; FightRuleTests
		// shows that the third jab kills.
		JabHits ("Gang");
		Assert.Equal ("ReadyFight", Animation ("Gang"));
		Assert.True (Find ("GangBlood").GetComponent<ParticleSystem> ().isPlaying);
		Assert.False (Find ("Gang").GetComponent<WalkinPersonScript> ().isDead);
		// Enabling the gang member's jab sphere by hand stands in for its own jab, so its touch on
		// MAX counts as a hit of 10.
		Find ("Gang").GetComponent<SphereCollider> ().enabled = true;
		Do ("touch MAX Gang", "wait 0.2");
		Assert.Equal (90, PlayerScript.currentHealth);
		Assert.Equal ("TakeJab", Animation ("MAX"));
	}

	[Fact]
	public void PistolDrawsShootsAndPutsAway () {
		Launch ();
		// Drawing the pistol swaps the hand icon for the pistol icon, hides the car icon, shows
		// the round counter and hands control from the move joystick to the shoot joystick.
		// Drawing again puts the pistol away.
		Do ("pistol");
		Assert.NotNull (Find ("StateIconPistol"));
		Assert.Null (Find ("CarIcon"));
		Assert.True (Player.bulletText.enabled);
		Assert.False (Player.joystickScript.enabled);
		Assert.True (Player.joystickShootScript.enabled);
		Do ("shoot");
		Assert.True (Find ("Bullet").activeSelf);
		// Within 0.4 s the bullet is gone and the counter has dropped from 8 to 7.
		Do ("wait 0.4");
		Assert.Equal ("7", Player.bulletText.text);
		Assert.Null (Find ("Bullet"));
		Do ("pistol");
		Assert.NotNull (Find ("StateIconHand"));
		Assert.Null (Find ("PistolAim"));
	}

	[Fact]
	public void StolenCarWithDriverIsDrivenAndLeft () {
		Launch ();
		// During the theft the driver is dragged out, the camera token follows PlayerCar, and
		// TaxiNav and DriverInCar leave the scene.
		StealCar ();
		Assert.Equal ("DragFromCar", Find ("PlayerCar").GetComponentInChildren<DriverScript> (true).GetComponent<Animator> ().lastTrigger);
		Assert.Equal ("PlayerCar", CameraCarTokenScript.tokenTransform.name);
		Assert.Null (Find ("TaxiNav"));
		Assert.Null (Find ("DriverInCar"));
		// MAX's own collider stays off while he drives.
		Assert.False (Find ("MAX").GetComponent<BoxCollider> ().enabled);
		Do ("move 1 0 1", "gas");
		Assert.Equal (0.00001f, Find ("PlayerCar").GetComponent<Rigidbody> ().drag);
		// Pressing car again after 3 s sets MAX down at ExitPoint. TaxiNav is back in the scene at
		// x 20 without its driver, and the theft has left two stars.
		Do ("wait 3", "car");
		Assert.False (PlayerScript._IsCarControll);
		Assert.Equal (Find ("ExitPoint").transform.position, Player.transform.position);
		Assert.Equal (20, Find ("TaxiNav").transform.position.x, 3);
		Assert.Null (Find ("Driver"));
		Assert.Equal (2, PlayerScript._CurrentStar);
	}

	[Fact]
	public void ChaseSetsTheZoneShootingAndTwoStars () {
		Launch ();
		StealCar ();
		// Six seconds after the theft the chase is on: the player's second AudioSource plays, the
		// police car and the gang member are both in the shooting zone, and two star images are
		// yellow.
		Do ("wait 6");
		Assert.True (Sound (1).isPlaying);
		Assert.True (Find ("PoliceCar").GetComponent<CarScript> ().isInShootingZone);
		Assert.True (Find ("Gang").GetComponent<WalkinPersonScript> ().isInShootingZone);
		Assert.Equal (2, PlayerScript._CurrentStar);
		Assert.Equal (2, Player.stars.GetComponentsInChildren<Image> ().Count (i => i.color.Equals (Color.yellow)));
	}

	[Fact]
	public void ZoneSwitchesItsPartsOnAndOff () {
		Launch ();
		// Entering Zone1 makes it the player's zone and gives both the gang member and the taxi
		// zone number 1. Leaving switches off the People and StealCar groups but keeps the police
		// car.
		Do ("touch MAX Zone1");
		Assert.Equal (1, ZoneEnterScript._ZonePlayerCurrentNumber);
		Assert.Equal (1, Find ("Gang").GetComponent<WalkinPersonScript> ()._ZoneNumber);
		Assert.Equal (1, Find ("TaxiNav").GetComponent<CarScript> ()._ZoneNumber);
		Do ("leave MAX Zone1");
		Assert.Null (Find ("People"));
		Assert.Null (Find ("StealCar"));
		Assert.NotNull (Find ("PoliceCar"));
	}

	[Fact]
	public void GangMemberPatrolsItsLine () {
		Launch ();
		WalkinPersonScript _gang = Find ("Gang").GetComponent<WalkinPersonScript> ();
		// Four seconds are enough for the gang member to reach PeoplePoint1. Touching that point
		// advances currentPoint to 2, and a second later it is on its way, with z between 22.5 and
		// 24.
		Do ("wait 4");
		Assert.Equal (Find ("PeoplePoint1").transform.position, _gang.transform.position);
		Do ("touch Gang PeoplePoint1", "wait 1");
		Assert.Equal (2, _gang.currentPoint);
		Assert.InRange (_gang.transform.position.z, 22.5f, 24);
	}

	[Fact]
	public void PoliceOnFootChasesAndShoots () {
		Launch ();
		// A jab turns the walking officer into a chasing one, switching WalkinPersonScript off and
		// PoliceWalkScript on. It then shoots within 5 s from less than 25 units, and its bullet
		// takes 10 health, like a jab.
		JabHits ("Police");
		Assert.True (Find ("Police").GetComponent<PoliceWalkScript> ().enabled);
		Assert.False (Find ("Police").GetComponent<WalkinPersonScript> ().enabled);
		RunUntil (() => Find ("PoliceBullet") != null, 5);
		Assert.Equal ("Shoot", Animation ("Police"));
		Assert.True (Vector3.Distance (Find ("Police").transform.position, Player.transform.position) < 25);
		Do ("touch MAX PoliceBullet", "wait 0.1");
		Assert.Equal (90, PlayerScript.currentHealth);
	}

	[Fact]
	public void PrisonerIsFreedAndWalksAway () {
		Launch ();
		// Standing at (-20, 0, -20) is close enough for the prisoner to wave.
		Player.transform.position = new Vector3 (-20, 0, -20);
		Do ("wait 0.3");
		Assert.Equal ("WaveHand", Animation ("Prisoner"));
		// The touch frees him by removing PrisonDoor. Then 1.1 s later there are three stars and
		// the prison job counts as done, and 3 s after that the police are chasing on foot.
		Do ("touch MAX Prisoner");
		Assert.Null (Find ("PrisonDoor"));
		Do ("wait 1.1");
		Assert.Equal (3, PlayerScript._CurrentStar);
		Assert.True (GameControllerScript._isPoliceOffice1PrisonTaken);
		Do ("wait 3");
		Assert.True (Find ("Police").GetComponent<PoliceWalkScript> ().enabled);
		// Reaching both prison points in order takes the prisoner out of the scene.
		Do ("touch Prisoner PrisonPoint1", "touch Prisoner PrisonPoint2");
		Assert.Null (Find ("Prisoner"));
	}

	[Fact]
	public void RadarMarksTheObjectiveAndTheCars () {
		Launch ();
		Do ("wait 0.1");
		// The objective marker is placed 10 units from the radar toward WayPtn1, on the Radar
		// layer. Each car's last child is its marker, on the RadarCar layer.
		GameObject _marker = Find ("CarRadarPoint").transform.GetChild (0).gameObject;
		Vector3 _toObjective = (Find ("WayPtn1").transform.position - Find ("Radar").transform.position).normalized;
		Assert.Equal (0, Vector3.Distance (Find ("Radar").transform.position + _toObjective * 10, _marker.transform.position), 3);
		Assert.Equal (LayerMask.NameToLayer ("Radar"), _marker.layer);
		Assert.Equal (LayerMask.NameToLayer ("RadarCar"), Find ("TaxiNav").transform.GetChild (Find ("TaxiNav").transform.childCount - 1).gameObject.layer);
		Assert.Equal (-29.2f, Find ("RadarCarCamera").transform.localPosition.z, 1);
		// A null entry gets no marker and moves no other marker off its object.
		RadarScript.trackedObjects.Insert (0, null);
		Find ("Radar").GetComponent<RadarScript> ().createRadarObjects ();
		RadarCarScript.trackedObjects.Insert (0, null);
		Find ("MAX").GetComponent<RadarCarScript> ().createRadarObjects ();
		Do ("wait 0.1");
		_marker = Find ("CarRadarPoint").transform.GetChild (0).gameObject;
		Assert.Equal (0, Vector3.Distance (Find ("Radar").transform.position + _toObjective * 10, _marker.transform.position), 3);
		// The car marker sits 10 units from MAX toward the taxi, so the car radar is centred on
		// MAX rather than on the Radar object.
		Vector3 _toCar = (Find ("TaxiNav").transform.position - Find ("MAX").transform.position).normalized;
		Assert.Equal (0, Vector3.Distance (Find ("MAX").transform.position + _toCar * 10, Find ("TaxiNav").transform.GetChild (Find ("TaxiNav").transform.childCount - 1).position), 3);
	}

	[Fact]
	public void WheelsSpinAndTurn () {
		Launch ();
		WheelCarScript _wheel = Find ("Wheel").GetComponent<WheelCarScript> ();
		// A 0.02 s wait adds 20 degrees of spin about x.
		float _spin = _wheel.transform.localRotation.eulerAngles.x;
		Do ("wait 0.02");
		Assert.Equal (_spin + 20, _wheel.transform.localRotation.eulerAngles.x, 2);
		// Steering value 1 turns the wheel to 335, that is -25 in the 0 to 360 range eulerAngles
		// returns, and 2 turns it to +25. After 0, the wheel returns to no rotation within 0.5 s.
		_wheel.TurnLeftRightWheel (1);
		Assert.Equal (335, _wheel.transform.localRotation.eulerAngles.y, 2);
		_wheel.TurnLeftRightWheel (2);
		Assert.Equal (25, _wheel.transform.localRotation.eulerAngles.y, 2);
		_wheel.TurnLeftRightWheel (0);
		Do ("wait 0.5");
		Assert.Equal (Quaternion.identity, _wheel.transform.localRotation);
	}

	[Fact]
	public void ModelViewPlaysWalkPistolOnly () {
		Launch ();
		// A model is built by hand with PlayerDevelopScript, a disabled Animator, an Animation
		// component and a child holding PlayerScript. Within 0.1 s the view has turned on the
		// Animator to play WalkPistol and turned off both the Animation component and the child's
		// PlayerScript.
		GameObject _model = GameScene.Make ("Model");
		PlayerDevelopScript _view = _model.AddComponent<PlayerDevelopScript> ();
		_model.AddComponent<Animator> ().enabled = false;
		Animation _animation = _model.AddComponent<Animation> ();
		PlayerScript _child = GameScene.Make ("ModelPlayer", _model).AddComponent<PlayerScript> ();
		Do ("wait 0.1");
		Assert.Equal ("WalkPistol", Animation ("Model"));
		Assert.True (_model.GetComponent<Animator> ().enabled);
		Assert.False (_animation.enabled);
		Assert.False (_child.enabled);
	}

	[Fact]
	public void CarAccidentsHurtThePlayerAndTheGang () {
		Launch ();
		// A car hit takes 10 health, plays Slip and takes the joystick away for about 2 s. For the
		// gang member it also disables the collider for about 4 s, without killing it.
		Player.AccidentByCar ();
		Assert.Equal (90, PlayerScript.currentHealth);
		Assert.Equal ("Slip", Animation ("MAX"));
		Assert.False (Player.joystickScript.enabled);
		Do ("wait 2.1");
		Assert.True (Player.joystickScript.enabled);
		WalkinPersonScript _gang = Find ("Gang").GetComponent<WalkinPersonScript> ();
		_gang.AccidentByCar ();
		Assert.Equal ("Slip", Animation ("Gang"));
		Assert.False (_gang.GetComponent<BoxCollider> ().enabled);
		Do ("wait 4.1");
		Assert.True (_gang.GetComponent<BoxCollider> ().enabled);
		Assert.False (_gang.isDead);
	}

	[Fact]
	public void MoneyIsAddedToTheText () {
		Launch ();
		// Adding 100 to the starting 0 shows $ 100, and with true as the second argument the
		// player's ninth AudioSource plays.
		Player.UpdateTextMoney (100, true);
		Assert.Equal ("$ 100", Player.currentMoneyText.text);
		Assert.True (Sound (8).isPlaying);
	}
}

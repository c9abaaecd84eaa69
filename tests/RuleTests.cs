/*
 * Checks, case by case, the rules the jobs rest on: loading a save and failing to, where a start
 * puts the level and MAX, which exit doors stay and which one is the objective, running energy,
 * the fight stance, the ad timer, the empty pistol, kills and bodies, police shooting, the car
 * chase and zone switching. Every class uses GameTest's launch helpers and commands, and each
 * Theory row runs the same steps for another level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// The rules, branches and error paths the jobs rest on.
public class SaveRuleTests : GameTest {

	[Fact]
	public void SaveHoldingAForeignTypeFailsToLoad () {
		// The save file holds a List<Version> instead of the game's records, so the load at launch
		// fails. Its one SerializationException has to be removed from Host.errors, because
		// Dispose asserts that the list is empty.
		using (FileStream _file = File.Create (SavePath)) {
			new BinaryFormatter ().Serialize (_file, new List<Version> { new Version (1, 0) });
		}
		Launch ();
		Assert.IsType<SerializationException> (Assert.Single (Host.errors));
		Host.errors.Clear ();
	}

	[Theory]
	[InlineData (3, "WayPtn1")]
	[InlineData (5, "WayPtn3")]
	[InlineData (7, "WayPtn5")]
	public void FirstStartOnAStreetLevelStandsByItsWaypoint (int level, string waypoint) {
		// With _IsFirstStartScene set, the saved _x of 99 is ignored and MAX stands 5 units along
		// z from the level's waypoint. The rows pair level n with WayPtn n-2, so level 5 goes with
		// WayPtn3.
		Launch (new Character { _levelNumber = level, _IsFirstStartScene = true, _x = 99 });
		Assert.Equal (Find (waypoint).transform.position + new Vector3 (0, 0, 5), Player.transform.position);
	}

	[Theory]
	[InlineData (4, 2)]
	[InlineData (6, 3)]
	public void OfficeLevelSaveLoadsItsScene (int level, int scene) {
		// Office levels load build index level/2, so 6 loads scene 3 (and level 2 loads scene 1 in
		// JobTests). The level number and money carry over into that scene.
		Launch (new Character { _levelNumber = level, _moneyCount = 7 });
		Assert.Equal (scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);
		Assert.Equal (level, GameControllerScript.LevelNumber);
		Assert.Equal (7, PlayerScript.currentMoney);
	}

	[Fact]
	public void GameOverRecordStartsOverAtLevelOne () {
		// A record marked game over is not restored: level, money and position all start over, and
		// the flag itself is cleared.
		Launch (new Character { _levelNumber = 5, _moneyCount = 300, _isGameOver = true, _x = 40 });
		Assert.Equal (1, GameControllerScript.LevelNumber);
		Assert.Equal (0, PlayerScript.currentMoney);
		Assert.Equal (0, Player.transform.position.x);
		Assert.False (GameControllerScript.IsGameOver);
	}

	[Fact]
	public void DeathByCarOrBulletSavesTheGameOver () {
		Launch ();
		// With 5 health either a car hit or a police bullet is fatal. The second Launch restarts
		// the scene within the same test, and the bullet is switched on and touched directly
		// instead of being fired.
		PlayerScript.currentHealth = 5;
		Player.AccidentByCar ();
		Assert.Equal ("Dead", Animation ("MAX"));
		Assert.True (LastSave ()._isGameOver);
		Launch ();
		PlayerScript.currentHealth = 5;
		GameObject _bullet = Find ("Police").GetComponent<PoliceWalkScript> ().bullet;
		_bullet.SetActive (true);
		Host.Touch (Find ("MAX"), _bullet);
		Assert.Equal ("Dead", Animation ("MAX"));
		// Death also removes the on-screen Controls.
		Assert.Null (Find ("Controls"));
		Assert.True (LastSave ()._isGameOver);
	}
}

public class ObjectiveRuleTests : GameTest {

	[Theory]
	[InlineData (3, "ArrowFinalDoor3")]
	[InlineData (5, "ArrowFinalDoor5")]
	[InlineData (7, "ArrowFinalDoor7")]
	[InlineData (9, "ArrowFinalDoor9")]
	public void StreetLevelKeepsItsObjectiveUntilTheJobIsDone (int level, string door) {
		// Without the job's flag, a street level points at no door and keeps all nine ExitDoor
		// objects. With it, as at level 5 with _isOffice2MoneyTaken, the arrow targets the door
		// named for the level.
		Launch (new Character { _levelNumber = level });
		Do ("wait 0.1");
		Assert.Null (Find ("Camera").GetComponent<ArrowDoorScript> ().targetFunalDoor);
		Assert.Equal (9, GameObject.FindGameObjectsWithTag ("ExitDoor").Length);
		Launch (new Character { _levelNumber = level, _isOffice1MoneyTaken = level == 3, _isOffice2MoneyTaken = level == 5,
			_isOffice3MoneyTaken = level == 7, _isPoliceOffice1PrisonTaken = level == 9 });
		Do ("wait 0.1");
		Assert.Equal (door, Find ("Camera").GetComponent<ArrowDoorScript> ().targetFunalDoor.name);
	}

	[Fact]
	public void StreetLevelHidesTheDoorsOfFinishedJobs () {
		// With the three office jobs done, doors 1, 3 and 5 are gone, and the remaining six are
		// found in this order.
		Launch (new Character { _levelNumber = 9, _isOffice1MoneyTaken = true, _isOffice2MoneyTaken = true, _isOffice3MoneyTaken = true });
		Do ("wait 0.1");
		Assert.Equal (new[] { "ArrowFinalDoor2", "ArrowFinalDoor4", "ArrowFinalDoor6", "ArrowFinalDoor7", "ArrowFinalDoor8", "ArrowFinalDoor9" },
			GameObject.FindGameObjectsWithTag ("ExitDoor").Select (d => d.name));
	}
}

public class PlayerRuleTests : GameTest {

	[Fact]
	public void FullRunEnergyExhaustsThenRecovers () {
		Launch ();
		Player.MovingByJoyStick (new Vector2 (1, 0));
		// Running with the stick at full drains the energy until tmSpeed reaches 0, within 27 s.
		// While tmSpeed is 0, even a full move leaves MAX idle.
		RunUntil (() => Player.joystickScript.tmSpeed == 0, 27);
		Assert.Equal ("Idle", Animation ("MAX"));
		Do ("move 1 0 2");
		Assert.Equal ("Idle", Animation ("MAX"));
		// Recovery is gradual. After 0.6 s tmSpeed is 2, and a walk at 0.3 still shows Idle while
		// it lowers the fill. Ten seconds more bring tmSpeed back to 6.
		Do ("wait 0.6");
		Assert.Equal (2, Player.joystickScript.tmSpeed);
		float _energy = Player.sliderRun.fillAmount;
		Do ("move 0.3 0 1");
		Assert.Equal ("Idle", Animation ("MAX"));
		Assert.True (Player.sliderRun.fillAmount < _energy);
		Do ("wait 10");
		Assert.Equal (6, Player.joystickScript.tmSpeed);
	}

	[Fact]
	public void StoppingNearALiveWalkerTakesTheFightStance () {
		Launch ();
		// At 2.2 units a live gang member squares up, and MAX does the same when he stops near it.
		// At 4.2 units, after SetWalking, the gang member idles, so the stance range ends
		// somewhere between the two.
		Find ("Gang").transform.position = new Vector3 (2.2f, 0, 0);
		Do ("wait 0.3");
		Assert.Equal ("ReadyFight", Animation ("Gang"));
		Do ("move 0.3 0 0.1");
		Assert.Equal ("ReadyFight", Animation ("MAX"));
		Find ("Gang").transform.position = new Vector3 (4.2f, 0, 0);
		Find ("Gang").GetComponent<WalkinPersonScript> ().SetWalking ();
		Do ("wait 0.3");
		Assert.Equal ("Idle", Animation ("Gang"));
	}

	[Fact]
	public void AdShowsOnceEachWholeMinute () {
		Launch ();
		// Over 121 s the shown list gets the start ad and then one more for each whole minute, at
		// 60 s and at 120 s.
		Do ("wait 121");
		Assert.Equal (new[] { 8, 129, 129 }, AppodealAds.Unity.Api.Appodeal.shownAdTypes);
	}

	[Fact]
	public void EmptyPistolClicksAndStoppingAimsAgain () {
		Launch ();
		// With no rounds, shooting plays the player's fourth AudioSource and fires nothing. Moving
		// puts the pistol away, and 0.1 s after the stick stops MAX aims again.
		PlayerScript.currentBullets = 0;
		Do ("pistol", "shoot");
		Assert.True (Sound (3).isPlaying);
		Assert.Null (Find ("Bullet"));
		Do ("move 0 1 0.5");
		Assert.Null (Find ("Pistol"));
		Do ("wait 0.1");
		Assert.Equal ("Pistol", Animation ("MAX"));
		Assert.NotNull (Find ("Pistol"));
		Assert.NotNull (Find ("PistolAim"));
	}
}

public class FightRuleTests : GameTest {

	[Fact]
	public void ThirdJabKillsAndTheBodyComesBackWhenFar () {
		Launch ();
		// Touches are simulated, so MAX can be far away during the jabs. Two jabs wound and the
		// third kills, which earns one star and drops a MoneyPack. Within 20 s the body comes back
		// walking because MAX is far.
		Player.transform.position = new Vector3 (-60, 0, -60);
		JabHits ("Gang");
		JabHits ("Gang");
		Assert.False (Find ("Gang").GetComponent<WalkinPersonScript> ().isDead);
		JabHits ("Gang");
		Assert.True (Find ("Gang").GetComponent<WalkinPersonScript> ().isDead);
		Assert.Equal (1, PlayerScript._CurrentStar);
		Assert.NotNull (Find ("MoneyPack"));
		Do ("wait 20");
		Assert.False (Find ("Gang").GetComponent<WalkinPersonScript> ().isDead);
		Assert.Equal ("Walk", Animation ("Gang"));
	}

	[Fact]
	public void BodyLeftNearComesBackOnceThePlayerIsFarElseIsGoneAfterTwoMinutes () {
		Launch ();
		JabHits ("Gang");
		JabHits ("Gang");
		JabHits ("Gang");
		// Moving MAX away only after the kill still brings the body back within 20 s.
		Player.transform.position = new Vector3 (-60, 0, -60);
		Do ("wait 20");
		Assert.False (Find ("Gang").GetComponent<WalkinPersonScript> ().isDead);
		// A gang member with no blood effect takes the jabs too.
		Host.Start (GameScene.Build, 0);
		Find ("GangBlood").SetActive (false);
		Host.Frame ();
		JabHits ("Gang");
		Assert.Equal ("ReadyFight", Animation ("Gang"));
		JabHits ("Gang");
		JabHits ("Gang");
		// With MAX left near the body it does not come back, and 151 s later the gang member is
		// gone.
		Do ("wait 151");
		Assert.Null (Find ("Gang"));
	}

	[Fact]
	public void PoliceKilledByBulletDropsItsMagazineAndCallsMorePolice () {
		Launch ();
		JabHits ("Police");
		// After the jab the officer chases. A pistol shot touching it kills it, and its Magazine
		// raises the rounds from the 7 left to 28.
		Do ("pistol", "shoot", "touch Police Bullet");
		Assert.Equal ("Dead", Animation ("Police"));
		Do ("touch MAX Magazine");
		Assert.Equal (28, PlayerScript.currentBullets);
		// After 5.5 s more, the shooting trigger is set, the extra police car is in the scene and
		// in the shooting zone, and the stars reach three. After 40 s more the dead officer is
		// removed.
		Do ("wait 5.5");
		Assert.True (PoliceWalkScript._IsStartShootingTrigger);
		Assert.NotNull (Find ("PoliceCarExtra"));
		Assert.True (Find ("PoliceCarExtra").GetComponent<CarScript> ().isInShootingZone);
		Assert.Equal (3, PlayerScript._CurrentStar);
		Do ("wait 40");
		Assert.Null (Find ("Police"));
	}

	[Fact]
	public void BuildingBetweenPoliceAndMaxHoldsTheShot () {
		Launch ();
		// The wall at (-30, 0, 20) stands between the officer and MAX at (-30, 0, 30). The officer
		// keeps walking with its pistol, and once the wall is off it shoots within 0.5 s.
		Player.transform.position = new Vector3 (-30, 0, 30);
		Find ("Wall").transform.position = new Vector3 (-30, 0, 20);
		Find ("Police").GetComponent<WalkinPersonScript> ().SwitchToPoliceWithPistol ();
		Do ("wait 1");
		Assert.Equal ("PistolWalk", Animation ("Police"));
		Find ("Wall").SetActive (false);
		RunUntil (() => Animation ("Police") == "Shoot", 0.5f);
	}
}

public class CarAndZoneRuleTests : GameTest {

	[Fact]
	public void PoliceCarChasesThePlayerAndIsLaunchedBack () {
		Launch ();
		StealCar ();
		Do ("wait 6");
		GameObject _police = Find ("PoliceCar");
		// Once the chase has started, one second closes the gap by more than 7 units.
		float _distance = Vector3.Distance (_police.transform.position, Find ("PlayerCar").transform.position);
		Do ("wait 1");
		Assert.True (Vector3.Distance (_police.transform.position, Find ("PlayerCar").transform.position) < _distance - 7);
		// With the police car's agent off, leaving and retaking the taxi gives car control again,
		// and the agent is back on within 1.6 s.
		_police.GetComponent<NavMeshAgent> ().enabled = false;
		Do ("car", "touch MAX TaxiNav", "car");
		Assert.True (PlayerScript._IsCarControll);
		Do ("wait 1.6");
		Assert.True (_police.GetComponent<NavMeshAgent> ().enabled);
	}

	[Fact]
	public void CarButtonDoesNothingOnceThePlayerLeftTheCar () {
		Launch ();
		// The taxi is touched and then left before car is pressed, so there is no car control and
		// the taxi stays. The cars command then removes the Cars object.
		Do ("touch MAX TaxiNav", "leave MAX TaxiNav", "car", "wait 1");
		Assert.False (PlayerScript._IsCarControll);
		Assert.NotNull (Find ("TaxiNav"));
		Do ("cars");
		Assert.Null (Find ("Cars"));
	}

	[Fact]
	public void PoliceCarZoneWaitsForTheShooting () {
		Launch ();
		// Entering Zone1 alone does not bring out the extra police car, and the gang member stays.
		// Once the shooting trigger is set, entering again does bring it out.
		Do ("touch MAX Zone1");
		Assert.Null (Find ("PoliceCarExtra"));
		Assert.NotNull (Find ("Gang"));
		Do ("leave MAX Zone1");
		PoliceWalkScript._IsStartShootingTrigger = true;
		Do ("touch MAX Zone1");
		Assert.NotNull (Find ("PoliceCarExtra"));
	}

	[Fact]
	public void ReversedZoneSwitchesOffOnEnteringAndOnOnLeaving () {
		Launch ();
		// With _isForEnterSwitchOn false the zone works the other way round. Leaving makes it the
		// player's zone, and entering switches off People and stops the player's second
		// AudioSource, which is started by hand here.
		Find ("Zone1").GetComponent<ZoneEnterScript> ()._isForEnterSwitchOn = false;
		Sound (1).Play ();
		Do ("leave MAX Zone1");
		Assert.Equal (1, ZoneEnterScript._ZonePlayerCurrentNumber);
		Do ("touch MAX Zone1");
		Assert.Null (Find ("People"));
		Assert.False (Sound (1).isPlaying);
	}
}

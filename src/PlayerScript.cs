/*
 * Controls the player character on foot and in cars. Joystick input is turned into walk, run and
 * idle animation triggers, and a quarter-second tick keeps the run-energy meter, the clock and the
 * police escalation up to date. It also handles melee jabs, pistol mode and firing a single reused
 * bullet, and damage from enemy jabs, police bullets and cars. Health, money, bullets, wanted
 * stars and the pistol and car flags are static, so other scripts read and set them. Coroutines
 * time the multi-step actions, and while they run, isJabbing and isByDamage block movement input.
 * Start must run first, because it caches the icons, the jab collider and the audio sources.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;


public class PlayerScript : MonoBehaviour {
	/// <summary>
	/// Each hit subtracts 10, and death checks use "&lt; 0", so from 100 the player survives ten
	/// hits (reaching 0) and dies on the eleventh. Being static, the value is not reset when
	/// SceneManager reloads the scene.
	/// </summary>
	public static int currentHealth = 100;
	public Animator animControll;
	public GameObject cars;
	private bool canRun = true;
	private bool canWalk = true;
	private bool isWalk = false;
	private bool isRun = false;
	private bool isJabbing = false;
	/// <summary>
	/// Fatigue level: RunIndicator adds 0.01 per tick while running and removes 0.02 per tick
	/// otherwise. From 0, reaching 1 takes 100 ticks, about 25 seconds of running.
	/// </summary>
	public float currentRunEnergy;
	public Image sliderRun;
	public ETCJoystick joystickScript;
	public ETCJoystick joystickCarScript;
	public ETCJoystick joystickShootScript;
	public ETCTouchPad touchPadShootScript;
	private SphereCollider jabSphereCollider;
	private ParticleSystem bloodParticleSystem;
	public static int currentMoney = 0;
	public Slider healthSlider;
	public GameObject canvasControl;
	[HideInInspector]
	public GameObject _CarGangedForDrive; //	машина для вождения в сторону геймплея
	[HideInInspector]
	public GameObject _CarGangedNav; // машина для вождения по нваигации
	public Text currentMoneyText;
	public Text currentTimeText;
	/// <summary>
	/// Seconds added to Time.time for the displayed clock.
	/// </summary>
	public static float additionalTime = 0;
	public static bool _IsWithPistol = false;
	/// <summary>
	/// Starts at 8; each magazine pickup adds 20 and each shot removes one.
	/// </summary>
	public static int currentBullets = 8;
	private GameObject iconHand;
	private GameObject iconPistol;
	private GameObject iconCar;
	private GameObject iconStrike;
	private GameObject iconShoot;
	public GameObject pistol;
	public GameObject bullet;
	public GameObject bulletPosition;
	public GameObject pistolAim;
	public Text bulletText;
	public GameObject[] policeCarAdditional;
	private bool policeCarAdditionalLaunched = false;
	public GameObject zones;
	public GameObject radarCarCamera;
	private string secT = string.Empty;
	private string minT = string.Empty;
	private AudioSource shootAudio;
	private AudioSource alarmAudio;
	private AudioSource alarm1Audio;
	private AudioSource shootEmptyAudio;
	private AudioSource doorOpen;
	private AudioSource doorClose;
	private AudioSource carOut;
	private AudioSource pistolReload;
	private AudioSource moneyTake;
	private AudioSource strikeAudio;
	public GameObject stars;
	/// <summary>
	/// Wanted level shown by SetStars. Update only raises it, to 2 on a catch and to 3 when extra
	/// police launch.
	/// </summary>
	public static int _CurrentStar = 0;
	/// <summary>
	/// Time of the last tick; Update runs its body at most every 0.25 s.
	/// </summary>
	private float time;
	private int sec;
	/// <summary>
	/// Clock second of the last ad display, so a minute mark seen on several ticks shows the ad
	/// only once.
	/// </summary>
	private int lastAppodealShow = 0;
	/// <summary>
	/// True while a damage coroutine runs. It blocks movement, new enemy jab hits and police bullet
	/// hits.
	/// </summary>
	private bool isByDamage = false;

	public static bool _IsCarControll = false;
	/// <summary>
	/// Set when the player squares up to a nearby person. SetReadyFight and
	/// CheckNearByWalkingPersons read it, and any movement clears it.
	/// </summary>
	private bool isReadyFight = false;
	// Use this for initialization
	void Start () {
		iconPistol = GameObject.Find("StateIconPistol");
		iconHand = GameObject.Find("StateIconHand");
		iconCar = GameObject.Find("CarIcon");
		iconStrike = GameObject.Find ("Strike");
		iconShoot = GameObject.Find ("Shoot");
		bullet.SetActive (false);
		pistolAim.SetActive (false);
		bulletText.text = currentBullets.ToString ();
		bulletText.enabled = false;
		animControll.SetTrigger ("Idle");
		// The sphere is the player's punch hitbox; StartJab enables it only during the strike
		// window.
		jabSphereCollider = GetComponent<SphereCollider> ();
		jabSphereCollider.enabled = false;
		// The first ParticleSystem among the children is used as the blood effect, so child order
		// matters.
		bloodParticleSystem = GetComponentsInChildren<ParticleSystem> () [0];
		bloodParticleSystem.Stop ();
		SetRadarPoint ();
		SetRadarCarPoint ();
		SwitchCanvasControlCar (false);
		iconPistol.SetActive (false);
		iconHand.SetActive (true);
		pistol.SetActive (false);
		iconShoot.SetActive (false);
		iconCar.SetActive (true);
		iconStrike.SetActive (true);
		// Audio sources are picked by component order on this object, so at least ten AudioSources
		// must exist in exactly this order.
		shootAudio = GetComponents<AudioSource> () [0];
		alarmAudio = GetComponents<AudioSource> () [1];
		alarm1Audio = GetComponents<AudioSource> () [2];
		shootEmptyAudio = GetComponents<AudioSource> () [3];
		doorOpen = GetComponents<AudioSource> () [4];
		doorClose = GetComponents<AudioSource> () [5];
		carOut = GetComponents<AudioSource> () [6];
		pistolReload = GetComponents<AudioSource> () [7];
		moneyTake = GetComponents<AudioSource> () [8];
		strikeAudio = GetComponents<AudioSource> () [9];
		// Adds zero only to refresh the money text without sound.
		UpdateTextMoney (0, false);
		string appKey = "YOUR_APPODEAL_APP_KEY";
		AppodealAds.Unity.Api.Appodeal.initialize(appKey, 133);
		AppodealAds.Unity.Api.Appodeal.show(8);
		// Static flags outlive scene reloads, so the shooting trigger is cleared for the new
		// scene.
		PoliceWalkScript._IsStartShootingTrigger = false;
		SetStars ();
	}
	
	
	// Update is called once per frame
	void Update () {
		// time starts at 0, so the first frame already runs the body.
		if (time + 0.25f < Time.time) {
			RunIndicator ();
			time = Time.time;
            // The catch flag is consumed, so zone shooting starts once each time another script
            // sets it.
            if (PoliceWalkScript._IsStartCatch && zones) {
                StartCoroutine(StartZoneShooting());
				PoliceWalkScript._IsStartCatch = false;
				if (_CurrentStar < 2) {
					_CurrentStar = 2;
					SetStars ();
				}
			}

			// Extra police cars launch only on odd level numbers, and at most once per scene
			// instance because of policeCarAdditionalLaunched.
			if (PoliceWalkScript._IsStartShootingTrigger && GameControllerScript.LevelNumber % 2 == 1 && !policeCarAdditionalLaunched) {
				StartCoroutine (LaunchPoliceCarsAdditional ());
				policeCarAdditionalLaunched = true;
            	if (_CurrentStar < 3) {
					_CurrentStar = 3;
					SetStars ();
				}
			}
		}
	}

	/// <summary>
	/// The pistol is put away first, so the hand controls are restored before the slip. The
	/// movement joystick stays disabled until the coroutine finishes.
	/// </summary>
	public void AccidentByCar() { // наезд машиной
		if (_IsWithPistol) {
			SetPistol ();
		}
		currentHealth -= 10;
		healthSlider.value = currentHealth / 100f;
		animControll.SetTrigger ("Slip");
		joystickScript.enabled = false;
		StartCoroutine (RestartAfterAccidentByCar ());
	}

	public  IEnumerator RestartAfterAccidentByCar () {
		// isJabbing is reused here so MovingByJoyStick ignores input during the slip.
		isJabbing = true;
		if (currentHealth < 0) {
			animControll.SetTrigger ("Dead");
			// On death the save file is deleted, then scene 0 loads after 3.5 s.
			File.Delete (Application.persistentDataPath + "/savedGamesgta1.gd");
			GameControllerScript.SetGameOver (true);
			yield return new WaitForSeconds (3.5f);
			SceneManager.LoadScene (0);
		} else {
			// The player stays down 1.5 s, gets up for 0.5 s, and then gets movement back.
			yield return new WaitForSeconds (1.5f);
			animControll.SetTrigger ("UnSlip");
			yield return new WaitForSeconds (0.5f);
			joystickScript.enabled = true;
			StartStopAnimation ();
		}
		isJabbing = false;
	}

    public void StartRunAnimation() {
         // The trigger fires only when running starts, not on every joystick update.
         if (!isRun)
         {
             animControll.SetTrigger("Run");
             isRun = true;
         }
         if (_IsWithPistol)
         {
             pistol.SetActive(false);
             pistolAim.SetActive(false);
         }
         isWalk = false;
         isReadyFight = false;
     }

    /// <summary>
    /// Called with the movement stick vector and ignored during jabs and damage. Example: (0.5,
    /// 0.3) has a magnitude of about 0.58 and runs; (0.4, 0.3) has 0.5 and walks. After exhaustion,
    /// canRun and canWalk are both false, so any input stops the player.
    /// </summary>
    public void MovingByJoyStick(Vector2 vectorMove) {
		if (isJabbing || isByDamage) {
			return;
		}
         if (canRun && vectorMove.magnitude > 0.55f)
         {
             StartRunAnimation();
         }
         else if (canWalk)
         {
             StartWalkAnimation();
         }
         else {
             StartStopAnimation();
         }
     }

	public void StartWalkAnimation() {
		if (_IsWithPistol) {
			pistol.SetActive(false);
			pistolAim.SetActive (false);
		}
		if (!isWalk) {
			animControll.SetTrigger ("Walk");
			isWalk = true;
		}
		isRun = false;
		isReadyFight = false;
		// Walking silences the alarms only while the police-from-car flag is set.
		if (PoliceWalkScript._IsPoliceLaunchedFromCar) {
			alarmAudio.Stop ();
			alarm1Audio.Stop ();
		}
	}

	/// <summary>
	/// With the pistol the player goes idle and then takes the shooting pose. Without it, the
	/// player squares up if a living person is within 3 units, and otherwise idles.
	/// </summary>
	public void StartStopAnimation() {
		joystickScript.activated = false;
		joystickScript.activated = true;
		animControll.speed = 1f;
		if (_IsWithPistol) {
			animControll.SetTrigger ("Idle");
			StartCoroutine (StopForShooting ());
		} else {
			if (CheckNearByWalkingPersons ()) {
				SetReadyFight ();
			} else {
				isReadyFight = false;
				animControll.SetTrigger ("Idle");
			}
		}
		isRun = false;
		isWalk = false;
	}

	/// <summary>
	/// After 0.05 s the pistol pose and shooting input replace the movement joystick, so the player
	/// stands still while aiming.
	/// </summary>
	public  IEnumerator StopForShooting () {
		yield return new WaitForSeconds (0.05f);
		animControll.SetTrigger ("Pistol");
		pistol.SetActive (true);
		pistolAim.SetActive(true);
		bulletText.enabled = true;
		joystickScript.enabled = false;
		joystickShootScript.enabled = true;
		touchPadShootScript.enabled = true;
	}

	public void SwithCars() {
		cars.SetActive (!cars.activeSelf);
	}

	public void StartJabAnimation() {
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		StartCoroutine (StartJab ());
	}

	/// <summary>
	/// Timeline: 0.25 s wind-up, the hitbox active for 0.6 s, then 0.8 s recovery. For those 1.65 s
	/// movement speed is 0, the animator runs at double speed, and isJabbing blocks movement and
	/// incoming jab hits.
	/// </summary>
	public IEnumerator StartJab () {
		isJabbing = true;
		joystickScript.tmSpeed = 0;
		animControll.speed = 2;
		animControll.SetTrigger("Jab");
		yield return new WaitForSeconds(0.25f);
		jabSphereCollider.enabled = true;
		yield return new WaitForSeconds(0.6f);
		jabSphereCollider.enabled = false;
		yield return new WaitForSeconds(0.8f);
         	// Restores the normal run speed, which RunIndicator and RestFromRun also use.
         	joystickScript.tmSpeed = 6;
         	animControll.speed = 1;
			isJabbing = false;
	}

	public void RunIndicator() {
		// Example: sec = 125 gives minT "02" and secT "05", so "02:05". From 100 minutes on, the
		// minutes show three digits.
		sec = (int)(Time.time + additionalTime);
		secT = (sec % 60).ToString ();
		if ((sec % 60) < 10) {
			secT = "0" + secT;
		}
		minT = (sec / 60).ToString ();
		if ((sec / 60) < 10) {
			minT = "0" + minT;
		}
		currentTimeText.text = minT + ":" + secT;
		// The slider shows the value from before this tick's change, so it trails by one tick.
		if (currentRunEnergy != sliderRun.fillAmount) {
			sliderRun.fillAmount = currentRunEnergy;
		}
		if (isRun) {
			currentRunEnergy += 0.01f;
			// Exhaustion forces a stop, blocks both running and walking, and hands recovery to
			// RestFromRun.
			if (currentRunEnergy >= 1) {
				StartStopAnimation ();
         		StartCoroutine (RestFromRun ());
				canRun = false;
				canWalk = false;
			}
		} else {
			if (currentRunEnergy > 0) {
				currentRunEnergy -= 0.02f;
				// Energy also falls while resting. From 1.0, it takes 38 ticks (1 − 0.02·38 =
				// 0.24), about 9.5 s, to get below 0.25 and allow running again.
				if (currentRunEnergy < 0.25) {
					canRun = true;
					joystickScript.tmSpeed = 6;
				}
			}
		}
		// Fires at each minute mark after the first 10 seconds. Four ticks can share the same sec,
		// and lastAppodealShow stops repeats.
		if (sec % 60 == 0 && sec > 10 && sec > lastAppodealShow) {
				AppodealAds.Unity.Api.Appodeal.show(129);
				lastAppodealShow = sec;
		}
	}

	/// <summary>
	/// The player is frozen for 2.5 s, may walk at speed 2 for the next 10 s, then may run at speed
	/// 6.
	/// </summary>
	public IEnumerator RestFromRun() {
		joystickScript.tmSpeed = 0;
		yield return new WaitForSeconds (2.5f);
		canWalk = true;
		joystickScript.tmSpeed = 2f;
		yield return new WaitForSeconds (10f);
		canRun = true;
		joystickScript.tmSpeed = 6;
	}

	public void SetRadarPoint() {
		// The car radar tracks only the first object named CarRadarPoint. The list is static and
		// is rebuilt from scratch here.
		RadarScript.trackedObjects.Clear ();
		RadarScript.trackedObjects.Add (GameObject.Find ("CarRadarPoint"));
		GetComponentInChildren<RadarScript> ().createRadarObjects ();
	}

	public void SetRadarCarPoint() {
		RadarCarScript.trackedObjects.Clear ();
		// Every object tagged CarRadarPoint is tracked by the second radar.
		GameObject[] carPoints = GameObject.FindGameObjectsWithTag ("CarRadarPoint");
		foreach (GameObject car in carPoints) {
			RadarCarScript.trackedObjects.Add (car);
		}
		GetComponentInChildren<RadarCarScript> ().createRadarObjects ();
	}

	/// <summary>
	/// The branches are checked in order. An enemy hit counts only when the touching collider's
	/// text contains "SphereCollider", so only an enemy's punch sphere counts, not its body.
	/// Magazine pickups are taken even during damage or jabs.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (!isJabbing && !isByDamage &&
			other.gameObject.tag == "Enemy" &&
			other.ToString ().Contains ("SphereCollider")) {
			transform.LookAt (other.transform);
			StartCoroutine(TakeDamageFromJab());
		}
		else if(!isByDamage && 
			other.gameObject.tag == "BulletPolice") {
			StartCoroutine (TakeDamageFromBullet());
		}
		else if(other.gameObject.tag == "BulletMag") {
			// The pickup is deactivated after use, so it cannot be collected twice.
			currentBullets = currentBullets + 20;
			bulletText.text = currentBullets.ToString ();
			other.gameObject.SetActive (false);
			pistolReload.Play ();
		}
	}

	public void UpdateHealthSlider() {
		healthSlider.value = currentHealth / 100f;
	}

	/// <summary>
	/// A police bullet costs 10 health and gives 1.2 s of immunity to further bullets and jabs.
	/// </summary>
	public IEnumerator TakeDamageFromBullet() {
		isByDamage = true;
		bloodParticleSystem.Play ();
		currentHealth -= 10;
		healthSlider.value = currentHealth / 100f;
		if (currentHealth < 0) {
			// On death the joystick's parent object is hidden, so all movement UI disappears.
			joystickScript.gameObject.transform.parent.gameObject.SetActive (false);
			animControll.SetTrigger ("Dead");
 	       		pistol.SetActive(false);
			GameControllerScript.SetGameOver (true);
			yield return new WaitForSeconds (3.5f);
			SceneManager.LoadScene (0);
		} else {
			yield return new WaitForSeconds (1.2f);
			isByDamage = false;
		}
	}

	/// <summary>
	/// An enemy jab plays blood at once, and the hit registers 0.1 s later. The player is immune
	/// for 1.3 s in total.
	/// </summary>
	public IEnumerator TakeDamageFromJab() {
		joystickScript.activated = false;
		joystickScript.activated = true;
		isByDamage = true;
		bloodParticleSystem.Play ();
		yield return new WaitForSeconds (0.1f);
		animControll.SetTrigger("TakeJab");
		strikeAudio.Play ();
		currentHealth -= 10;
		healthSlider.value = currentHealth / 100f;
		if (currentHealth < 0) {
			animControll.SetTrigger ("Dead");
			File.Delete (Application.persistentDataPath + "/savedGamesgta1.gd");
			GameControllerScript.SetGameOver (true);
			yield return new WaitForSeconds (3.5f);
			SceneManager.LoadScene (0);
		} else {
			yield return new WaitForSeconds (0.4f);
			// After the hit the player returns to the fight stance or to idle, whichever was
			// active before.
			if (isReadyFight) {
				animControll.SetTrigger ("ReadyFight");
			} else {
				animControll.SetTrigger ("Idle");
			}
			yield return new WaitForSeconds (0.8f);
			isByDamage = false;
		}
	}

	/// <summary>
	/// Only images tagged CarControl or PersonControl are toggled; other images keep their state.
	/// </summary>
	public void SwitchCanvasControlCar(bool isToCar) {
		if (isToCar) {
			Image[] allControls = canvasControl.GetComponentsInChildren<Image> ();
			foreach (Image control in allControls) {
				if(control.gameObject.tag == "CarControl") {
					control.enabled = true;
				}
				else if(control.gameObject.tag == "PersonControl") {
					control.enabled = false;
				}
			}
			joystickScript.enabled = false;
			joystickCarScript.enabled = true;
			joystickShootScript.enabled = false;
			touchPadShootScript.enabled = false;
			_IsCarControll = true;
			// While driving, the player's colliders, gravity and mesh are turned off, so the
			// hidden body rides along without colliding or falling.
			GetComponent<BoxCollider>().enabled = false;
			GetComponent<CapsuleCollider>().enabled = false;
			GetComponent<Rigidbody>().useGravity = false;
			GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
			GetComponent<RadarCarScript>()._IsShown = false;
			if (GameObject.Find ("RadarCarCamera").GetComponent<Camera> ()) {
				GameObject.Find ("RadarCarCamera").GetComponent<Camera> ().enabled = false;
			}
			// Both car variants lose their driver model while the player drives.
			if(_CarGangedNav.GetComponentInChildren<DriverScript>(true) && _CarGangedNav.GetComponentInChildren<DriverScript>(true).gameObject) {
				_CarGangedForDrive.GetComponentInChildren<DriverScript> (true).gameObject.SetActive (false);
				_CarGangedNav.GetComponentInChildren<DriverScript> (true).gameObject.SetActive (false);
			}
			animControll.SetTrigger("Idle");
		} else {
			Image[] allControls = canvasControl.GetComponentsInChildren<Image> ();
			foreach (Image control in allControls) {
				if(control.gameObject.tag == "CarControl") {
					control.enabled = false;
				}
				else if(control.gameObject.tag == "PersonControl") {
					control.enabled = true;
				}
			}
			// Leaving the car does not re-enable the shooting touch pad; SetPistol or
			// StopForShooting does that.
			joystickScript.enabled = true;
			joystickCarScript.enabled = false;
			joystickShootScript.enabled = false;
			_IsCarControll = false;
			GetComponent<BoxCollider>().enabled = true;
			GetComponent<CapsuleCollider>().enabled = true;
			GetComponent<Rigidbody>().useGravity = true;
			GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
			GetComponent<RadarCarScript>()._IsShown = true;
			if (GameObject.Find ("RadarCarCamera").GetComponent<Camera> ()) {
				GameObject.Find ("RadarCarCamera").GetComponent<Camera> ().enabled = true;
			}
		}
	}

	/// <summary>
	/// Every CarScript under cars is pointed at the target. In car mode, after 1.5 s each car gets
	/// its policeman sent back, one every 1.2 s. With three cars that happens at 1.5, 2.7 and 3.9
	/// s.
	/// </summary>
	public IEnumerator SetNavDestinationForPoliceCar (Transform destinationT) {
		if (_IsCarControll) {
			yield return new WaitForSeconds (1.5f);
		}
		CarScript[] _list = cars.GetComponentsInChildren<CarScript> ();
		foreach (CarScript car in _list) {
			car.positionPlayer = destinationT;
			if (_IsCarControll) {
				car.LaunchBackPoliceManInCar ();
				yield return new WaitForSeconds (1.2f);
			}
		}
		yield return null;
	}

	/// <summary>
	/// One car is two objects: _CarGangedNav, which other scripts drive, and _CarGangedForDrive,
	/// which the player drives. Switching copies the pose from one to the other and swaps which is
	/// active. Nothing happens if no drivable car is assigned.
	/// </summary>
	public void SitInCar() {
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		if (!_CarGangedForDrive) {
			return;
		}
		if (_IsCarControll) {
			// On exit the nav car takes the player car's place, the player appears at its exit
			// point, and the police are pointed back at the player.
			_CarGangedNav.transform.position = _CarGangedForDrive.transform.position;
			_CarGangedNav.transform.rotation = _CarGangedForDrive.transform.rotation;
			_CarGangedForDrive.SetActive (false);
			_CarGangedNav.SetActive (true);
			SwitchCanvasControlCar (false);
			_CarGangedNav.GetComponentInChildren<CarScript> ()._IsOnRadarShown = true;
			transform.position = _CarGangedNav.GetComponentInChildren<CarScript> ()._PointExitCar.transform.position;
			StartCoroutine (SetNavDestinationForPoliceCar (transform));
			doorClose.Play ();
		} else {
			CarScript carScript = _CarGangedNav.GetComponentInChildren<CarScript> ();
			// Entering needs a car with health above 0 that is marked ready; the camera then
			// follows the drivable car.
			if (carScript.currentCarHealth > 0 && carScript._IsReadyForGanged) {
				_CarGangedForDrive.transform.position = _CarGangedNav.transform.position;
				_CarGangedForDrive.transform.rotation = _CarGangedNav.transform.rotation;
				_CarGangedForDrive.SetActive (true);
				CameraCarTokenScript.tokenTransform = _CarGangedForDrive.transform;
				_CarGangedNav.SetActive (false);
				// With a driver still seated, the drag-out sequence runs and switches controls at
				// its end. An empty car switches at once. The nav car is inactive now, so its driver
				// is looked up with inactive objects included.
				if (_CarGangedNav.GetComponentInChildren<DriverScript> (true) &&
				   _CarGangedNav.GetComponentInChildren<DriverScript> (true).gameObject.activeSelf) {
					StartCoroutine (SeatInCarAnimation2 ());
				} else {
					SwitchCanvasControlCar (true);
					doorClose.Play ();
					StartCoroutine (SetNavDestinationForPoliceCar (_CarGangedForDrive.transform));
				}
			}
		}
	}

	/// <summary>
	/// Negative values subtract; the total has no lower bound.
	/// </summary>
	public void UpdateTextMoney(int additionValue, bool needAudio) {
		currentMoney += additionValue;
		currentMoneyText.text = "$ " + currentMoney.ToString ();
		if (needAudio) {
			moneyTake.Play ();
		}
	}

	public void ExitApp() {
		Application.Quit ();
	}

	/// <summary>
	/// Index 3 of the waypoint list is always the last stop. The nearest waypoint is chosen and
	/// then corrected by which side of the player it lies on once the player faces the car. From 0
	/// to 2 the path steps +1 until 3, and from 4 it goes straight to 3. Example: nearest is 1 and
	/// lies to the left, so the path goes 2 then 3. The loop polls every 0.1 s and gives up after
	/// about 100 polls.
	/// </summary>
	public IEnumerator SeatInCarAnimation () {
		animControll.SetTrigger ("Run");
		Transform[] listWayP = _CarGangedNav.GetComponentInChildren<CarScript> ().wayPointToSeatCarList;
		float distance = 0;
		float distanceMin = 999999;
		int nearestTranIndex = 3;
		for (int i = 0; i < listWayP.GetLength (0); i++) {
			distance = Vector3.Distance (transform.position, listWayP [i].position);
			if (distance < distanceMin) {
				distanceMin = distance;
				nearestTranIndex = i;
			}
		}
    	// When the player is already nearest index 3, the side correction is skipped.
    	if (nearestTranIndex != 3) {
    		transform.LookAt (_CarGangedNav.transform);
			var relativePoint = transform.InverseTransformPoint(listWayP [nearestTranIndex].position);
			if (nearestTranIndex < 3 && relativePoint.x < 0) {
				nearestTranIndex++;
			} else if (nearestTranIndex == 4 && relativePoint.x > 0) {
				nearestTranIndex = 3;
			} else if (nearestTranIndex == 0 && relativePoint.x > 0) {
				nearestTranIndex = 4;
			}
		}
		transform.LookAt (listWayP [nearestTranIndex]); 
		NavMeshAgent nav = GetComponent<NavMeshAgent> ();
		nav.enabled = true;
		nav.destination = listWayP [nearestTranIndex].position;
		bool isBreaked = false;
		float countSec = 0;
		while (!isBreaked) {
			countSec += 0.1f;
			if (countSec > 10) {
				isBreaked = true;
				break;
			}
			if (!nav.pathPending && nav.remainingDistance <= nav.stoppingDistance + 0.2f) {
				if (nearestTranIndex == 3) {
					isBreaked = true;
					break;
				} else {
					if (nearestTranIndex == 4) {
						nearestTranIndex = 3;
					} else {
						nearestTranIndex++;
					}
					nav.destination = listWayP [nearestTranIndex].position;
				}

			}
			yield return new WaitForSeconds (0.1f);
		}
		nav.enabled = false;
		animControll.SetTrigger ("Idle");
		transform.LookAt (_CarGangedNav.transform);
		animControll.SetTrigger ("OpenCar");
		yield return new WaitForSeconds (0.9f);
		yield return new WaitForSeconds (0.4f);
		animControll.SetTrigger ("DragFromCar");
		transform.LookAt (listWayP[2]);
		_CarGangedForDrive.GetComponentInChildren<DriverScript> ().DragFromCar ();
		yield return new WaitForSeconds (0.6f);
		transform.LookAt (_CarGangedNav.transform);
		animControll.SetTrigger ("SeatCar");
		yield return new WaitForSeconds (0.2f);
		yield return new WaitForSeconds (0.5f);
		yield return new WaitForSeconds (0.1f);
		yield return new WaitForSeconds (0.7f);
		SwitchCanvasControlCar (true);
		StartCoroutine (SetNavDestinationForPoliceCar (_CarGangedForDrive.transform));
	}

		/// <summary>
		/// SitInCar runs this version when the nav car still has an active driver. It follows the
		/// same waypoint walk as SeatInCarAnimation, then moves the camera, plays the door, drags
		/// the driver out, hides the player mesh and switches to car controls. Two and a half
		/// seconds after the switch, it sets the catch flag that Update turns into zone shooting
		/// and two stars.
		/// </summary>
		public IEnumerator SeatInCarAnimation2 () {
		animControll.SetTrigger ("Run");
		Transform[] listWayP = _CarGangedNav.GetComponentInChildren<CarScript> ().wayPointToSeatCarList;
		float distance = 0;
		float distanceMin = 999999;
		int nearestTranIndex = 3;
		for (int i = 0; i < listWayP.GetLength (0); i++) {
			distance = Vector3.Distance (transform.position, listWayP [i].position);
			if (distance < distanceMin) {
				distanceMin = distance;
				nearestTranIndex = i;
			}
		}
		if (nearestTranIndex != 3) {
			transform.LookAt (_CarGangedNav.transform);
			var relativePoint = transform.InverseTransformPoint(listWayP [nearestTranIndex].position);
			if (nearestTranIndex < 3 && relativePoint.x < 0) {
				nearestTranIndex++;
			} else if (nearestTranIndex == 4 && relativePoint.x > 0) {
				nearestTranIndex = 3;
			} else if (nearestTranIndex == 0 && relativePoint.x > 0) {
				nearestTranIndex = 4;
			}
		}
		transform.LookAt (listWayP [nearestTranIndex]); 
		NavMeshAgent nav = GetComponent<NavMeshAgent> ();
		nav.enabled = true;
		nav.destination = listWayP [nearestTranIndex].position;
		bool isBreaked = false;
		float countSec = 0;
		while (!isBreaked) {
			countSec += 0.1f;
			if (countSec > 10) {
				isBreaked = true;
				break;
			}
			if (!nav.pathPending && nav.remainingDistance <= nav.stoppingDistance + 0.2f) {
				if (nearestTranIndex == 3) {
					isBreaked = true;
					break;
				} else {
					if (nearestTranIndex == 4) {
						nearestTranIndex = 3;
					} else {
						nearestTranIndex++;
					}
					nav.destination = listWayP [nearestTranIndex].position;
				}

			}
			yield return new WaitForSeconds (0.1f);
		}
		nav.enabled = false;
		transform.LookAt (_CarGangedNav.transform);
		animControll.SetTrigger ("OpenCar");
		joystickScript.enabled = false;
		// The object named Camera is moved to WaypointTargetObject and aimed at the player for the
		// drag-out.
		GameObject cameraPoint = GameObject.Find ("WaypointTargetObject");
		GameObject.Find ("Camera").transform.position = cameraPoint.transform.position;
		GameObject.Find ("Camera").transform.LookAt (transform);
		yield return new WaitForSeconds (0.9f);
		doorOpen.Play ();
		_CarGangedForDrive.GetComponent<CarPlayerScript>().door.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		transform.position = _CarGangedNav.GetComponentInChildren<CarScript> ()._PointExitCar.transform.position;
		animControll.SetTrigger ("DragFromCar");
		transform.LookAt (listWayP[2]);
		_CarGangedForDrive.GetComponentInChildren<DriverScript> ().DragFromCar ();
		yield return new WaitForSeconds (0.6f);
		carOut.Play ();
		transform.LookAt (_CarGangedNav.transform);
		yield return new WaitForSeconds (0.2f);
		GetComponentInChildren<SkinnedMeshRenderer> ().enabled = false;
		yield return new WaitForSeconds (0.7f);
		_CarGangedForDrive.GetComponent<CarPlayerScript>().door.SetActive (false);
		doorClose.Play ();
		yield return new WaitForSeconds (0.3f);
		// Marks the nav car as already taken.
		_CarGangedNav.GetComponent<CarScript>()._IsBeenGengedBefore = true;
		SwitchCanvasControlCar (true);
		StartCoroutine (SetNavDestinationForPoliceCar (_CarGangedForDrive.transform));
		yield return new WaitForSeconds (2.5f);
		PoliceWalkScript._IsStartCatch = true;
	}

	/// <summary>
	/// Toggles between hand and pistol mode; does nothing while driving. Pistol mode replaces the
	/// movement joystick with the shooting controls and hides the car radar camera.
	/// </summary>
	public void SetPistol() {
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		if (_IsCarControll) {
			return;
		}
		if (_IsWithPistol) {
			animControll.SetTrigger ("Idle");
			_IsWithPistol = false;
			iconPistol.SetActive (false);
			iconHand.SetActive (true);
			pistol.SetActive (false);
			iconShoot.SetActive (false);
			iconCar.SetActive (true);
			iconStrike.SetActive (true);
			joystickShootScript.enabled = false;
			touchPadShootScript.enabled = false;
			joystickScript.enabled = true;
			pistolAim.SetActive(false);
			bulletText.enabled = false;
			radarCarCamera.SetActive (true);
		} else {
			animControll.SetTrigger ("Pistol");
			_IsWithPistol = true;
			iconPistol.SetActive (true);
			iconHand.SetActive (false);
			iconShoot.SetActive (true);
			iconCar.SetActive (false);
			iconStrike.SetActive (false);
			pistol.SetActive (true);
			joystickScript.enabled = false;
			joystickShootScript.enabled = true;
			touchPadShootScript.enabled = true;
			pistolAim.SetActive(true);
			bulletText.enabled = true;
			radarCarCamera.SetActive (false);
		}
	}

	/// <summary>
	/// With no bullets, only the empty-click sound plays.
	/// </summary>
	public void ShootPistol () {
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		if (currentBullets > 0) {
			StartCoroutine (Shoot ());
		} else {
			shootEmptyAudio.Play ();
		}
	}

	/// <summary>
	/// A single bullet object is reused. It is enabled with physics and pushed forward with force
	/// 100, and after 0.3 s it is reset to the muzzle and hidden. The count drops only then and is
	/// clamped at 0.
	/// </summary>
	public IEnumerator Shoot () {
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		Rigidbody rBody = bullet.GetComponent<Rigidbody>();
		bullet.SetActive (true);
		rBody.isKinematic = false;
		rBody.AddForce(bullet.transform.forward * 100f);
		shootAudio.Play ();
		yield return new WaitForSeconds(0.3f);
		rBody.isKinematic = true;
		rBody.velocity = Vector3.zero;
		bullet.transform.position = bulletPosition.transform.position;
		bullet.transform.rotation = bulletPosition.transform.rotation;
		bullet.SetActive (false);
		currentBullets--;
		if (currentBullets < 0) {
			currentBullets = 0;
		}
		bulletText.text = currentBullets.ToString ();
	}

	/// <summary>
	/// The extra police cars appear 7 s apart, so three cars arrive at 0, 7 and 14 s.
	/// </summary>
	public IEnumerator LaunchPoliceCarsAdditional () {
		alarmAudio.Stop ();
		alarm1Audio.Play ();
		PoliceWalkScript._IsPoliceLaunchedFromCar = false;
			for (int i = 0; i < policeCarAdditional.Length; i++) {
			GameObject policeCar = policeCarAdditional [i];
			policeCar.SetActive(true);
			policeCar.GetComponent<CarScript>().isInShootingZone = true;
			yield return new WaitForSeconds (7f);
		}
	}


	/// <summary>
	/// After 3 s, cars and people whose zone number matches the player's current zone are flagged
	/// as shooters. The flags are only set to true here, never cleared.
	/// </summary>
	public IEnumerator StartZoneShooting() {
		yield return new WaitForSeconds(3f);
		alarmAudio.Play ();
		PoliceWalkScript._IsPoliceLaunchedFromCar = false;
		ZoneEnterScript[] zoneList = zones.GetComponentsInChildren<ZoneEnterScript> ();
		for (int i = 0; i < zoneList.GetLength (0); i++) {
			for(int k = 0; k < zoneList[i]._list.GetLength(0); k++) {
				CarScript[] carList = zoneList [i]._list [k].GetComponentsInChildren<CarScript> ();
					if (carList != null) {
					foreach (CarScript car in carList) {
						if (car._ZoneNumber == ZoneEnterScript._ZonePlayerCurrentNumber) {
							car.isInShootingZone = true;
						}
					}
				}
				WalkinPersonScript[] personList = zoneList [i]._list [k].GetComponentsInChildren<WalkinPersonScript> ();
					if (personList != null) {
					foreach (WalkinPersonScript person in personList) {
						if (person._ZoneNumber == ZoneEnterScript._ZonePlayerCurrentNumber) {
							person.isInShootingZone = true;
						}
					}
					}
				}
            }
		yield return null;
	}


	public void StartDrive() {
		// Low drag while driving and higher drag when stopping let the drivable car coast or slow
		// down.
		_CarGangedForDrive.GetComponent<Rigidbody> ().drag = 0.00001f;
	}

	public void StopDrive() {
		_CarGangedForDrive.GetComponent<Rigidbody> ().drag = 0.1f;
	}

	public void StopAllAudio() {
		alarmAudio.Stop ();
		alarm1Audio.Stop ();
	}

	/// <summary>
	/// Colours the first _CurrentStar star images yellow and the rest black, in hierarchy order.
	/// Example: level 2 with three images gives yellow, yellow, black. Level 0 hides the whole bar.
	/// </summary>
	public void SetStars() {
		if (_CurrentStar == 0) {
			stars.SetActive (false);
		} else {
			stars.SetActive (true);
			Image[] _starsArray = stars.GetComponentsInChildren<Image> ();
			for (int i = 0; i < _starsArray.GetLength (0); i++) {
				if (i < _CurrentStar) {
					_starsArray [i].color = Color.yellow;
				} else {
					_starsArray [i].color = Color.black;
				}
			}
		}
	}

	/// <summary>
	/// Returns true at once if already squared up. Otherwise it turns the player toward the first
	/// living person under People whose distance is between 0 and 3 (both excluded).
	/// </summary>
	private bool CheckNearByWalkingPersons() {
		if (isReadyFight) {
			return true;
		}
		bool _isNear = false;
		GameObject walkingPeopleList = GameObject.Find ("People");
		if(walkingPeopleList) {
			WalkinPersonScript[] list = walkingPeopleList.GetComponentsInChildren<WalkinPersonScript> ();
			if (list != null) {
				foreach (WalkinPersonScript person in list) {
					if (!person.isDead && person.distance < 3 && person.distance > 0) {
						_isNear = true;
						transform.LookAt (person.gameObject.transform); 
						break;
					}
				}
			}
		}
		return _isNear;
	}

	public void SetReadyFight() {
		// A dead, hit or already squared-up player does not enter the fight stance again.
		if (!isReadyFight && !isByDamage && currentHealth >= 0) {
			animControll.SetTrigger ("ReadyFight");
			isReadyFight = true;
		}
	}
}

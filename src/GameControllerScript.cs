/*
 * Keeps game progress in static fields that outlive scene loads, writes it as a single record
 * through SaveLoad, and reads it back when a scene starts. Start calls LoadGame first, which may
 * switch to the scene for the saved office level, or restore money, bullets, time, stars, job
 * flags, health and player placement. Coroutines then hide the loot and doors of finished jobs and
 * aim the radar and door arrow at the current target. SetGameOver resets everything to new-game
 * values, and quitting saves the current state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControllerScript : MonoBehaviour {

	public static bool IsGameOver = false;
	public GameObject player;
	/// <summary>
	/// Start treats levels 2, 4 and 6 as office scenes and every other number as the street.
	/// </summary>
	public static int LevelNumber = 1; 
	/// <summary>
	/// These four flags are written by SetCheckedWayPoint, using the codes 10, 20, 30 and 40.
	/// </summary>
	public static bool _isOffice1MoneyTaken = false;
	public static bool _isOffice2MoneyTaken = false;
	public static bool _isOffice3MoneyTaken = false;
	public static bool _isPoliceOffice1PrisonTaken = false;

	
	/// <summary>
	/// Resets the statics to new-game values and marks the game as over. With needSave true, the
	/// record is saved with _isGameOver set. The next LoadGame sees that record, resets the state
	/// again, and clears IsGameOver so the new run starts live.
	/// </summary>
	public static void SetGameOver (bool needSave) {

		LevelNumber = 1;
		
		IsGameOver = true;
		_isOffice1MoneyTaken = false;
		_isOffice2MoneyTaken = false;
		_isOffice3MoneyTaken = false;
		_isPoliceOffice1PrisonTaken = false;

		// reset player variables
		PlayerScript.currentMoney = 0;
		PlayerScript.currentHealth = 100;
		PlayerScript._CurrentStar = 0;
		PlayerScript.additionalTime = 0;
		PlayerScript.currentBullets = 8;

		if(needSave){
			// Needs an active object named "GameController" that carries this component.
			GameControllerScript _gameController = GameObject.Find ("GameController").GetComponent<GameControllerScript>();
			_gameController.SaveGame(true);
		}

	}

	void Start () {
		// LoadGame must run first so LevelNumber and the job flags are restored before choosing
		// which loot to hide. Levels 2, 4 and 6 each check their own flag; the street levels hide the
		// doors of finished jobs.
		LoadGame ();
		// FX of money taken from level office if is set
		if(LevelNumber==2)
		{
			StartCoroutine (SetOffice1Settings ());
		}
		else if(LevelNumber==4)
		{
			StartCoroutine (SetOffice2Settings ());
		}
		else if(LevelNumber==6)
		{
			StartCoroutine (SetOffice3Settings ());
		}
		else
		{
			StartCoroutine (SetStreetOffice1DoorSettings ());
			StartCoroutine (SetStreetOffice2DoorSettings ());
			StartCoroutine (SetStreetOffice3DoorSettings ());
			StartCoroutine (SetPoliceOffice1Settings ());
		}

		// Runs for every level, after the loot and door coroutines have been started.
		StartCoroutine (SetRadarWayPoint());

	}

	void Update () {
		
	}

	public  void SaveGame(bool _IsFirstStartScene){
		// Clearing the list first leaves exactly one record, so LoadGame's loop applies one state.
		SaveLoad.savedGames.Clear ();
			Character _character = new Character();
			_character.name = "game";
			_character._levelNumber = LevelNumber;
			_character._moneyCount = PlayerScript.currentMoney;
			_character._bulletCount = PlayerScript.currentBullets;
			_character._health = PlayerScript.currentHealth;
			_character._isGameOver = IsGameOver;
			_character._currentStar = PlayerScript._CurrentStar;
			// Stores the total play time so far. For example, with additionalTime 30 and Time.time
			// 100, it stores 130. LoadGame subtracts the Time.time at load, which keeps
			// additionalTime + Time.time equal to 130.
			_character._additionalTime = PlayerScript.additionalTime + Time.time;
			_character._IsFirstStartScene = _IsFirstStartScene;
			_character._isOffice1MoneyTaken = _isOffice1MoneyTaken;
			_character._isOffice2MoneyTaken = _isOffice2MoneyTaken;
			_character._isOffice3MoneyTaken = _isOffice3MoneyTaken;
			_character._isPoliceOffice1PrisonTaken = _isPoliceOffice1PrisonTaken;
				_character._x = player.transform.position.x;
				_character._y = player.transform.position.y;
				_character._z = player.transform.position.z;
				_character._xRot = player.transform.eulerAngles.x;
				_character._yRot = player.transform.eulerAngles.y;
				_character._zRot = player.transform.eulerAngles.z;
				_character._wRot = player.transform.rotation.w;
			SaveLoad.savedGames.Add (_character);
		SaveLoad.Save ();
	}

	public  void LoadGame(){
		SaveLoad.Load ();
		foreach (Character _character in SaveLoad.savedGames) {
			// A game-over record is not restored. Its position and counters are ignored, and the
			// reset values stay in place.
			if (_character._isGameOver) {
				SetGameOver(false);
				GameControllerScript.IsGameOver = false;
			} else {
				
				// Office levels 2, 4 and 6 map to build indexes 1, 2 and 3. If the wrong scene is
				// active, that scene is loaded and the method returns before anything is restored.
				// The new scene's Start then calls LoadGame again, and this time it passes the
				// check.
				if (_character._levelNumber == 2) {
					
					if (SceneManager.GetActiveScene().buildIndex != 1) {
						SceneManager.LoadScene (1);
						return;
					}

				}
				if (_character._levelNumber == 4) {

					if (SceneManager.GetActiveScene().buildIndex != 2) {
						SceneManager.LoadScene (2);
						return;
					}
				}
				if (_character._levelNumber == 6) {
					
					if (SceneManager.GetActiveScene().buildIndex != 3) {
						SceneManager.LoadScene (3);
						return;
					}
				}
				LevelNumber = _character._levelNumber;
				PlayerScript.currentMoney = _character._moneyCount;
				PlayerScript.currentBullets = _character._bulletCount;
				// Time.time keeps counting from launch across scene loads, so the seconds already
				// played in this run, which the save holds, are taken off.
				PlayerScript.additionalTime = _character._additionalTime - Time.time;
				PlayerScript._CurrentStar = _character._currentStar;
				_isOffice1MoneyTaken = _character._isOffice1MoneyTaken;
				_isOffice2MoneyTaken = _character._isOffice2MoneyTaken;
				_isOffice3MoneyTaken = _character._isOffice3MoneyTaken;
				_isPoliceOffice1PrisonTaken = _character._isPoliceOffice1PrisonTaken;

				//SETTING POSITION of STARTING POINT crossing all levels
				if (LevelNumber != 2 && LevelNumber != 4 && LevelNumber != 6 && !_character._IsFirstStartScene) {
					player.transform.position = new Vector3(_character._x, _character._y, _character._z);
				}
				else if(LevelNumber==3 && _character._IsFirstStartScene)
					{
						player.transform.position = GameObject.Find("WayPtn1").transform.position + new Vector3(0, 0, 5);
						player.transform.rotation = GameObject.Find("WayPtn1").transform.rotation;
					}
				else if(LevelNumber==5 && _character._IsFirstStartScene)
					{
						player.transform.position = GameObject.Find("WayPtn3").transform.position + new Vector3(0, 0, 5);
						player.transform.rotation = GameObject.Find("WayPtn3").transform.rotation;
					}
				else if(LevelNumber==7 && _character._IsFirstStartScene)
					{
						player.transform.position = GameObject.Find("WayPtn5").transform.position + new Vector3(0, 0, 5);
						player.transform.rotation = GameObject.Find("WayPtn5").transform.rotation;
					}

				PlayerScript.currentHealth = _character._health;
			}
		}
		// This also runs when no record was loaded. In that case the slider and stars show the
		// current statics.
		if (LevelNumber != 2) {
			player.GetComponent<PlayerScript>().UpdateHealthSlider();
			player.GetComponent<PlayerScript>().SetStars();
		}
	}



	/// <summary>
	/// Saves with _IsFirstStartScene false, so the next load on a street level restores the exact
	/// position.
	/// </summary>
	void OnApplicationQuit() {
		SaveGame (false);
	}

	/// <summary>
	/// Codes other than 10, 20, 30 and 40 change nothing.
	/// </summary>
	public static void SetCheckedWayPoint(int numberWayPoint, bool value){
		if (numberWayPoint == 10)
			_isOffice1MoneyTaken = value;
		if (numberWayPoint == 20)
			_isOffice2MoneyTaken = value;
		if (numberWayPoint == 30)
			_isOffice3MoneyTaken = value;
		if (numberWayPoint == 40)
			_isPoliceOffice1PrisonTaken = value;
	}

	// if work is finished hide money pack
	public IEnumerator SetOffice1Settings() {
		// The zero wait resumes the coroutine later, after this Start call, and only then searches
		// the scene.
		yield return new WaitForSeconds(0);
		if (_isOffice1MoneyTaken) {
			// GameObject.Find returns only active objects. A pack that is missing or already
			// hidden yields null, and the check skips it.
			GameObject _moneyPack = GameObject.Find ("DollarsPackWayPoint");
			if (_moneyPack != null) {
				_moneyPack.SetActive(false);
			}
		}
	}
	// if work is finished hide money pack
	public IEnumerator SetOffice2Settings() {
		yield return new WaitForSeconds(0);
		if (_isOffice2MoneyTaken) {
			GameObject _moneyPack = GameObject.Find ("DollarsPackWayPoint");
			if (_moneyPack != null) {
				_moneyPack.SetActive(false);
			}
		}
	}
	// if work is finished hide money pack
	public IEnumerator SetOffice3Settings() {
		yield return new WaitForSeconds(0);
		if (_isOffice3MoneyTaken) {
			GameObject _moneyPack = GameObject.Find ("DollarsPackWayPoint");
			if (_moneyPack != null) {
				_moneyPack.SetActive(false);
			}
		}
	}

	// if work is finished hide Door 7
	public IEnumerator SetPoliceOffice1Settings() {
		yield return new WaitForSeconds(0);
		if (_isPoliceOffice1PrisonTaken) {
			// Door 7 is hidden once the job flagged by code 40 is done.
			GameObject _charliePack = GameObject.Find ("ArrowFinalDoor7");
			if (_charliePack != null) {
				_charliePack.SetActive(false);
			}
		}
	}

	// if work is finished hide Door 1
	public IEnumerator SetStreetOffice1DoorSettings() {
		yield return new WaitForSeconds(0);
		if (_isOffice1MoneyTaken) {
			GameObject _door = GameObject.Find ("ArrowFinalDoor1");
			if (_door != null) {
				_door.SetActive(false);
			}
		}
	}
	// if work is finished hide Door 3
	public IEnumerator SetStreetOffice2DoorSettings() {
		yield return new WaitForSeconds(0);
		if (_isOffice2MoneyTaken) {
			GameObject _door = GameObject.Find ("ArrowFinalDoor3");
			if (_door != null) {
				_door.SetActive(false);
			}
		}
	}
	// if work is finished hide Door 5
	public IEnumerator SetStreetOffice3DoorSettings() {
		yield return new WaitForSeconds(0);
		if (_isOffice3MoneyTaken) {
			GameObject _door = GameObject.Find ("ArrowFinalDoor5");
			if (_door != null) {
				_door.SetActive(false);
			}
		}
	}


	// Set radar position by WayPoint
	public IEnumerator SetRadarWayPoint() {
		// The radar is moved only when a target exists. Street levels 3, 5, 7 and 9 get a target
		// only after the preceding office job or the police job is done; otherwise _wayP stays
		// null. Levels above 9 also leave it null.
		yield return new WaitForSeconds(0);
		GameObject _radar= GameObject.Find("CarRadarPoint");
		GameObject _cameraMain= GameObject.Find("Camera");
		GameObject _wayP = null;
		string _objDoorName = "ArrowFinalDoor";
		string _objDoorImageName = "ArrowImage";

		if(LevelNumber==1){
			_wayP = GameObject.Find ("WayPtn1");
			}
		else if(LevelNumber==2){
			_wayP = GameObject.Find ("WayPtn2");
			}
		else if(LevelNumber==3){
			if(_isOffice1MoneyTaken){
				_wayP = GameObject.Find ("WayPtn3");
				}
			else{
				_wayP = null;
				}
		}else if(LevelNumber==4){
			_wayP = GameObject.Find ("WayPtn4");
		}else if(LevelNumber==5){
			if(_isOffice2MoneyTaken){
				_wayP = GameObject.Find ("WayPtn5");
			}else{
				_wayP = null;
			}
		}else if(LevelNumber==6){
			_wayP = GameObject.Find ("WayPtn6");
		}else if(LevelNumber==7){
			if(_isOffice3MoneyTaken){
				_wayP = GameObject.Find ("WayPtn7");
			}else{
				_wayP = null;
			}
		}else if(LevelNumber==8){
			_wayP = GameObject.Find ("WayPtn8");
		}else if(LevelNumber==9){
			if(_isPoliceOffice1PrisonTaken){
				_wayP = GameObject.Find ("WayPtn9");
			}else{
				_wayP = null;
			}
		}
		// For example, level 3 yields "ArrowFinalDoor3" and, below, "ArrowImage3".
		_objDoorName+=LevelNumber.ToString();
		// The radar, the camera, the waypoint and this level's door must all be found. If any is
		// missing, nothing changes.
		if (_wayP != null && _radar!=null && _cameraMain!=null && GameObject.Find(_objDoorName))
		{
				_radar.transform.position = _wayP.transform.position;

				_objDoorImageName+=LevelNumber.ToString();
				// Both the door and the arrow image must carry a Renderer for ArrowDoorScript to
				// target them.
				_cameraMain.GetComponent<ArrowDoorScript>().targetFunalDoor =GameObject.Find(_objDoorName).GetComponent<Renderer>();
				_cameraMain.GetComponent<ArrowDoorScript>().targetArrowImage =GameObject.Find(_objDoorImageName).GetComponent<Renderer>();

				// Every other object tagged ExitDoor is deactivated, so only the current level's
				// door stays visible.
				GameObject[] _lDoors =  GameObject.FindGameObjectsWithTag("ExitDoor");
				foreach(GameObject _door in _lDoors){
					if (_door.name!=_objDoorName) {
						_door.SetActive(false);
					}
				}
		}
	}

}

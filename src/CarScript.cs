using UnityEngine;

public class CarScript : MonoBehaviour {
	[HideInInspector]
	public int _ZoneNumber;
	public bool _IsPoliceCar;
	public bool _CanBeGanged;
	[HideInInspector]
	public bool _IsBeenGengedBefore;
	[HideInInspector]
	public bool _IsReadyForGanged;
	[HideInInspector]
	public bool isInShootingZone;
	[HideInInspector]
	public bool _IsOnRadarShown;
	[HideInInspector]
	public Transform positionPlayer;
	public int currentCarHealth = 100;
	public GameObject _PointExitCar;
	public Transform[] wayPointToSeatCarList;
	private NavMeshAgent nav;

	void Start () {
		nav = GetComponent<NavMeshAgent> ();
	}

	void Update () {
		// A police car in the shooting zone keeps following the player.
		if (IsChasing ()) {
			nav.destination = positionPlayer.position;
		}
	}

	private bool IsChasing () {
		return _IsPoliceCar && isInShootingZone && positionPlayer && nav;
	}

	public void LaunchBackPoliceManInCar () {
		if (IsChasing ()) {
			nav.enabled = true;
			nav.Resume ();
		}
	}

	// The player on foot touching a stealable car is handed this car and its drive twin, the
	// CarPlayerScript object under the same parent.
	void OnTriggerEnter (Collider other) {
		PlayerScript _player = other.gameObject.GetComponent<PlayerScript> ();
		if (_CanBeGanged && _player && other.gameObject.tag == "Player" && !PlayerScript._IsCarControll) {
			_player._CarGangedNav = gameObject;
			_player._CarGangedForDrive = transform.parent.GetComponentInChildren<CarPlayerScript> (true).gameObject;
			_IsReadyForGanged = true;
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.gameObject.GetComponent<PlayerScript> ()) {
			_IsReadyForGanged = false;
		}
	}
}

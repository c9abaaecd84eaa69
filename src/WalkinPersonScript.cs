/*
 * Drives a pedestrian or policeman that walks a chain of waypoint routes with a NavMeshAgent and
 * reacts to the player object named MAX. Update steers toward the current waypoint, and from the
 * distance to the player it picks walking, idle, a fighting stance or a timed jab; waypoint
 * triggers in OnTriggerEnter move the route on. Punches, bullets and car hits lower health. Update
 * and the coroutines share the flags isDead, isByDamage and isJabbing, which keep reactions from
 * overlapping. A dead walker drops money and then either revives once it is far from the player or
 * is switched off; a policeman hands control to PoliceWalkScript instead.
 */
using UnityEngine;
using System.Collections;

public class WalkinPersonScript : MonoBehaviour {
	private Animator anim;
	private NavMeshAgent nav;
	private Transform destinationPlayer;
	private bool isWalk;
	private bool isReadyFight;
	private bool isJabbing;
	private SphereCollider jabSphereCollider;
	private BoxCollider bodyBoxCollider;
	private ParticleSystem bloodParticleSystem;
	public GameObject[] lineList;
	private Transform[] points;
	/// <summary>
	/// Starts at 1 because index 0 of points is the line object's own transform, which
	/// GetComponentsInChildren includes.
	/// </summary>
	public int currentPoint = 1;
    public int currentLine = 0;
    public bool isPoliceMan;
    [HideInInspector]
	public  int _ZoneNumber;
	[HideInInspector]
	public  bool isInShootingZone;
	public GameObject moneyPack;
	private AudioSource strikeAudio;
	private AudioSource painAudio;
	private float time;
	private float distanceCheckTime;
	public float distance;
	/// <summary>
	/// Each punch or car hit takes 35, so from 100 the third hit (65, 30, -5) kills; a player
	/// bullet sets it to -300, which marks a death with no revival.
	/// </summary>
	private int currentHealth = 100;
    private int previousPoint;
    /// <summary>
    /// Turns false only when there is a single line, so the walker paces that line back and forth.
    /// </summary>
    private bool isGoingForward = true;

	/// <summary>
	/// Set while a hit reaction plays; it blocks the distance checks, state changes and new jabs
	/// until the reaction ends.
	/// </summary>
	private bool isByDamage;
	public  bool isDead;

	/// <summary>
	/// Needs an object named MAX in the scene and at least two AudioSources on this object: the
	/// first plays strikes, the second plays pain.
	/// </summary>
	private void Start () {
		anim = GetComponent<Animator> ();
		destinationPlayer = GameObject.Find ("MAX").transform;
		nav = GetComponent<NavMeshAgent> ();

		if (GetComponent<SphereCollider> ()) {
			jabSphereCollider = GetComponent<SphereCollider> ();
			jabSphereCollider.enabled = false;
		}

		bodyBoxCollider = GetComponent<BoxCollider> ();
		bodyBoxCollider.enabled = true;
		// The first ParticleSystem found on this object or its children is used for blood and
		// stays stopped until a hit.
		if (GetComponentsInChildren<ParticleSystem> ().GetLength (0) > 0) {
			bloodParticleSystem = GetComponentsInChildren<ParticleSystem> () [0];
			bloodParticleSystem.Stop ();
		}
		SetWalking ();

		//===============================================
		//===============================================
		if (lineList [currentLine]) {
			points = lineList [currentLine].GetComponentsInChildren<Transform> ();
		}

		//===============================================
		//===============================================
		if (moneyPack != null) {
			moneyPack.SetActive (false);
		}

		//===============================================
		//===============================================
		strikeAudio = GetComponents<AudioSource> () [0];
		painAudio = GetComponents<AudioSource> () [1];
	}

	private void Update () {
		//====================================================
		//Движение к точке================
		if (!isDead) {
			// The destination is sent again every 0.1 s, which keeps the agent heading for the
			// current waypoint and turns the agent back on if it was disabled.
			if (time + 0.1f < Time.time) {
				nav.enabled = true;
				nav.destination = points [currentPoint].position;
				time = Time.time;
			}
		}
		//====================================================
		//Проверка положения игрока по отношению к противнику================
		if (!isDead && !isJabbing && !isByDamage) {
			// Every 0.2 s the distance picks one state, nearest band first: under 2 m a jab, under
			// 3.5 m a fighting stance, under 5 m idle, otherwise walking. Police skip the first
			// two bands, so at 3 m a bandit squares up while a policeman only stands and faces the
			// player.
			if (distanceCheckTime + 0.2f < Time.time) {
				distanceCheckTime = Time.time;

				//расстояние от бандита до игрока
				distance = Vector3.Distance (transform.position, destinationPlayer.position);
				if (distance < 2f && !isPoliceMan) {
					StartCoroutine (SetJab ());
					transform.LookAt (destinationPlayer);
				} else if (distance < 3.5f && !isPoliceMan) {
					SetReadyFight ();
					transform.LookAt (destinationPlayer);
				} else if (distance < 5f) {
					SetIdle ();
					transform.LookAt (destinationPlayer);
				} else {
					SetWalking ();
				}

				//если полицейский стоит около зоны стрельбы и бежит в зону стрельбы, то его выключить
				if (isInShootingZone && distance > 40f) {
					nav.enabled = false;
					gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Each setter fires its animator trigger only on a real change of state, so calling it on
	/// every check does not restart the animation.
	/// </summary>
	public  void SetWalking () {
		if (!isDead) {
			if (!isWalk && !isByDamage) {
				anim.SetTrigger ("Walk");
				nav.Resume ();
				isWalk = true;
				isReadyFight = false;
			}
		}
	}

	public  void SetIdle () {
		if (!isDead) {
			if (isWalk && !isByDamage) {
				anim.SetTrigger ("Idle");
				nav.Stop ();
				isWalk = false;
				isReadyFight = false;
			}
		}
	}

	public  void SetReadyFight () {

		if (!isDead) {
			if (!isReadyFight && !isByDamage) {
				anim.SetTrigger ("ReadyFight");
				nav.Stop ();
				isWalk = false;
				isReadyFight = true;
			}
		}
	}


	/// <summary>
	/// isJabbing is set before the first wait so the 0.2 s checks cannot start a second jab.
	/// Timeline: 0.5 s wind-up, Jab trigger, 0.5 s, punch collider on for 0.5 s, then a 1 s pause,
	/// about 2.5 s in all; a death or a hit in the meantime skips the later steps.
	/// </summary>
	public IEnumerator SetJab () {
		if (!isDead) {
			if (!isJabbing && !isByDamage) {
				isJabbing = true;

				yield return new WaitForSeconds (0.5f);

				if (!isDead) {
					if (!isByDamage) {
						anim.SetTrigger ("Jab");
						yield return new WaitForSeconds (0.5f);
					}
				}

				//bool 'ennable' the collider one time each time jabing
				if (!isDead) {
					if (!isByDamage) {
						jabSphereCollider.enabled = true;
						yield return new WaitForSeconds (0.5f);
						jabSphereCollider.enabled = false;
						yield return new WaitForSeconds (1f);
					}
				}
				// Cleared on every path, even when the attack was cut short, so a later check can
				// jab again.
				isJabbing = false;
				SetReadyFight ();
			}
		}
	}

	//===================================================
	//ловушка столкновения с другими объектами================
	private void OnTriggerEnter (Collider other) {
        // A waypoint moves the route on only when its parent is the line being followed, so
        // walking through another route's waypoints changes nothing.
        if (other.gameObject.tag == "PeopleWayPoint"){
            if (currentPoint != previousPoint) {
                //=========================================
                //Определяем попадание члена бандгруппы в нужное направление для его дальнейшего маршрута
                if (other.gameObject.GetComponent<WayPointCarScript>() && other.gameObject.GetComponent<WayPointCarScript>().gameObject.transform.parent.gameObject.Equals(lineList[currentLine])) {
                    previousPoint = currentPoint;
                    if (isGoingForward) {
                        //если идет вперед
                        currentPoint++;
                    } else {
                        //если идет назад
                        currentPoint--;
                        if (currentPoint <= 0) {
                            isGoingForward = true;
                            currentPoint = 2;
                        }
                    }

                    // Example with 4 waypoints (points length 5): going forward reaches 5, so the
                    // next line starts at index 1. With a single line the walker instead turns
                    // back at index 3, counts down to 0, then goes forward again from 2.
                    if (currentPoint >= points.GetLength(0)) {
                        //если первый дошел до конца зоны
                        currentPoint = 1;
                        currentLine++;
                        if (currentLine >= lineList.GetLength(0)) {
                            currentLine = 0;
                            if (lineList.GetLength(0) == 1) {
                                //если один маршрут, то назад
                                isGoingForward = false;
                                currentPoint = points.GetLength(0) - 2;
                            }
                        }

                        // Loaded after the index checks, which use the old array's length.
                        points = lineList[currentLine].GetComponentsInChildren<Transform>();
                    }
                }
            }
        }

		//ловушка для удара Максу и смерти
		else if (!isDead && !isByDamage && other.gameObject.tag == "Player" && other.ToString ().Contains ("SphereCollider")) {
			// The player's punch is recognised by the SphereCollider type in the collider's string
			// form. A policeman does not take the hit; he switches to pistol behaviour instead.
			if(isPoliceMan)
			{
				SwitchToPoliceWithPistol ();
			}
			else
			{
				currentHealth -= 35;

				//разворачивает игрока к полицейскому
				other.transform.LookAt (transform);

				strikeAudio.Play ();
				
				if (currentHealth > 0) {
					StartCoroutine (TakeDamageFromJab ());
				} else {
					TakeDead ();
					StartCoroutine (RestartFromDead ());
				}
			}
		}

		//ловушка для смерти
		else if (!isDead && other.gameObject.tag == "BulletPlayer") {
			// -300 sends RestartFromDead down the branch below -200, which removes the body
			// without reviving it.
			currentHealth = -300;
			TakeDead ();
			StartCoroutine (RestartFromDead ());
            PoliceWalkScript._IsStartCatch = true;	//сработает только для полицейских			
		}
	}

	/// <summary>
	/// Blocks other reactions for 1 s: the pain sound plays at 0.25 s, and at 1 s the walker
	/// returns to the stance unless it was killed meanwhile.
	/// </summary>
	public IEnumerator TakeDamageFromJab () {
		isByDamage = true;
		nav.Stop ();
		anim.SetTrigger ("TakeJab");
		if (bloodParticleSystem != null) {
			bloodParticleSystem.Play ();
		}
		yield return new WaitForSeconds (0.25f);
		painAudio.Play ();
		yield return new WaitForSeconds (0.75f);
		if (!isDead) {
			anim.SetTrigger ("ReadyFight");
		}
		isByDamage = false;
	}

	public  void TakeDead () {
		isDead = true;
		nav.Stop ();
		anim.SetTrigger ("Dead");
		if (bloodParticleSystem != null) {
			bloodParticleSystem.Play ();
		}
		GetComponent<Rigidbody> ().isKinematic = true;
		bodyBoxCollider.enabled = false;

		// Killing anyone raises the player's star level to at least 1 and tells PlayerScript to
		// refresh it.
		if (PlayerScript._CurrentStar < 1) {
			PlayerScript._CurrentStar = 1;
			destinationPlayer.gameObject.GetComponent<PlayerScript>().SetStars ();
		}
	}

	/// <summary>
	/// The money pack appears 1 s after death. A dead policeman hands the other police their
	/// pistols one second later and never revives.
	/// </summary>
	public IEnumerator RestartFromDead () {
		//===========================================
		//Делаем интервалы ожидания для того, 
        //чтобы тело бандита исчезло из вида игрока
		yield return new WaitForSeconds (1f);



		if (moneyPack != null) {
			moneyPack.SetActive (true);
		}

		//===========================================
		//Проверяем, полицейский и отключаем его, чтобы второй полицейский стал нападать
        if (isPoliceMan) {
            yield return new WaitForSeconds(1f);
            SwitchToPoliceWithPistol();
            yield break;
        }
		

		//===========================================
		yield return new WaitForSeconds (20f);

		bool canRestart = false;
		var i = 0;
		// Bullet kills (health -300) wait 20 s more and vanish. Otherwise the body polls every 10
		// s until the player is more than 50 m away; if it is in a shooting zone, or after 13
		// waits (130 s), it is switched off instead.
		if (currentHealth < -200) {
			yield return new WaitForSeconds (20f);
			gameObject.SetActive (false);
		} else {
			while (!canRestart) {
				//если член банды в зоне стрельбы, то остается лежать
				if (isInShootingZone) {
					gameObject.SetActive (false);
					canRestart = false;
					break;
				}
				//если член банды далеко от игрока, то он "воскресает"
				distance = Vector3.Distance (transform.position, destinationPlayer.position);
				if (distance > 50f) {
					canRestart = true;
					break;
				} else {
					yield return new WaitForSeconds (10f);
					i++;
					//если член банды стоит где-то рядом, но не в зоне стрельбы, то через 2 мин он исчезает
					if (i > 12) {
						gameObject.SetActive (false);
						canRestart = false;
						break;
					}
				}
			}

			// This reset runs however the loop ended, but only a revival far from the player
			// starts walking again.
			isByDamage = false;
			isDead = false;
			isWalk = false;

			currentHealth = 100;
			if (bloodParticleSystem != null) {
				bloodParticleSystem.Stop ();
			}
			GetComponent<Rigidbody> ().isKinematic = false;
			bodyBoxCollider.enabled = true;
			if (canRestart) {
				SetWalking ();
			}
		}
	}

	/// <summary>
	/// Same 35 as a punch, so car hits and punches add up toward death.
	/// </summary>
	public void AccidentByCar () {
		currentHealth -= 35;

		StartCoroutine (RestartAfterAccidentByCar ());
	}


	/// <summary>
	/// The body collider stays off during the slip, so the car cannot hit again; it comes back
	/// after 4 s only if the walker lived. A car hit kills below 0, while a punch kills at 0 or
	/// below.
	/// </summary>
	public IEnumerator RestartAfterAccidentByCar () {
		isByDamage = true;
		nav.Stop ();

		gameObject.GetComponent<BoxCollider> ().enabled = false;

		if (currentHealth < 0) {
			TakeDead ();
			StartCoroutine (RestartFromDead ());
		} else {
			anim.SetTrigger ("Slip");
			yield return new WaitForSeconds (3.5f);
			anim.SetTrigger ("Idle");
			yield return new WaitForSeconds (0.5f);
		}
		gameObject.GetComponent<BoxCollider> ().enabled = !isDead;
		isByDamage = false;
	}

	/// <summary>
	/// Hands control to PoliceWalkScript. This object switches only if it is alive. Every living
	/// Enemy-tagged object with this script has the script disabled and its PoliceWalkScript
	/// enabled, if it has one.
	/// </summary>
	public void SwitchToPoliceWithPistol () {
		if (isPoliceMan) {

			//влюбить полицейскому скрипт стрельбы
			if (!isDead) {
				GetComponent<PoliceWalkScript> ().enabled = true;
				GetComponent<WalkinPersonScript> ().enabled = false;
			}
			//включить всеми полицейским скрипт стрельбы
			foreach (var item in GameObject.FindGameObjectsWithTag ("Enemy")) {
				if (item.GetComponent<WalkinPersonScript> ()) {
					if (item.GetComponent<WalkinPersonScript> ().isDead == false) {
						if (item.GetComponent<PoliceWalkScript> ()) {
							item.GetComponent<PoliceWalkScript> ().enabled = true;
						}
						if (item.GetComponent<WalkinPersonScript> ()) {
							item.GetComponent<WalkinPersonScript> ().enabled = false;
						}
					}
				}
			}
		}

	}
}

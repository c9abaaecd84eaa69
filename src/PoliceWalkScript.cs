/*
 * Drives a pistol-carrying enemy that chases the object named MAX with a NavMeshAgent and fires a
 * single reused bullet object at it. Update refreshes the destination every 0.1 s and checks
 * distance every 0.2 s. Inside distanceStartShoot with no Building-layer hit ahead, it stops,
 * faces the target and runs SetShoot; otherwise it goes back to SetWalking. The flags isWalk,
 * isReadyShoot and isShooting keep those two paths from restarting each other on every poll. A
 * BulletPlayer trigger starts TakeDead, which plays the death, then resets all state and
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class PoliceWalkScript : MonoBehaviour
{
	
	private Animator anim;
	private NavMeshAgent nav;
	private Transform destinationPlayer;
	private bool isWalk;
	private bool isReadyShoot;
	private bool isShooting;
	private BoxCollider bodyBoxCollider;
	public bool isDead;
	public GameObject pistol;
	public GameObject bullet;
	public GameObject bulletPosition;
	private int currentHealth = 100;
	public static bool _IsStartCatch;
	public static bool _IsPoliceLaunchedFromCar;
	private AudioSource shootAudio;
	public int bulletsMagCount;
	public GameObject bulletMag;
	public static bool _IsStartShootingTrigger = false;
	private Vector3 pistolFirePosition;
	private Vector3 pistolWalkPosition;
	public float distanceStartShoot = 25;
	private float time;
	private float distanceCheckTime;
	private float distance;
	private RaycastHit hitInfo;
	private bool isWallBeforeBullet;

	private void Start ()
	{	
		pistol.SetActive (true);
		pistolFirePosition = pistol.transform.localPosition;
		// The walk pose is the fire pose shifted by a fixed local offset; both are captured once
		// so SetWalking and SetShoot can swap between them.
		pistolWalkPosition = pistol.transform.localPosition + new Vector3(-0.1f, 0.2f, 0.18f);
		
		anim = GetComponent<Animator>();
		destinationPlayer = GameObject.Find("MAX").transform;
		nav = GetComponent<NavMeshAgent>();
		// When the enemy carries magazines, the magazine object stays hidden until TakeDead shows
		// it.
		if (bulletMag &&  bulletsMagCount > 0)
		{
			bulletMag.SetActive (false);
		}
		bodyBoxCollider = GetComponent<BoxCollider>();
		bodyBoxCollider.enabled = true;
		bullet.SetActive (false);
		// Only the first AudioSource on the object is used, as the shot sound.
		shootAudio = GetComponents<AudioSource>() [0];
		
		SetWalking();
	}

	void Update()
	{
		if (!isDead)
		{
			
			// Re-aiming the agent is throttled to every 0.1 s and paused while isReadyShoot is
			// set, so the enemy holds position while firing.
			if (!isReadyShoot && time + 0.1f < Time.time)
			{
				nav.enabled = true;
				nav.destination = destinationPlayer.position;
				time = Time.time;
			}
			
			
			// Distance is polled every 0.2 s and not at all during a shot, so a shot cycle is
			// never interrupted.
			if (!isShooting && distanceCheckTime + 0.2f < Time.time)
			{
				distanceCheckTime = Time.time;
				
				distance = Vector3.Distance (transform.position, destinationPlayer.position);
				{
	
					if (distance < distanceStartShoot)
					{
						
						isWallBeforeBullet = false;
						
						// Within 3 units the wall raycast is skipped, so the enemy fires even if a
						// building is in the way.
						if (distance > 3)
						{
							// The ray starts at the bullet and follows its forward direction for
							// distanceStartShoot units; only the first hit is tested.
							if (Physics.Raycast(bullet.transform.position, bullet.transform.forward, out hitInfo, distanceStartShoot))
							{
								if (hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Building"))
								{
									isWallBeforeBullet = true;
								}	
							}
						}
						
						if (!isWallBeforeBullet)
						{
							nav.Stop();
							StartCoroutine(SetShoot());
							transform.LookAt(destinationPlayer);
							// Clearing isWalk lets the next SetWalking call retrigger the walk
							// animation.
							isReadyShoot = true;
							isWalk = false;
						}
						else
						{
							SetWalking();
						}
					}
					else
					{
						SetWalking();
					}
				}	
			}
		}
	}
		
	
	public void SetWalking()
	{
		// Without the isWalk guard, the 0.2 s poll would refire the PistolWalk trigger on every
		// check while out of range.
		if (!isDead && !isWalk)
		{
			anim.SetTrigger("PistolWalk");
			pistol.transform.localPosition = pistolWalkPosition;
			nav.Resume();
 

			isWalk = true;
			isReadyShoot = false;
			isShooting = false;
		}
	}
	
	public IEnumerator SetShoot()
	{	
		
		if (!isDead && !isShooting)
		{
			isShooting = true;
			anim.SetTrigger("Shoot");
			pistol.transform.localPosition = pistolFirePosition;
			// A 0.2 s aiming delay runs before the shot; death during it cancels the shot.
			yield return new WaitForSeconds(0.2f);
			// Killed while aiming: no shot.
			if (isDead)
			{
				isShooting = false;
				yield break;
			}
			transform.LookAt(destinationPlayer);
			
			Rigidbody rBody = bullet.GetComponent<Rigidbody>();
			bullet.SetActive(true);
			rBody.isKinematic = false;
			// The impulse scales with distanceStartShoot: at the default 25, the force is 100
			// along the bullet's forward.
			rBody.AddForce(bullet.transform.forward * distanceStartShoot * 4);
			shootAudio.Play ();
			// After 0.2 s of flight, the bullet is frozen, sent back to bulletPosition and hidden,
			// ready for the next shot.
			yield return new WaitForSeconds(0.2f);
			rBody.isKinematic = true;
			rBody.velocity = Vector3.zero;
			bullet.transform.position = bulletPosition.transform.position;
			bullet.transform.rotation = bulletPosition.transform.rotation;
			bullet.SetActive (false);
			// A 0.8 s cooldown makes one shot cycle about 1.2 s before the distance poll can start
			// another.
			yield return new WaitForSeconds(0.8f);
			isShooting = false;
		}
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if (!isDead)
		{
			if (other.gameObject.tag == "BulletPlayer")
			{	
				// One player bullet is lethal; that bullet is deactivated so it cannot trigger
				// again.
				currentHealth = 0;
				if (anim)
				{
					
					StartCoroutine(TakeDead());
				}	
				other.gameObject.SetActive(false);
			}
		}	
	}
	
	
	public IEnumerator TakeDead()
	{
		pistol.SetActive (false);
		isDead = true;
		// The agent may already be disabled, so it is stopped only while active and enabled.
		if (nav && nav.isActiveAndEnabled)
		{
			nav.Stop();
		}
		anim.SetTrigger("Dead");
		GetComponent<Rigidbody>().isKinematic = true;
		bodyBoxCollider.enabled = false;
		if (bulletsMagCount > 0)
		{
			bulletMag.SetActive (true);
		}
		
		yield return new WaitForSeconds (5);
		// The static flag is set 5 s after death and is never cleared here.
		_IsStartShootingTrigger = true;
		yield return new WaitForSeconds(15);
		
		
		// With magazines, the body stays 45 s in all instead of 20, which leaves the shown
		// magazine available longer.
		if (bulletsMagCount > 0)
		{
			yield return new WaitForSeconds(25);
		}	
		
		// State is restored before deactivation, so reactivating the object starts a fresh,
		// living, walking enemy.
		isDead = false;
		isWalk = false;
		currentHealth = 100;
		GetComponent<Rigidbody>().isKinematic = false;
		bodyBoxCollider.enabled = true;
		pistol.SetActive (true);
		gameObject.SetActive (false);
	}
}

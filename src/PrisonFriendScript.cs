/*
 * Runs a prisoner NPC that stays put until the player touches it, then walks a route. While not
 * free, it checks every 0.2 s how far the object named MAX is: within 13 units it waves and faces
 * it; farther away it idles. On player contact it frees itself, hides prisonDoor and starts
 * StartShootForPoliceman. That coroutine raises the player's stars, marks a waypoint, then turns
 * Enemy-tagged objects into chasing police. Once free, Update steers toward points[currentPoint],
 * and PeopleWayPoint triggers advance the index until the object deactivates past the last point.
 */
using UnityEngine;
using System.Collections;

public class PrisonFriendScript : MonoBehaviour
{
	
	private Animator anim;
	private NavMeshAgent nav;
	public GameObject[] lineList;
	private Transform destinationPlayer;
	/// <summary>
	/// GetComponentsInChildren also returns the line's own transform at index 0, which is why
	/// currentPoint starts at 1.
	/// </summary>
	private Transform[] points;
	private int currentLine;
	private AudioSource heyAudio;
	private AudioSource thankAudio;
	private bool isFree;
	public GameObject prisonDoor;
	public int numberWayPoint;
	private int currentPoint = 1;
	private bool isGoingForward = true;
	private int previousPoint;
	
	private float time;
	private float distanceCheckTime;
	private float distance;
	
	private void Start ()
	{	
		anim = GetComponent<Animator>();
		nav = GetComponent<NavMeshAgent>();
		destinationPlayer = GameObject.Find("MAX").transform;
		// The agent stays stopped until the player frees the prisoner.
		nav.Stop();
		if (lineList[currentLine])
		{
			points = lineList[currentLine].GetComponentsInChildren <Transform>();
		}
		
	}
	
	void Update()
	{
	
		if (isFree && time + 0.1f < Time.time)
		{
			nav.enabled = true;
			nav.Resume();
			// The destination is refreshed every 0.1 s toward the current route point.
			nav.destination = points[currentPoint].position;
			time = Time.time;
		}
		
		if (!isFree && distanceCheckTime + 0.2f < Time.time)
		{
			distanceCheckTime = Time.time;
			distance = Vector3.Distance (transform.position, destinationPlayer.position);
			if (distance < 13)
			{
				// isWaving stops the wave restarting every poll; it is cleared only when the
				// player moves out of range.
				if (!isWaving)
				{	
					StartCoroutine(SetWaveHand());

				}
				// The prisoner turns toward the player on every poll in range, even while a wave
				// is running.
				transform.LookAt(destinationPlayer);
			}	
			else
			{	
				isWaving = false;
				SetIdle();
			}
		}
	}
		
	
	public void SetWalking()
	{
		anim.SetTrigger("Run");
		nav.Resume();
	}
	
	
	public void SetIdle()
	{	
		anim.SetTrigger("Idle");
	}
	
	private bool isWaving;

	public IEnumerator SetWaveHand()
	{
		isWaving = true;
		if (!isFree)
		{
			anim.SetTrigger("WaveHand");
			yield return new WaitForSeconds (1.5f);	
		}
		
		yield return new WaitForSeconds (0f);	
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "PeopleWayPoint")
		{
			// previousPoint ignores a repeat trigger of the waypoint just passed.
			if (other.transform != points[previousPoint])
			{
				WayPointCarScript _scriptWaypoint = other.gameObject.GetComponent <WayPointCarScript>();
				if (_scriptWaypoint)
				{
					// Only waypoints parented to the current line advance the route; waypoints of
					// other lines are ignored.
					if (_scriptWaypoint.gameObject.transform.parent.gameObject.Equals(lineList[currentLine]))
					{	
						previousPoint = currentPoint;
						if (isGoingForward)
						{
							currentPoint ++;
						}
						else
						{
							currentPoint --;
							// Walking backward past the first real point turns the route around
							// and resumes at index 2.
							if (currentPoint <= 0)
							{
								isGoingForward = true;
								currentPoint = 2;
							}
						}
						
						
						// Example: a line with three child waypoints gives points a length of 4,
						// so reaching index 4 deactivates the prisoner.
						if (currentPoint >= (points.GetLength(0))) 
						{
							gameObject.SetActive(false);
						}
					}
				}	
			}
		}	

		else if (!isFree && other.gameObject.tag == "Player")
		{
			// The player is turned to face the prisoner as it is freed.
			other.transform.LookAt(transform);
			isFree = true;
			prisonDoor.SetActive (false);
			SetWalking();
			StartCoroutine(StartShootForPoliceman());
		}
	}

	public IEnumerator StartShootForPoliceman()
	{	   
		GetComponent<AudioSource>().Play ();
		yield return new WaitForSeconds(1);
		// Stars are only ever raised to 3 here, never lowered.
		if (PlayerScript._CurrentStar < 3)
		{
			PlayerScript._CurrentStar = 3;
			
			GameObject.Find("MAX").GetComponent<PlayerScript>().SetStars ();
		}	
		// A numberWayPoint of 0 means there is no waypoint to mark.
		if (numberWayPoint > 0)
		{
			GameControllerScript.SetCheckedWayPoint (numberWayPoint, true);
		}	
		yield return new WaitForSeconds(3);
		// After the 3 s delay, every Enemy-tagged object with PoliceWalkScript starts chasing, and
		// its WalkinPersonScript is switched off.
		GameObject[] _list = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject item in _list)
		{
			if (item.GetComponent<PoliceWalkScript>())
			{
				item.GetComponent<PoliceWalkScript>().enabled = true;
			}
			if (item.GetComponent<WalkinPersonScript>())
			{
				item.GetComponent<WalkinPersonScript>().enabled = false;
			}
		}	
	}
}

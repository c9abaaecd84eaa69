/*
 * Keeps one radar marker per object in the static trackedObjects list. createRadarObjects must be
 * called after that list changes: it destroys the old markers and parents a new marker to each
 * non-null object. Update then places each marker on a ring of radius switchDistance around this
 * transform. It points each one toward its object and turns it against this transform's yaw.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarScript : MonoBehaviour
{
	public GameObject radarPrefab;
	public float switchDistance;
	public Transform helpTransform;
	
	private List<GameObject> radarObjects = new List<GameObject>();
	private List<GameObject> borderObjects = new List<GameObject>();
	
	public static List<GameObject> trackedObjects = new List<GameObject>();
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// With an empty list, markers are left where they are, even ones that already exist.
		if (trackedObjects.Count == 0)
		{
			return;
		}	
		// Markers sit on a ring of radius switchDistance around this transform, each in the
		// direction of its tracked object, the marker's parent.
		for (int i = 0; i < borderObjects.Count; i++)
		{
			{ 
				// helpTransform serves only as a scratch object for finding the direction, so its
				// own rotation is overwritten on each marker.
				helpTransform.LookAt(borderObjects[i].transform.parent);
				borderObjects[i].transform.position = transform.position + switchDistance * helpTransform.forward;
				
				// Offsetting by negative yaw keeps markers lying flat and fixed on screen as this
				// transform turns.
				borderObjects[i].transform.rotation = Quaternion.Euler(90, 0, -transform.rotation.eulerAngles.y);
				borderObjects[i].layer = LayerMask.NameToLayer("Radar");
			}
		}	
	}
	
	
	public void createRadarObjects()
	{
		for (int i = 0; i < borderObjects.Count; i++)
		{
			Destroy(borderObjects[i]);
		}

		borderObjects.Clear();
		radarObjects.Clear();
			
		foreach (GameObject trackedObject in trackedObjects)
		{
			if (trackedObject != null)
			{
				GameObject borderObject = Instantiate(
														radarPrefab, 
														trackedObject.transform.position, 
														Quaternion.Euler(90, 0, 0)) as GameObject;
				borderObject.transform.parent = trackedObject.transform;
				borderObjects.Add(borderObject);
				radarObjects.Add(borderObject);
			}
		}	
	}	
}

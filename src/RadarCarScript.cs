using UnityEngine;
using System.Collections.Generic;

public class RadarCarScript : MonoBehaviour
{
	public GameObject radarPrefab;
	public float switchDistance;
	public Transform helpTransform;
	public bool _IsShown;
	public GameObject cameraRadar;
	private float resol;
	public bool _IsHaveBottomBanner;
	
	private List<GameObject> radarObjects = new List<GameObject>();
	private List<GameObject> borderObjects = new List<GameObject>();
	
	public static List<GameObject> trackedObjects = new List<GameObject>();
	/// <summary>
	/// Moves the radar camera to local z cameraDepth, set by aspect ratio. At 16:9, resol is 17.78
	/// and cameraDepth becomes 98 - 7.78 * 16.35 ≈ -29.2. With the banner it starts from 32 instead.
	/// </summary>
	void Start ()
	{
		if (_IsHaveBottomBanner)
		{
			cameraDepth = 32;
		}
		resol = (float) Screen.width / Screen.height * 10;
		cameraDepth = cameraDepth - (resol - 10) * 16.35f;
		cameraRadar.transform.localPosition = new Vector3(cameraRadar.transform.localPosition.x,
		                                                  cameraRadar.transform.localPosition.y,
		                                                  cameraDepth);
	}
	
	/// <summary>
	/// Field initializers run before Start, so Start sees 98 here unless the banner overrides it.
	/// </summary>
	private float cameraDepth = 98;

	// Update is called once per frame
	void Update()
	{
		if (!_IsShown)
		{
			return;
		}	
		if (trackedObjects.Count == 0)
		{
			return;
		}	
		// Each marker is placed switchDistance from this transform, toward its tracked object, the
		// marker's parent.
		for (int i = 0; i < borderObjects.Count; i++)
		{
			{ 
				helpTransform.LookAt(borderObjects[i].transform.parent);
				borderObjects[i].transform.position = transform.position + switchDistance * helpTransform.forward;
				borderObjects[i].layer = LayerMask.NameToLayer("RadarCar");
			}
		}	
	}
	
	
	public void createRadarObjects()
	{
		// Earlier markers are destroyed first so repeat calls don't stack duplicates.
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
				// One marker per non-null tracked object, parented to it.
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

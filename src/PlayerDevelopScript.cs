using UnityEngine;

public class PlayerDevelopScript : MonoBehaviour {
	private Animator animControll;
	private Animation anim;
	// Use this for initialization
	void Start () {
		// Plays the model through the Animator only and switches off player control in the child
		// PlayerScript.
		animControll= GetComponent<Animator> ();
		animControll.enabled=true;
		anim= GetComponent<Animation> ();
		anim.enabled = false;
		animControll.SetTrigger ("WalkPistol");
		GetComponentInChildren<PlayerScript> ().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

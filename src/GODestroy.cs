/*
 * Once the player has moved distDeath past this object along the diagonal, measured as the mean of
 * x and z, the script disables itself and sends DestroyObject to its own object.
 */
using UnityEngine;

public class GODestroy : MonoBehaviour {

	public PlayerController playerController;

	public const float distDeath = 2f;

	private Transform myTransform;

	// Use this for initialization
	void Awake () {

		myTransform = gameObject.GetComponent<Transform>();

	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(playerController.GetDistOfZero >= GetOfZero() + distDeath){
			enabled = false;
			SendMessage("DestroyObject");
		}

	}

	private float GetOfZero(){
		return (myTransform.position.x + myTransform.position.z)/2f;
	}

	public void StartGODestroy(){
		enabled = true;
	}






}

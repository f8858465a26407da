using UnityEngine;
using UnityEngine.UI;

public class ButtonClose : MonoBehaviour {

	public WindowBanner mc_WindowBanner;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnMouseDown(){

		// Shrinks the button while it is pressed. Releasing restores full scale and closes the
		// banner.
		transform.localScale = new Vector3(0.9f,0.9f,0);
	
	}



	void OnMouseUp(){

		transform.localScale = Vector3.one;

		mc_WindowBanner.Close ();
	
	}
}

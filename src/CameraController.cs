/*
 * Makes the camera follow the target along the diagonal, at the mean of the target's x and z plus
 * the starting offset. A teleport switches to a smooth move from the current spot toward the
 * follow point. The particle effects pause during game over and resume otherwise.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public Transform target;
	private Vector3 Displacement;


	private Vector3 tpDisplacement;
	private Transform myTransform;
	private bool Teleportation;
	private Vector3 PosStartTeleport;
	private Vector3 PosTeleport;
	private float timeLerp;
	public ParticleSystem particle_1;
	public ParticleSystem particle_2;

	void Awake(){

		myTransform = gameObject.GetComponent<Transform>();

	}

	// Use this for initialization
	void Start () {

		Displacement = myTransform.position;
	
	}

	void LateUpdate () {



		if (CoreGame.curStatusGame != CoreGame.StatusGame.GamesOver &&  particle_1.isPaused) {
			particle_1.Play ();
			particle_2.Play ();
		}else if(CoreGame.curStatusGame == CoreGame.StatusGame.GamesOver &&  !particle_1.isPaused){
			particle_1.Pause ();
			particle_2.Pause ();
		}


		if (CoreGame.curStatusGame != CoreGame.StatusGame.GamesOver) {


			if (!Teleportation) {
				// Averaging x and z keeps the camera on the x = z line, e.g. a target at (4, 0, 2)
				// gives (3, 0, 3) before the offset is added.
				float pos = (target.position.x + target.position.z) / 2f;
				myTransform.position = new Vector3 (pos, 0, pos) + (Displacement + tpDisplacement);

			} else {
		
				float pos = (target.position.x + target.position.z) / 2f;

				PosTeleport = new Vector3 (pos, 0, pos) + Displacement;

				timeLerp += Time.deltaTime;
				myTransform.position = Vector3.Lerp (PosStartTeleport, PosTeleport, timeLerp);


				// Lerp clamps its factor at 1, so from one second on the camera sits on the moving
				// follow point until normal following resumes at 1.2.
				if (timeLerp >= 1.2f) {
					Teleportation = false;
				}


			}
		}

	}




	public void Restart(){
		CancelInvoke ("tel");
		Teleportation = false;
		tpDisplacement = Vector3.zero;
	}

	public void Teleport(float pos){

		
		tpDisplacement.x -= pos;
		tpDisplacement.z -= pos;

		tel ();
		
	}

	
	
	void tel(){

		tpDisplacement = Vector3.zero;
		Teleportation = true;
		PosStartTeleport = myTransform.position;
		timeLerp = 0;

	}

}

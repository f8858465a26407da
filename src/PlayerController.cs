/*
 * Moves the ball while a game runs and ends the game once it leaves every block. Update turns each
 * click into a switch between +z and +x and adds a point. FixedUpdate moves the ball, carries it
 * through active portals, counts money bonuses and checks for ground beneath it. The map, game and
 * sound are reached only through their static myAddress fields, so those must be set before it
 * rolls. StartGame starts the rolling, and RestartGame puts position, direction, score and money
 * back.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public CameraController cameraController;
	public float Speed = 4f;

	[HideInInspector] public int Score;
	[HideInInspector] public int Money;

	private Transform myTransform;
	private Vector3 StartPos;
	private bool Rolling = false;
	private int Direction = 0;	// 1 is +x, 0 is +z, as GeneratorMap sets the portals

	/// <summary>
	/// Half of x plus z. At speed 4 a 0.02 s step moves one axis by 0.08, so this grows by 0.04
	/// whichever way the ball rolls.
	/// </summary>
	public float GetDistOfZero{
		get{
			return (myTransform.position.x + myTransform.position.z)/2f;
		}
	}

	void Awake(){

		myTransform = gameObject.GetComponent<Transform>();
		StartPos = myTransform.position;

	}

	void Update () {
		if(Rolling && Input.GetMouseButtonDown(0)){
			Direction = 1 - Direction;
			Score ++;
			CoreGame.myAddress.UpdateScore ();
		}
	}

	void FixedUpdate () {
		if(!Rolling)
			return;

		myTransform.position += (Direction == 1 ? Vector3.right : Vector3.forward) * Speed * Time.deltaTime;

		GeneratorMap map = GeneratorMap.myAddress;

		foreach(TeleportCore tc in map.Teleport){
			if(tc.Active && Touch(tc.transform.position)){
				// The camera is shifted by how far this measure jumps through the portal; a jump
				// from 5 to 12 gives 7.
				float pos = GetDistOfZero;
				myTransform.position = new Vector3(tc.EndPos.x, myTransform.position.y, tc.EndPos.z);
				Direction = tc.EndDir;
				cameraController.Teleport(GetDistOfZero - pos);
				break;
			}
		}

		foreach(InfoBonus ib in map.Bonus){
			if(ib.Active && Touch(ib.myTransform.position) && ib.GetTypeBonus() == InfoBonus.TypeBonus.Money){
				Money ++;
				AudioCore.myAddress.PlaySound(AudioCore.TypeSound.CrystalUp);
			}
		}

		if(!OnBloc()){
			Rolling = false;
			AudioCore.myAddress.PlaySound(AudioCore.TypeSound.GameOver);
			CoreGame.myAddress.GamesOver();
		}
	}

	bool OnBloc(){
		GeneratorMap map = GeneratorMap.myAddress;

		if(map.StartBloc.Active && Touch(map.StartBloc.myTransform.position))
			return true;

		foreach(InfoBloc ib in map.Bloc){
			if(ib.Active && Touch(ib.myTransform.position))
				return true;
		}
		return false;
	}

	// Within a block's half width, in x and in z.
	bool Touch(Vector3 pos){
		return Mathf.Abs(pos.x - myTransform.position.x) <= 1f && Mathf.Abs(pos.z - myTransform.position.z) <= 1f;
	}

	public void StartGame(){
		Rolling = true;
	}

	public void RestartGame(){
		Rolling = false;
		myTransform.position = StartPos;
		Direction = 0;
		Score = 0;
		Money = 0;
		cameraController.Restart ();
	}
}

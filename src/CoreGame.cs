/*
 * Moves the game between menu, play and game over, switches the matching UI panels and tells the
 * player and the map to start or reset. Best score and coins are loaded from PlayerPrefs in Start
 * and saved on each game over. Other scripts read the static state and instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoreGame : MonoBehaviour {
	public enum StatusGame{Menu,Game,GamesOver}
	public static StatusGame curStatusGame;
	public GameObject MainMenuObject;
	public Animator MainMenuAnimator;
	public GameObject GameMenuObject;
	public GameObject GOverMenuObject;

	public Text GameLabelScore;
	public Text BestScoreLabel;
	public Text HowMuchMoneyLabel;

	public static CoreGame myAddress = null;

	public PlayerController playerController;
	public GeneratorMap mc_GeneratorMap;

	public GameObject ExplosionBonus;


	public static int BestScore;
	public static int Money;

	private bool FirstLoss = true;

	private int CounterOpenAd;


	public List<SopProduct> listProduct = new List<SopProduct>();

	void Awake(){

		myAddress = this;

	}

	// Use this for initialization
	void Start () {

		BestScore = PlayerPrefs.GetInt ("BestScore",0);
		Money = PlayerPrefs.GetInt ("Money",0);

		UpdateMainMenuData ();

	}
	
	// Update is called once per frame
	void Update () {
		// Escape returns to the menu from play or game over. In the menu it first closes an open
		// shop and quits only when no shop is open.
		if(Input.GetKeyDown(KeyCode.Escape)){

			if(curStatusGame != StatusGame.Menu)
				RestartGame();
			else{
				if(ShopCore.myAddress.openShop){
					ShopCore.myAddress.OpenCloseShop(false);
				}else{
					Application.Quit();
				}
					
			}
		}
	}

	public void SaveData(){
		
		PlayerPrefs.SetInt ("BestScore",BestScore);
		PlayerPrefs.SetInt ("Money",Money);
		
	}

	public void StartGame(){
		curStatusGame = StatusGame.Game;

		// The main menu is hidden 0.9 s later, which leaves time for its Close animation.
		// RestartGame cancels this call so that a pending call cannot hide the menu it reopens.
		Invoke("StartCloseMainMenu",0.9f);

		GameMenuObject.SetActive (true);
		MainMenuAnimator.SetTrigger ("Close");

		playerController.StartGame ();

		UpdateScore ();
	}

	void StartCloseMainMenu(){
				MainMenuObject.SetActive (false);
				GOverMenuObject.SetActive (false);
	}

	public void RestartGame(){
		CancelInvoke ("StartCloseMainMenu");

		MainMenuObject.SetActive (false);
		curStatusGame = StatusGame.Menu;

		playerController.RestartGame ();
		mc_GeneratorMap.RestartLevel ();

		UpdateMainMenuData ();

		MainMenuObject.SetActive (true);
		GameMenuObject.SetActive (false);
		GOverMenuObject.SetActive (false);
	}

	public void GamesOver(){
			DelayGamesOver();
	}

	void DelayGamesOver(){
		CounterOpenAd ++;
		// An interstitial ad is shown on every third game over, and then the counter resets.
		if(CounterOpenAd == 3){
			CounterOpenAd = 0;
			GoogleAdMobManager.GetInstance().ShowInterstitialAd();
		}
		if (playerController.Score > BestScore) {
			BestScore = playerController.Score;
		}

		// The run's coins are always added to the total, while the best score changes only when
		// this run's score is higher.
		Money += playerController.Money;
		SaveData ();

		curStatusGame = StatusGame.GamesOver;
		GameMenuObject.SetActive (false);
		GOverMenuObject.SetActive (true);
	}

	public void UpdateScore(){
		GameLabelScore.text = "Score: " + playerController.Score.ToString ();
	}

	public void UpdateMainMenuData(){
		BestScoreLabel.text = "Best score: " + BestScore;
		HowMuchMoneyLabel.text =  "x " + Money;
	}

	public void BonusExplosion(Vector3 pos){
		Instantiate (ExplosionBonus, pos, Quaternion.identity);
	}

	public void OpenUrl(string url){

		// Each fixed key opens its own store page, and any other key does nothing.
		if (url == "Like") {
			Application.OpenURL ("market://details?id=com.examplestudio.ZigZagPortal");
		}else if (url == "MoreGame") {
			Application.OpenURL ("market://search?q=pub:Example Studio Mobile");
		}
		else if (url == "Banner_1") {
			Application.OpenURL ("market://details?id=com.examplestudio.JumpyBlock");
			print ("Banner_1");
		} else if (url == "Banner_2") {
			print ("Banner_2");
			Application.OpenURL ("market://details?id=com.examplestudio.BlockPuzzle");
		}
	}
}

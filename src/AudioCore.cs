/*
 * Plays one-shot sound effects and toggles all audio between muted and full volume, saves that
 * choice in PlayerPrefs and shows it on a button sprite. Other scripts reach it through the static
 * instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioCore : MonoBehaviour {


	public enum TypeSound{Button,CrystalUp,GameOver,purchaseYes,purchaseNo}
	public static AudioCore myAddress;

	public Image Button_Sound;
	public Sprite OnSound;
	public Sprite OffSound;

	public AudioSource AudioSounds;
	public AudioClip[] SoundClip;

	void Awake(){

		myAddress = this;

	}


	// Use this for initialization
	void Start () {
		AudioListener.volume = PlayerPrefs.GetFloat ("AudioVolume",1);

		UpdateButtonSound ();
	
	}

	public void PlaySound(TypeSound tp){

		// The enum value is the array index, so SoundClip must hold its clips in TypeSound order.
		AudioSounds.PlayOneShot (SoundClip [(int)tp]);

	}

	private void UpdateButtonSound(){

		if (AudioListener.volume == 0)
			Button_Sound.sprite = OffSound;
		else
			Button_Sound.sprite = OnSound;
	}

	public void ClickButtonSound(){

		if (AudioListener.volume == 0)
			AudioListener.volume = 1;
		else
			AudioListener.volume = 0;

		PlayerPrefs.SetFloat ("AudioVolume",AudioListener.volume);

		UpdateButtonSound ();

	}


}

/*
 * Downloads a list of banner entries and picks one at random that is not this game. Its image goes
 * to WindowBanner, taken from the cache when the URL and version match, or else downloaded and
 * then cached. When the Ads preference is 1, nothing is loaded and the per-slot cache keys are
 * deleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PixieBannerController : MonoBehaviour {

	private WindowBanner mc_WindowBanner;

	
	public string NameInspector = string.Empty;
	public string nameGame = string.Empty;


	private string urlGame = string.Empty;
	private string VersionBanner = string.Empty;

	void Awake(){
		mc_WindowBanner = gameObject.GetComponent<WindowBanner> ();
	}

	void Start () {
		if (PlayerPrefs.GetInt ("Ads", 0) == 1) {

			if(PlayerPrefs.HasKey("NumberBanner")){
				int CacheNumberBanner = PlayerPrefs.GetInt ("NumberBanner", 0);
				for(int i = 0; i < CacheNumberBanner; i++){
					PlayerPrefs.DeleteKey("URL_"+i);
					PlayerPrefs.DeleteKey("VER_"+i);
					PlayerPrefs.DeleteKey("Texture1_"+i);
					PlayerPrefs.DeleteKey("Texture2_"+i);
				}
			}


			return;
		}

		StartCoroutine (LoadInstruction ());

	}

	IEnumerator LoadInstruction(){
		
		WWW wwwLoad = new WWW("http://banners.example/AndroidBannerGames/"+NameInspector);
		yield return wwwLoad;

		// Ads is checked again after the download, so a change made during the wait still stops
		// the banner.
		if (PlayerPrefs.GetInt ("Ads", 0) == 0) {

			if(wwwLoad.error == null){
				string str = wwwLoad.text;
				string[] allstr = str.Split (new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);

				List<InputBannersData> listData = new List<InputBannersData>();

				for(int i = 0; i < allstr.Length; i++){

					// Each line holds name^version^banner URL^game URL. Lines with a different
					// field count, and lines naming this game, are skipped. Empty fields are
					// dropped by the split and so change the count.
					string[] datasplit = allstr[i].Split(new string[]{"^"}, System.StringSplitOptions.RemoveEmptyEntries);

					if(datasplit.Length == 4 && datasplit[0] != nameGame){
						listData.Add(new InputBannersData(datasplit[0],datasplit[1],datasplit[2],datasplit[3]));
					}
				}

				if(listData.Count > 0){
					// The integer Random.Range excludes its upper bound, so any valid index can be
					// chosen.
					int SelectIdBanner = Random.Range(0,listData.Count);

					InputBannersData DataBanner = listData[SelectIdBanner];

					urlGame = DataBanner.url_game;
					VersionBanner = DataBanner.version;
					mc_WindowBanner.identifierBanner = DataBanner.name;
					if(CacheBanner.TakenFromCache(DataBanner.url_banner, VersionBanner))
						mc_WindowBanner.SetBanner(CacheBanner.GetCacheBanner(), urlGame, VersionBanner);
					else
						StartCoroutine(LoadBanner(DataBanner.url_banner));
				}

			}else{
				print(wwwLoad.error);
			}
		}
	}

	IEnumerator LoadBanner(string url){

		WWW wwwLoad = new WWW(url);
		yield return wwwLoad;
		
		if(wwwLoad.error == null){
			CacheBanner.SetCacheBanner(wwwLoad.texture, url, VersionBanner);
			mc_WindowBanner.SetBanner(wwwLoad.texture,urlGame, VersionBanner);
		}else{
			print(url);
			print(wwwLoad.error);
		}
		
	}

}

/*
 * Caches banner images in PlayerPrefs in numbered slots, with a URL and a version for each slot.
 * TakenFromCache sets the static slot index: a slot with a matching URL, or the next free one. It
 * must run before SetCacheBanner or GetCacheBanner, which both use that index.
 */
using UnityEngine;

public class CacheBanner{

	public static bool TakenFromCache(string url,string ver){
		UpdateBanner = false;
		int CacheNumberBanner = PlayerPrefs.GetInt ("NumberBanner", 0);
		if (CacheNumberBanner == 0) {
			PlayerPrefs.SetInt ("NumberBanner",0);
			return false;
		}

		for (int i = 0; i <= CacheNumberBanner; i++) {
			if(PlayerPrefs.GetString("URL_"+i.ToString()) == url){
				if(PlayerPrefs.GetString("VER_"+i.ToString()) == ver){
					idBanner = i;
					return true;
				}else{
					idBanner = i;
					// When the URL matches but the version differs, the slot is reused, so saving
					// does not raise NumberBanner.
					UpdateBanner = true;
					return false;
				}
			}
		}

		idBanner = PlayerPrefs.GetInt ("NumberBanner", 0);
		return false;

	}

	private static int idBanner = 0;
	private static bool UpdateBanner = false;

	public static void SetCacheBanner(Texture2D textur, string url, string ver){
		PlayerPrefs.SetString ("URL_"+idBanner.ToString(), url);
		PlayerPrefs.SetString ("VER_"+idBanner.ToString(), ver);

		string FullString = System.Convert.ToBase64String (textur.EncodeToPNG ());
		// The Base64 PNG is split into two halves under separate keys, and GetCacheBanner joins
		// them in the same order.
		PlayerPrefs.SetString ("Texture1_"+idBanner.ToString(),FullString.Remove(FullString.Length/2));
		PlayerPrefs.SetString ("Texture2_"+idBanner.ToString(),FullString.Remove(0,FullString.Length/2));
		if(!UpdateBanner)
		PlayerPrefs.SetInt ("NumberBanner", idBanner + 1);
	}


	public static Texture2D texture;
	public static Texture2D GetCacheBanner(){
		string FullString = PlayerPrefs.GetString ("Texture1_" + idBanner.ToString ()) + PlayerPrefs.GetString ("Texture2_" + idBanner.ToString ());

		// The image is decoded into the shared texture that WindowBanner.Start assigns, so every
		// call returns that same object.
		texture.LoadImage ((System.Convert.FromBase64String(FullString)));

		return texture;
	}

	

}

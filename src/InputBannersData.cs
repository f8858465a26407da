/*
 * Holds one parsed banner entry: game name, banner version, image URL and game page URL.
 */
using UnityEngine;

public class InputBannersData{

	public string name;
	public string version;
	public string url_banner;
	public string url_game;

	public InputBannersData(string _name,string _version, string _url_banner,string _url_game){
		name = _name;
		version = _version;
		url_banner = _url_banner;
		url_game = _url_game;
	}

}

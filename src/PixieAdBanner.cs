/*
 * Gives static access to the WindowBanner that registers itself in Awake, and Show and Close need
 * that registration first.
 */
using UnityEngine;

public class PixieAdBanner{

    private static WindowBanner _wb;

	public static void init(WindowBanner wb){
        _wb = wb;
    }
    public static void ShowAd()
    {
        _wb.Show();
	}

    public static void Close()
    {
        _wb.Close();    
    }
}

/*
 * Offers a once-per-day share reward. Awake compares the saved day of month with today's, and
 * UpdateButton shows the bonus or plain look. A bonus click saves today, opens Android sharing,
 * and ten seconds later restores the look, adds 15 money and saves.
 */
using UnityEngine;
using System;

public class ButtonShare : MonoBehaviour
{
    public GameObject TextObject;
    public GameObject Logo;
    public UnityEngine.UI.Image ButtonImage;
    public Sprite SpriteShare_1;
    public Sprite SpriteShare_2;

    bool Bonus = false;

    void Awake()
    {
        // The default -1 never matches a day of month (1 to 31), so a device with no saved value
        // starts with the bonus available.
        if (PlayerPrefs.GetInt("BonusShare", -1) != DateTime.Now.Day)
        {
            Bonus = true;
        }
    }

    void Start()
    {
        UpdateButton();
    }

    void UpdateButton()
    {
        if (Bonus)
        {
            TextObject.SetActive(true);
            Logo.SetActive(true);
            ButtonImage.sprite = SpriteShare_1;
        }
        else
        {
            TextObject.SetActive(false);
            Logo.SetActive(false);
            ButtonImage.sprite = SpriteShare_2;
        }
    }


    public void ButtonClik()
    {
        if (Bonus)
        {
            PlayerPrefs.SetInt("BonusShare", DateTime.Now.Day);
            Bonus = false;
            Invoke("InvokeButtonClik", 10f);
        }

        string msg = "Lets play ZigZag Portal!";
        string url = "It's amazing https://play.google.com/store/apps/details?id=com.AlriTix.ZigZagPortal";

        AndroidSocialGate.StartShareIntent(msg, url, string.Empty);
    }

    void InvokeButtonClik()
    {
        UpdateButton();
        CoreGame.Money += 15;
        CoreGame.myAddress.SaveData();
    }
}

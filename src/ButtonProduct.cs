/*
 * A shop product button whose cost text, preview and listed images start fully transparent in
 * Awake. SetAlpha recolours all of them together, and a click passes idProduct to
 * ShopCore.ProductClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ButtonProduct : MonoBehaviour
{
    public GameObject Active;

    public Text TextCost;
    public Image ImagePreviewProduct;

    public GameObject NewProduct;

    [HideInInspector]
    public int idProduct;

    public List<Image> ListImage = new List<Image>();

    void Awake()
    {
        Color tmp = Color.white;
        tmp.a = 0;
        SetAlpha(tmp);
    }

    void Start()
    {
    } 

    public void ButtonClick()
    {
        ShopCore.myAddress.ProductClick(idProduct);
    }

    public void SetAlpha(Color color)
    {
        TextCost.color = color;
        ImagePreviewProduct.color = color;
        foreach (Image tmp in ListImage)
        {
            tmp.color = color;
        }
    }
}

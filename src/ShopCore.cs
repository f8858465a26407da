/*
 * Runs the ball shop: which balls are bought, which is selected and what each product button
 * shows. Purchases are kept in PlayerPrefs under BuyProduct_ plus the index, and the choice under
 * SelectProduct. Prices and money come from CoreGame, whose listProduct needs an entry for every
 * product button. Each change ends in UpdateShop, which also sets the ball's sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopCore : MonoBehaviour {

	public static ShopCore myAddress;

	public GameObject ShopObject;
	public SpriteRenderer PlayerSprite;
	public List<ButtonProduct> ListButtonProduct = new List<ButtonProduct>();

	[HideInInspector] public bool openShop = false;

	void Awake(){

		myAddress = this;

	}

	void Start () {

		UpdateShop ();

	}

	public void OpenCloseShop(bool open){
		openShop = open;
		ShopObject.SetActive (open);

		UpdateShop ();

		Color color = Color.white;
		// Product buttons are fully opaque while the shop is open and transparent while it is
		// closed.
		color.a = open ? 1 : 0;
		foreach (ButtonProduct bp in ListButtonProduct) {
			bp.SetAlpha (color);
		}
	}

	bool IsBought(int id){
		return CoreGame.myAddress.listProduct [id].Price == 0 || PlayerPrefs.GetInt ("BuyProduct_" + id, 0) == 1;
	}

	void UpdateShop(){
		List<SopProduct> listProduct = CoreGame.myAddress.listProduct;
		int select = PlayerPrefs.GetInt ("SelectProduct", 0);

		for (int i = 0; i < ListButtonProduct.Count; i++) {
			ButtonProduct bp = ListButtonProduct [i];
			bp.idProduct = i;
			bp.ImagePreviewProduct.sprite = listProduct [i].SpriteProduct;
			bp.TextCost.text = IsBought (i) ? string.Empty : listProduct [i].Price.ToString ();
			bp.Active.SetActive (i == select);
			// New marks a ball that is not yet bought but that the player can now afford.
			bp.NewProduct.SetActive (!IsBought (i) && CoreGame.Money >= listProduct [i].Price);
		}

		PlayerSprite.sprite = listProduct [select].SpriteProduct;
	}

	public void ProductClick(int idProduct){
		if (!IsBought (idProduct)) {
			int price = CoreGame.myAddress.listProduct [idProduct].Price;
			// Too little money plays a sound and returns before the selection changes.
			if (CoreGame.Money < price) {
				AudioCore.myAddress.PlaySound (AudioCore.TypeSound.purchaseNo);
				return;
			}
			CoreGame.Money -= price;
			PlayerPrefs.SetInt ("BuyProduct_" + idProduct, 1);
			CoreGame.myAddress.SaveData ();
			CoreGame.myAddress.UpdateMainMenuData ();
			AudioCore.myAddress.PlaySound (AudioCore.TypeSound.purchaseYes);
		}

		PlayerPrefs.SetInt ("SelectProduct", idProduct);
		UpdateShop ();
	}

	public void BuyAll(){
		for (int i = 0; i < CoreGame.myAddress.listProduct.Count; i++) {
			PlayerPrefs.SetInt ("BuyProduct_" + i, 1);
		}
		UpdateShop ();
	}
}

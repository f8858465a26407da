/*
 * Price and sprite of one ball offered in the shop.
 */
using UnityEngine;
using System;

[Serializable]
public class SopProduct
{
	public int Price;
	public Sprite SpriteProduct;
}

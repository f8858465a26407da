/*
 * Holds tile definitions and their sprites for map blocks. Each TileBloc names a sprite by index,
 * a rotation and four border flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataBloc : MonoBehaviour {

	public List<TileBloc> ListTileBloc = new List<TileBloc>();
	public List<Sprite> ListTBSprite = new List<Sprite>();

}

[System.Serializable]
public class TileBloc
{
	public int spriteId;
	public float spriteRotation;
	public bool[] BorderEnable = new bool[4];
	public bool[] Border = new bool[4];
}

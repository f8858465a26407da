using UnityEngine;
using System.Collections.Generic;

public class DataBloc : MonoBehaviour {

	public List<TileBloc> ListTileBloc = new List<TileBloc>();
	public List<Sprite> ListTBSprite = new List<Sprite>();

}

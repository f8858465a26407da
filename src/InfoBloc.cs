/*
 * A pooled map tile. Init sets its sprite, rotation, full opacity and four edge pieces from a
 * TileBloc and starts its GODestroy. DestroyObject makes FixedUpdate sink and fade it until it
 * drops below y -4. It is then parked and marked inactive so GeneratorMap can reuse it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

[Serializable]
public class BlocBorder       //Отношении к текстурам бортов, для упрощения кода.
{
    public Sprite Border_0;//Если во время наползания. Борт выпирает, то вторая текстура!
    public Sprite Border_1;

                        //Это четыре спрайта границ.
    public List<SpriteRenderer> ListBorder = new List<SpriteRenderer>();

    /// <summary>
    /// For each of the four edges, BorderEnable shows or hides the piece, and Border picks Border_1
    /// when true or Border_0 when false. Both arrays and ListBorder need at least four entries.
    /// </summary>
    public void Update(bool[] BorderEnable, bool[] Border)
    {
        for (int i = 0; i < 4; i++)
        {
            if (BorderEnable[i])
            {
                ListBorder[i].gameObject.SetActive(true);

                if (Border[i])
                {
                    ListBorder[i].sprite = Border_1;
                }
                else
                {
                    ListBorder[i].sprite = Border_0;
                }
            }
            else
            {
                ListBorder[i].gameObject.SetActive(false);
            }
        }
    }
}

public class InfoBloc : MonoBehaviour
{

    public Transform myTransform;
    public bool Active = false;

    public SpriteRenderer TileSprite;
    public Transform MeshBloc;

    public DataBloc dataBloc;
    public BlocBorder blocBorder = new BlocBorder();

    private Color colorTileSprite = Color.white;

    private bool ObjectDestroy = false;

    public TileBloc curListTileBloc = new TileBloc();
    public GODestroy gODestroy;
    
    void Start () 
	{		
	}

    void FixedUpdate()
    {
        if (Active)
        {
            if (this.ObjectDestroy)
            {
                // Sinks 5 units per second while alpha drops 0.05 per physics step, so at the
                // default 50 steps per second the tile is invisible after 20 steps (0.4 s), when
                // it is only 2 units lower.
                myTransform.position += Vector3.down * 5 * Time.deltaTime;

                colorTileSprite.a -= 0.05f;

                TileSprite.color = colorTileSprite;

                if(myTransform.position.y < -4)
                {
                    RemoveBloc();
                }
            }
        }
    }

    void RemoveBloc()
    {
        ObjectDestroy = false;
        Active = false;
        myTransform.position = new Vector3(20, 0, -20);
    }

    public void Init(TileBloc tb)
    {
        this.ObjectDestroy = false;
        this.curListTileBloc = tb;

        this.TileSprite.sprite = dataBloc.ListTBSprite[curListTileBloc.spriteId];
        this.TileSprite.transform.localEulerAngles = new Vector3(90, curListTileBloc.spriteRotation, 0);
        colorTileSprite.a = 1.0f;
        this.TileSprite.color = colorTileSprite;

        blocBorder.Update(curListTileBloc.BorderEnable, curListTileBloc.Border);

        gODestroy.StartGODestroy();
    }

    public void DestroyObject()
    {
        ObjectDestroy = true;
    }

}

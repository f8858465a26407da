/*
 * A pooled pickup. GetTypeBonus deactivates it, calls CoreGame's BonusExplosion at its world
 * position, parks it off the track and returns its type; DestroyObject parks and deactivates it
 * after half a second.
 */
using UnityEngine;

public class InfoBonus : MonoBehaviour
{
    public enum TypeBonus
    {
        Watch,
        Money
    }

    public Transform myTransform;
    public TypeBonus typeBonus;

    private bool active = false;

    void Start ()
    {
	
	}

    public bool Active
    {
        get
        {
            return this.active;
        }
        set
        {
            // Activating sends StartGODestroy to this object's components, and no receiver is
            // required.
            if (value)
            {
                SendMessage("StartGODestroy", SendMessageOptions.DontRequireReceiver);
            }
            this.active = value;
        }
    }	
	
	void Update ()
    {
	
	}

    public TypeBonus GetTypeBonus()
    {
        Active = false;
        CoreGame.myAddress.BonusExplosion(myTransform.position);
        myTransform.localPosition = new Vector3(-20, 0, -20);
        return typeBonus;
    }

    public void DestroyObject()
    {
        Invoke("dest", 0.5f);
    }
    void dest()
    {
        myTransform.position = new Vector3(-20, 0, -20);
        Active = false;
    }
}

/*
 * A portal: where it sends the ball and which direction the ball takes there. Init arms it, and
 * turning it on also sends StartGODestroy to the object's behaviours. DestroyObject turns it off.
 */
using UnityEngine;

public class TeleportCore : MonoBehaviour
{
    [HideInInspector] public Vector3 EndPos;
    [HideInInspector] public int StartDir;
    [HideInInspector] public int EndDir;

    private bool active = false;

    public bool Active
    {
        get
        {
            return this.active;
        }
        set
        {
            if (value)
            {
                SendMessage("StartGODestroy", SendMessageOptions.DontRequireReceiver);
            }
            this.active = value;
        }
    }

    public void Init(Vector3 end, int startDir, int endDir)
    {
        EndPos = end;
        StartDir = startDir;
        EndDir = endDir;
        Active = true;
    }

    public void DestroyObject()
    {
        Active = false;
    }
}

/*
 * Builds an endless track of pooled tiles in batches: two random walks step 2 units along +x or
 * +z, sometimes jumping a gap, and their positions are merged, sorted by x+z and queued. A
 * coroutine refills the queue when it runs low. Each second it places as many queued tiles,
 * teleports and bonuses as the pools have inactive objects. Each tile's sprite and edges come from
 * which neighbours appear in CopiedObjMapPos, so that list must be filled before tiles are placed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GeneratorMap : MonoBehaviour
{
    public static GeneratorMap myAddress;

    public InfoBloc StartBloc;
    public GameObject BlocObject;
    public GameObject BonusObject;

    /// <summary>
    /// Walk steps per path per batch; each step adds at most one position, and none when the spot
    /// is already taken.
    /// </summary>
    public int HowManyStartBloc = 100;

    public List<InfoBloc> Bloc = new List<InfoBloc>();
    public List<TeleportCore> Teleport = new List<TeleportCore>();
    public List<InfoBonus> Bonus = new List<InfoBonus>();

    Transform myTransform;

    /// <summary>
    /// Per-path cursors kept between batches so each batch continues where its path left off;
    /// RestartLevel replaces them with cursors at the origin.
    /// </summary>
    EndPoint EndPoint_1 = new EndPoint();
    EndPoint EndPoint_2 = new EndPoint();

    /// <summary>
    /// Positions waiting for a tile, consumed from the front by CreateMapObject; GenerateLevel
    /// appends each new batch sorted.
    /// </summary>
    public List<Vector3> ListObjMapPos = new List<Vector3>();
    List<Vector3> CopiedObjMapPos = new List<Vector3>();
    List<Abyss> ListAbyss = new List<Abyss>();
    List<Teleport> ListTeleport = new List<Teleport>();

    public List<Vector3> ListBonusPos = new List<Vector3>();

    /// <summary>
    /// Steps since the last gap, reset for each path, so a gap can come no earlier than the 30th
    /// step of a walk.
    /// </summary>
    private int curBlocBetweenAbyss;
    private const int MinimumBlocBetweenAbyss = 30;

    private const float step = 2.0f;
    private const int widthLevel = 5;

    public InfoBloc startBloc;
    public DataBloc dataBloc;

    void Awake()
    {
        myAddress = this;
        myTransform = GetComponent<Transform>();
        CreateBlocAndBonus();
    }

    /// <summary>
    /// Pools: 9 copies plus the referenced object give 10 bonuses, and 59 copies plus the original
    /// give 60 tiles, which caps how many can be placed at once.
    /// </summary>
    void CreateBlocAndBonus()
    {
        for (int i = 1; i < 10; i++)
        {
            GameObject tmpObj = Instantiate(BonusObject);
            tmpObj.name = "Bonus_" + i;
            tmpObj.transform.parent = myTransform;
            Bonus.Add(tmpObj.GetComponent<InfoBonus>());
        }
        Bonus.Add(BonusObject.GetComponent<InfoBonus>());

        for(int i = 1; i < 60; i++)
        {
            GameObject tmpObj = Instantiate(BlocObject);
            tmpObj.name = "Bloc_" + i;
            tmpObj.transform.parent = myTransform;
            Bloc.Add(tmpObj.GetComponent<InfoBloc>());
        }
        Bloc.Add(BlocObject.GetComponent<InfoBloc>());
    }

    void Start()
    {
        // Generation comes first because getStartTileBloc reads CopiedObjMapPos, which
        // GenerateLevel fills.
        GenerateLevel();
        startBloc.Init(getStartTileBloc());
        CreateLevel();
        StartCoroutine("UpdateCreateLevel");
    }

    void Update()
    {
    
    }

    public void RestartLevel()
    {
        // Stopping before and starting after the rebuild keeps a single placing loop running.
        StopCoroutine("UpdateCreateLevel");
        StartBloc.myTransform.position = Vector3.zero;
        StartBloc.Active = true;

        foreach (InfoBloc i in Bloc) { i.Active = false; }
        foreach (TeleportCore i in Teleport) { i.Active = false; }
        foreach (InfoBonus i in Bonus) { i.Active = false; }

        ListObjMapPos.Clear();
        CopiedObjMapPos.Clear();
        ListAbyss.Clear();
        ListTeleport.Clear();
        ListBonusPos.Clear();

        EndPoint_1 = new EndPoint();
        EndPoint_2 = new EndPoint();

        GenerateLevel();
        CreateLevel();
        startBloc.Init(getStartTileBloc());
        StartCoroutine("UpdateCreateLevel");
    }

    void GenerateLevel()
    {
        // From the second batch on, only the last 35 entries are kept (e.g. 240 entries lose the
        // first 205), so tiles near the old end still count as neighbours and as taken.
        if (CopiedObjMapPos.Count > 2)
        {
            CopiedObjMapPos.RemoveRange(0, CopiedObjMapPos.Count - 35);
        }

        List<Vector3> ListOccupiedSeats = new List<Vector3>();

        // The list passed in is the one being filled, so the second path skips spots the first
        // path took in this batch.
        ListOccupiedSeats.AddRange(GenerateMap(ref EndPoint_1, ListOccupiedSeats));
        ListOccupiedSeats.AddRange(GenerateMap(ref EndPoint_2, ListOccupiedSeats));

        sortMapBloc sorterMapBloc = new sortMapBloc();
        // x+z grows by 2 per move and by 8 or 12 per gap, so this sort interleaves both paths in
        // walking order.
        ListOccupiedSeats.Sort(sorterMapBloc);
        ListObjMapPos.AddRange(ListOccupiedSeats);

        sortAbyss sorterAbyss = new sortAbyss();
        ListAbyss.Sort(sorterAbyss);

        ListBonusPos.Sort(sorterMapBloc);
        
        // The origin is where StartBloc sits, so tiles next to it see it as a neighbour.
        CopiedObjMapPos.Add(Vector3.zero);
        CopiedObjMapPos.AddRange(ListObjMapPos);

        PutPlaceTeleport();
    }

    IEnumerator UpdateCreateLevel()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            if (ListObjMapPos.Count <= 25)
            {
                GenerateLevel();
            }
            CreateLevel();
        }
    }

    void CreateLevel()
    {
        CreateMapObject();
        PutTeleport();
        PutBonus();
    }

    /// <summary>
    /// Walks one path from its saved cursor; cursorCenterMap counts +x moves minus +z moves and
    /// stays within -5..5.
    /// </summary>
    List<Vector3> GenerateMap(ref EndPoint endPoint, List<Vector3> listOccupiedSeats)
    {
        List<Vector3> PosBlock = new List<Vector3>();
        Vector3 cursorPos = endPoint.cursorPos;

        int cursorCenterMap = endPoint.cursorCenterMap;

        curBlocBetweenAbyss = 0;

        for (int i = 0; i < HowManyStartBloc; i++)
        {
            if (!canAbyss())
            {
                // && binds before ||, so a coin flip picks +x unless at 5, and at -5 it goes +x
                // regardless; at 5 it always goes +z.
                if (UnityEngine.Random.Range(0, 2) == 0 && cursorCenterMap < widthLevel || cursorCenterMap == -widthLevel)
                {
                    cursorPos.x += step;
                    cursorCenterMap++;
                }
                else if (cursorCenterMap > -widthLevel)
                {
                    cursorPos.z += step;
                    cursorCenterMap--;
                }
            }
            else
            {
                // A gap jumps 2 or 3 steps in both x and z (Range excludes 4), so cursorCenterMap
                // is unchanged.
                Abyss abyss = new Abyss();
                abyss.startPos = cursorPos;

                int chanceAbyss = UnityEngine.Random.Range(2, 4);

                cursorPos.x += step * chanceAbyss;
                cursorPos.z += step * chanceAbyss;

                abyss.EndPos = cursorPos;
                ListAbyss.Add(abyss);
            }

            // Crossing paths or spots from recent batches yield no second tile; one in ten new
            // spots also gets a bonus.
            if (!listOccupiedSeats.Contains(cursorPos) && !CopiedObjMapPos.Contains(cursorPos))
            {
                if(UnityEngine.Random.Range(0,10) == 0 && !ListBonusPos.Contains(cursorPos))
                {
                    ListBonusPos.Add(cursorPos);
                }
                PosBlock.Add(cursorPos);
            }


        }

        // Resumes from the last position actually added, not the walk's final spot, when its last
        // spots were taken.
        endPoint.cursorPos = PosBlock[PosBlock.Count - 1];
        endPoint.cursorCenterMap = cursorCenterMap;
        return PosBlock;
    }

    void PutPlaceTeleport()
    {
        foreach(Abyss i in ListAbyss)
        {
            bool[] blTypeBorder = getAroundTpBloc(i.startPos);
            bool[] blTypeBorder_2 = getAroundTpBloc(i.EndPos);

            // A teleport is made only where the gap start has no tile at +z or +x. startDir is 1
            // when a tile sits at -x of the start, and endDir is 1 when a tile sits at +x of the
            // end.
            if (!blTypeBorder[0] && !blTypeBorder[1])
            {
                Teleport tmpObj = new Teleport();
                tmpObj.startPos = i.startPos;
                if (blTypeBorder[3])
                    tmpObj.startDir = 1;
                tmpObj.endPos = i.EndPos;
                if (blTypeBorder_2[1])
                    tmpObj.endDir = 1;
                ListTeleport.Add(tmpObj);
            }
        } 
        ListAbyss.Clear();
    }

    /// <summary>
    /// Reads the 3x3 block around pos, rows from +z to -z and columns from -x to +x, and returns
    /// side flags [0] +z, [1] +x, [2] -z, [3] -x (cells 1, 5, 7, 3).
    /// </summary>
    bool[] getAroundTpBloc(Vector3 pos)
    {
        string tmpStr = string.Empty;

        pos.x -= step;
        pos.z += step;

        Vector3 posTmp = Vector3.zero;

        for (int i = 0; i < 3; i++)
        {
            posTmp.z = -step * i;
            for (int j = 0; j < 3; j++)
            {
                posTmp.x = step * j;
                if (CopiedObjMapPos.Contains(pos + posTmp))
                {
                    tmpStr += "1";
                }
                else
                {
                    tmpStr += "0";
                }
            }
        }
        char[] arrBlTypeBorder = tmpStr.ToCharArray();
        bool[] Border = new bool[4];
        Border[0] = false;
        Border[1] = false;
        Border[2] = false;
        Border[3] = false;
        if (arrBlTypeBorder[1] == '1')
            Border[0] = true;
        if (arrBlTypeBorder[5] == '1')
            Border[1] = true;
        if (arrBlTypeBorder[7] == '1')
            Border[2] = true;
        if (arrBlTypeBorder[3] == '1')
            Border[3] = true;

        return Border;
    }

    /// <summary>
    /// Counts the step, then gives a 1 in 20 chance of a gap once 30 steps have passed since the
    /// last one.
    /// </summary>
    bool canAbyss()
    {
        curBlocBetweenAbyss++;
        if (curBlocBetweenAbyss >= MinimumBlocBetweenAbyss && UnityEngine.Random.Range(0, 20) == 0)
        {
            curBlocBetweenAbyss = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Places queued positions in order until the tile pool runs out, then removes exactly those
    /// placed; the rest wait for freed tiles.
    /// </summary>
    void CreateMapObject()
    {
        int cntDelListOMP = 0;
        int i = 0;
        while (true)
        {
            InfoBloc tmpObj = getBloc();

            if (tmpObj == null)
            {
                cntDelListOMP = i;
                break;
            }

            tmpObj.Active = true;
            tmpObj.transform.parent = myTransform;
            tmpObj.transform.localPosition = ListObjMapPos[i];
            tmpObj.Init( getTileBloc(ListObjMapPos[i]) );

            i++;

        }
        ListObjMapPos.RemoveRange(0, cntDelListOMP);

    }

    void PutTeleport()
    {
        int cntDel = 0;

        foreach(Teleport e in ListTeleport)
        {
            TeleportCore obj = getTeleport();

            if (obj == null)
            {
                break;
            }
            obj.transform.localPosition = e.startPos;
            // The end is converted to world space by adding this object's position, while the
            // start is set as a local position.
            obj.Init(myTransform.position + e.endPos, e.startDir, e.endDir);
            
            cntDel++;
        }

        ListTeleport.RemoveRange(0, cntDel);
    }

    void PutBonus()
    {
        if(ListBonusPos.Count == 0)
        {
            return;
        }

        int cntDel = 0;
        for(int i = 0; i < ListBonusPos.Count; i++)
        {
            InfoBonus tmpBns = getBonus();
            if(tmpBns == null)
            {
                break;
            }
            tmpBns.Active = true;

            tmpBns.myTransform.parent = myTransform;
            tmpBns.myTransform.localPosition = ListBonusPos[i];
            cntDel++;
        }
        ListBonusPos.RemoveRange(0, cntDel);
    }

    int directionOutputTeleport(Vector3 pos)
    {
        Vector3 PosRight = pos;
        PosRight.x += step;
        if (ListObjMapPos.Contains(PosRight))
        {
            return 1;
        }

        Vector3 PosBottom = pos;
        PosBottom.z += step;

        if (ListObjMapPos.Contains(PosBottom))
        {
            return 2;
        }

        return 0;

    }

    /// <summary>
    /// Same scan around the origin, but the -x and -z bits of the index are fixed at 1; e.g. a tile
    /// only at +x gives 0111, index 7.
    /// </summary>
    TileBloc getStartTileBloc()
    {
        string tmpStr = string.Empty;

        Vector3 posTmp = Vector3.zero;

        posTmp.x -= step;
        posTmp.z += step;

        Vector3 posTmp2 = Vector3.zero;

        for (int i = 0; i < 3; i++)
        {
            posTmp2.z = -step * i;
            for (int j = 0; j < 3; j++)
            {
                posTmp2.x = step * j;
                if (CopiedObjMapPos.Contains(posTmp + posTmp2))
                {
                    tmpStr += "1";
                }
                else
                {
                    tmpStr += "0";
                }
            }
        }
        char[] arrBlTypeBorder = tmpStr.ToCharArray();

        tmpStr = string.Empty + arrBlTypeBorder[1] + "1" + arrBlTypeBorder[5] + "1";

        TileBloc ltb = dataBloc.ListTileBloc[Convert.ToInt32(tmpStr, 2)];

        bool[] Border = new bool[4];

        if (arrBlTypeBorder[0] == '0')
        {
            Border[0] = true;
        }
        if (arrBlTypeBorder[2] == '0')
        {
            Border[1] = true;
        }
        if (arrBlTypeBorder[6] == '0')                 //False потому что нужно закрывать не касаясь платформы сверху
        {
            Border[2] = false;
        }
        if (arrBlTypeBorder[8] == '0')
        {
            Border[3] = true;
        }
        ltb.Border = Border;

        return ltb;
    }

    /// <summary>
    /// Builds a 4-bit index from the side neighbours in order +z, -x, +x, -z; e.g. tiles only at -x
    /// and +x give 0110 = 6. A Border flag is true when its corner (-x+z, +x+z, -x-z, +x-z) is
    /// empty.
    /// </summary>
    TileBloc getTileBloc(Vector3 pos)
    {
        string tmpStr = string.Empty;

        pos.x -= step;
        pos.z += step;

        Vector3 posTmp = Vector3.zero;

        for (int i = 0; i < 3; i++)
        {
            posTmp.z = -step * i;
            for (int j = 0; j < 3; j++)
            {
                posTmp.x = step * j;
                if (CopiedObjMapPos.Contains(pos + posTmp))
                {
                    tmpStr += "1";
                }
                else
                {
                    tmpStr += "0";
                }
            }
        }

        char[] arrBlTypeBorder = tmpStr.ToCharArray();

        tmpStr = string.Empty + arrBlTypeBorder[1] + arrBlTypeBorder[3] + arrBlTypeBorder[5] + arrBlTypeBorder[7];

        TileBloc ltb = dataBloc.ListTileBloc[Convert.ToInt32(tmpStr, 2)];

        bool[] Border = new bool[4];

        if (arrBlTypeBorder[0] == '0')
        {
            Border[0] = true;
        }
        if (arrBlTypeBorder[2] == '0')
        {
            Border[1] = true;
        }
        if (arrBlTypeBorder[6] == '0')
        {
            Border[2] = true;
        }
        if (arrBlTypeBorder[8] == '0')
        {
            Border[3] = true;
        }
        ltb.Border = Border;

        return ltb;
    }

    /// <summary>
    /// Returns the first inactive pooled object; null means the pool is exhausted, which callers
    /// use as their stop signal.
    /// </summary>
    InfoBloc getBloc()
    {
        foreach(InfoBloc ib in Bloc)
        {
            if (!ib.Active)
            {
                return ib;
            }
        }
        return null;
    }

    TeleportCore getTeleport()
    {
        foreach(TeleportCore tc in Teleport)
        {
            if (!tc.Active)
            {
                return tc;
            }
        }
        return null;
    }
    
    InfoBonus getBonus()
    {
        foreach (InfoBonus ib in Bonus)
        {
            if (!ib.Active)
            {
                return ib;
            }
        }
        return null;
    }
}

public class EndPoint
{
    public Vector3 cursorPos = Vector3.zero;
    public int cursorCenterMap = 0;
}

public class Abyss
{
    public Vector3 startPos;
    public Vector3 EndPos;
}

public class Teleport
{
    public Vector3 startPos;
    public Vector3 endPos;
    public int startDir;
    public int endDir;
}

/// <summary>
/// Orders by x+z, the distance along the diagonal; e.g. (2,0,0) scores 2 and sorts before (0,0,4)
/// at 4.
/// </summary>
public class sortMapBloc : IComparer<Vector3>
{
    public int Compare(Vector3 a, Vector3 b)
    {
        return (a.x + a.z).CompareTo(b.x + b.z);
    }
}

public class sortAbyss : IComparer<Abyss>
{
    public int Compare(Abyss a, Abyss b)
    {
        return (a.startPos.x + a.startPos.z).CompareTo(b.startPos.x + b.startPos.z);
    }
}

/*
 * Scrolls a horizontal loop of CupDailyRewardField panels so that a chosen reward node lines up at
 * offsetX. Panels that leave one side are moved to the other, so the strip repeats. Init must run
 * first to measure widths and maxNode and to link each field's Y positions to its neighbours;
 * CreateInstance then puts one CupRewardNode into each slot. SetFieldPos jumps straight to a node.
 * MoveToPoint sets a target that FixedUpdate approaches by speed per step, dragging the emblem and
 * fog along and raising OnEndMove on arrival. Node i maps to field i / (maxNode / fields.Length).
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class CupFieldManage : MonoBehaviour
{

    [Header("Field")]
    [SerializeField] private CupDailyRewardField[] fields;
    [SerializeField] private float speed = 5;
    [SerializeField] private bool isMoving = false;
    [SerializeField] private Vector2 target;
    [SerializeField] private Vector2 direction;
    [SerializeField] private float width;
    [SerializeField] private float allwidth;
    [SerializeField] private float posInField;
    [SerializeField] private float currentPos;
    [SerializeField] private float offsetX = 94;
    [SerializeField] private int maxNode;
    [SerializeField] private int ifield;
    [SerializeField] private int inode;
    [SerializeField] private CupRewardNode[] rewardNodes;
    [SerializeField] private bool isCreate;
    [Header("For Check")]
    [SerializeField] private float pos_field;
    [SerializeField] private int inode_field;
    [SerializeField] private int inode_data;

    public Action OnEndMove;

    private FogObject fog;
    private CupEmblemNode cupEmblemnode;
    int iCurrentNode;
    Vector2 offset;

    /// <summary>
    /// FixedUpdate uses fog and cupEmblemnode whenever isMoving is true, so this must be called
    /// before any move starts.
    /// </summary>
    public void SetControlFogAndEmblem(FogObject fog, CupEmblemNode cupEmblemnode, int iCurrentNode,Vector2 offset)
    {
        this.fog = fog;
        this.cupEmblemnode = cupEmblemnode;
        this.iCurrentNode = iCurrentNode;
        this.offset = offset;
    }

    public void CreateInstance(CupRewardNode rewardNode)
    {
        // Sized from maxNode, so Init must have run; with maxNode still 0 no nodes are created.
        rewardNodes = new CupRewardNode[maxNode];
        for (int i = 0; i < rewardNodes.Length; i++)
        {
            if (rewardNodes[i] == null)
            {
                // Example: maxNode 30 and 3 fields give 10 nodes per field, so i = 23 goes to
                // field 2, slot 3.
                int indexField = i / (maxNode / fields.Length);
                int indexNode = i - indexField * (maxNode / fields.Length);

                rewardNodes[i] = Instantiate(rewardNode, fields[indexField].GetNode(indexNode).transform);
                rewardNodes[i].SetNodeAtStart(CupRewardNode.TYPE.REWARD_NOTHING);
                rewardNodes[i].SetNum(i);
            }
        }
        isCreate = true;
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    public void SetFieldPos(int iNode)
    {
        isMoving = false;
        inode_data = iNode;
        // The remainder wraps node numbers onto the ring; a negative iNode leaves a negative
        // remainder, which fails the range check and only logs.
        int iindex = iNode % maxNode;
        inode_field = iindex;
        print("inode_field " + inode_field);
        if (iindex < maxNode && iindex >= 0)
        {
            ifield = iindex / (maxNode / fields.Length);
            inode = iindex - ifield * (maxNode / fields.Length);

            // Uses the unwrapped iNode, so the offset keeps growing across laps. Example: 10 nodes
            // per field, width 800, iNode 35 gives 3 * 800 plus the x of field 0, slot 5.
            // SetFieldsPos later reduces it modulo allwidth.
            int iIndexField = iNode / (maxNode / fields.Length);

            float pos = iIndexField * width + fields[ifield].GetPoint(inode).x;
            pos_field = pos;

            // Negated so the strip slides left as nodes advance; adding offsetX puts the node at
            // offsetX instead of at zero.
            posInField = pos_field * -1 + offsetX;
            currentPos = posInField;
            SetFieldsPos(currentPos);
        }
        else
        {
            Debug.LogError("OutOfLength! index=" + iindex);
        }
    }

    public bool IsCreateAllNode()
    {
        return isCreate;
    }

    public CupRewardNode GetRewardNode(int i)
    {
        // Wraps the index, so node numbers past maxNode reuse the same instances.
        i %= rewardNodes.Length;
        if (i >= rewardNodes.Length)
        {
            return null;
        }
        return rewardNodes[i];
    }

    public Vector2 GetNodePosition(int i)
    {
        i %= rewardNodes.Length;
        if (i >= rewardNodes.Length)
        {
            return Vector2.zero;
        }
        int indexField = i / (maxNode / fields.Length);
        int indexNode = i - indexField * (maxNode / fields.Length);
        // Adds the field's own anchored position to the in-field point, giving a position in the
        // parent's space that follows the scroll.
        return fields[indexField].GetPoint(indexNode) + fields[indexField].GetRect().anchoredPosition;
    }

    public void Init()
    {
        width = GetWidth();
        allwidth = GetAllWidth();
        maxNode = GetMaxNode();
        for (int i = 0; i < fields.Length; i++)
        {
            if (i == 0)
            {
                fields[i].SetPosYNextContinueNode(fields[i + 1].GetPosYStartNode());
                fields[i].SetPosYPreContinueNode(fields[fields.Length - 1].GetPosYEndNode());
            }
            else if (i == fields.Length - 1)
            {
                fields[i].SetPosYNextContinueNode(fields[0].GetPosYStartNode());
                fields[i].SetPosYPreContinueNode(fields[i - 1].GetPosYEndNode());
            }
            else
            {
                fields[i].SetPosYNextContinueNode(fields[i + 1].GetPosYStartNode());
                fields[i].SetPosYPreContinueNode(fields[i - 1].GetPosYEndNode());
            }
        }
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        if (isMoving)
        {
            
            Scoll(target);
            // The emblem tracks the current node and the fog the next one each step, so both stay
            // pinned to nodes as the fields slide.
            cupEmblemnode.SetPos(GetNodePosition(iCurrentNode) + offset);
            fog.SetPos(GetNodePosition(iCurrentNode + 1) + offset);

        }
    }



    public void MoveToPoint(int iNode)
    {
        inode_data = iNode;
        int iindex = iNode % maxNode;
        inode_field = iindex;
        if (iindex < maxNode && iindex >= 0) 
        {
            ifield = iindex / (maxNode / fields.Length);
            inode = iindex - ifield * (maxNode / fields.Length);
            int iIndexField = iNode / (maxNode / fields.Length);

            float pos = iIndexField * width + fields[ifield].GetPoint(inode).x;
            pos_field = pos;
            // Stores only the negated position; Scoll adds offsetX, so the node ends up at the
            // same place SetFieldPos would put it.
            target.x = pos_field * -1;
            isMoving = true;
        }
        else 
        {
            Debug.LogError("OutOfLength! index=" + iindex);
        }
    }

    /// <summary>
    /// Takes a raw target; only its x is used, and offsetX is added in Scoll.
    /// </summary>
    public void MoveToTarget(Vector2 pos)
    {
        target = pos;
        isMoving = true;
    }

    public Vector2 GetTarget()
    {
        return target;
    }

    public int GetMaxNode()
    {
        int maxNode = 0;
        for (int i = 0; i < fields.Length; i++)
        {
            maxNode += fields[i].GetMaxNode();
        }
        return maxNode;
    }

    private float GetWidth()
    {
        float width = 0;
        if (fields.Length > 0)
        {
            width = fields[0].GetWidth();
        }
        return width;
    }

    private float GetAllWidth()
    {
        float width = 0;
        for (int i = 0; i < fields.Length; i++)
        {
            width += fields[i].GetWidth();
        }
        return width;
    }

    private void Scoll(Vector2 pos)
    {
        // Moves currentPos by speed per call toward the target and snaps once within 2 * speed.
        // Example: speed 5 and a distance of 8 snap at once.
        posInField = pos.x + offsetX;
        float distance = posInField - currentPos;
        // Once currentPos passes the total width, it restarts from offsetX.
        if (currentPos > Mathf.Abs(allwidth))
        {
            currentPos = offsetX;
            SetFieldsPos(currentPos);
        }
        if (Mathf.Abs(distance) < Mathf.Abs(speed * 2))
        {
            currentPos = posInField;
            SetFieldsPos(currentPos);
            isMoving = false;
            if(OnEndMove != null)
            {
                OnEndMove();
            }
        }
        else
        {
            // distance / |distance| is the sign, so each step is exactly speed in the target's
            // direction.
            currentPos += (distance / Mathf.Abs(distance)) * speed;
            SetFieldsPos(currentPos);
        }
    }

    public void SetFieldsPos(float posX)
    {

        // C# % keeps the sign. Example: allwidth 2400, width 800 and posX -2500 give -100, so
        // fields sit at -100, 700 and 1500.
        posX = posX % allwidth;
        for (int i = 0; i < fields.Length; i++)
        {
            fields[i].SetPosX(posX + (i * width));
            // A field pushed fully off the left goes to the far right. Example: posX -900 puts
            // field 0 at -900, which moves to 1500.
            if (fields[i].GetPosX() < -width)
            {
                fields[i].SetPosX(posX + (fields.Length * width) + (i * width));
            }
            else if ((posX + (i * width)) > (fields.Length * width))
            {
                fields[i].SetPosX(-width);
            }
        }
    }
}

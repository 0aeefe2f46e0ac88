/*
 * Moves a UI emblem along a path of anchored positions, driven by a state machine in FixedUpdate.
 * Each MoveToTarget overload loads a path and sets isMoving, but only while the state is IDLE.
 * FixedUpdate then fires the walk trigger and waits for the Animator to reach "Walk". It then
 * moves the emblem along a curve from startPos to each path node, taking endtime_pernode seconds
 * per node. Between nodes it raises OnMovePassNode; after the last node it raises OnMoveEnd,
 * triggers "ScaleUp" and steps back to IDLE. SetPos updates both the rect and startPos, so each
 * segment begins where the previous one ended.
 */
using UnityEngine;
using System;
using System.Collections;

public class CupEmblemNode : MonoBehaviour
{

    public enum STATE { IDLE = 0, START_WALKING = 1, WALKING = 2, PASS_NODE = 3, END_WALKING = 4, KEEP_REWARD = 5, MOVE_BACK = 6 };

    [SerializeField] private STATE state = STATE.IDLE;
    [SerializeField] private float speed = 0;
    [SerializeField] private bool isMoving = false;
    [SerializeField] private int iNode = 0;
    [SerializeField] private int iEndNode = 0;
    /// <summary>
    /// Seconds spent on each segment, unless isUseTotalTime spreads it over the whole path.
    /// </summary>
    [SerializeField] private float endtime = 1;
    [SerializeField] private float endtime_pernode =1;
    [SerializeField] private float time = 0;
    [SerializeField] private Vector2[] path;
    /// <summary>
    /// Start of the current curve segment; MoveInLine refreshes it through SetPos whenever a node
    /// is reached.
    /// </summary>
    [SerializeField] private Vector2 startPos;
    [SerializeField] private SetEmblemTemplate emblem;
    [SerializeField] private RectTransform rect;
    [SerializeField] private Animator anim;
    public event Action OnMoveEnd;
    public event Action OnMovePassNode;

    void Start()
    {
        isMoving = false;
        iNode = 0;
        iEndNode = 0;
    }

    public int GetCurrentNode()
    {
        return iNode;
    }

    /// <summary>
    /// Places the emblem and forces the state back to IDLE, the only state in which MoveToTarget
    /// accepts a new path.
    /// </summary>
    public void InitNode(Vector2 pos)
    {
        state = STATE.IDLE;
        SetPos(pos);
        isMoving = false;
        iNode = 0;
        iEndNode = 0;
        anim.Play("Idle");
    }

    void FixedUpdate()
    {
        
        switch (state)
        {
            case STATE.IDLE:
                if (isMoving)
                {
                    state = STATE.START_WALKING;
                    // The trigger is sent only while "Idle" plays. START_WALKING then waits for
                    // the Animator to report "Walk", so the emblem stays still until that
                    // animation state is reached.
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    {
                        anim.SetTrigger("StartWalk");
                    }
                    
                    time = 0;
                }
                break;
            case STATE.START_WALKING:
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
                {
                    state = STATE.WALKING;
                }
                break;
            case STATE.WALKING:
                // On arrival MoveInLine snaps to path[iNode] and stores it as startPos, so the
                // next segment starts from this node.
                if (MoveInLine(startPos, path[iNode]))
                {
                    // The >= test also ends the walk after the first segment when the start node
                    // is past the end node.
                    if (iNode >= iEndNode)
                    {
                        state = STATE.END_WALKING;
                    }
                    else
                    {
                        state = STATE.PASS_NODE;
                    }
                        
                }
                break;
            case STATE.PASS_NODE:
                // Runs one fixed step after arrival, before iNode advances, so listeners still see
                // the index of the node just reached.
                if(OnMovePassNode != null)
                {
                    OnMovePassNode();
                }
                iNode++;
                state = STATE.START_WALKING;
                break;
            case STATE.END_WALKING:
                
                isMoving = false;
                anim.SetTrigger("ScaleUp");

                // The state leaves IDLE before OnMoveEnd is raised, so a MoveToTarget call made
                // from inside a handler is ignored.
                state = STATE.KEEP_REWARD;

                if(OnMoveEnd != null)
                {
                    OnMoveEnd();
                }
                break;
            // KEEP_REWARD and MOVE_BACK each last one fixed step, so the emblem is back in IDLE
            // two steps after OnMoveEnd.
            case STATE.KEEP_REWARD:
                state = STATE.MOVE_BACK;
                    
                break;
            case STATE.MOVE_BACK:
                state = STATE.IDLE;
                break;        

        }

        

    }

    //เริ่มใช้ควบคุม Emblem หลือกอันหนึ่ง
    public void MoveToTarget(Vector2[] path,int iStartNode,int iEndNode , bool isUseTotalTime = false)
    {
        if(state != STATE.IDLE)
        {
            return;
        }
        this.path = path;
        this.iEndNode = iEndNode;
        this.iNode = iStartNode;
        isMoving = true;
        // Example: endtime 3 and a 3-element path give 1 second per node; the division uses the
        // full path length even when only part of it is walked.
        if(isUseTotalTime)
            endtime_pernode = endtime/path.Length;
        else
            endtime_pernode = endtime;
        
    }

    //อันเดิม
    public void MoveToTarget(Vector2[] path , bool isUseTotalTime = false)
    {
        if(state != STATE.IDLE)
        {
            return;
        }
        this.path = path;
        this.iEndNode = path.Length - 1;
        this.iNode = 0;
        isMoving = true;
        if(isUseTotalTime)
            endtime_pernode = endtime/path.Length;
        else
            endtime_pernode = endtime;
        
    }

    public void SetEndTime(float time)
    {
        this.endtime = time;
    }

    /// <summary>
    /// Waits half a second, then walks to a single position and flags the daily cup reward for
    /// refresh; the flag is set whether or not the move was accepted.
    /// </summary>
    public IEnumerator moveEmblem(Vector2 pos)
    {
        yield return new WaitForSeconds(0.5f);

        MoveToTarget(pos);
        CupContent.Instance.SetRefreshDailyCupRewardOnOpenPage(true);
    }

    //อันเก่า
    public void MoveToTarget(Vector2 pos)
    {
        if(state != STATE.IDLE)
        {
            return;
        }
        path = new Vector2[1];
        path[0] = pos;
        iEndNode = 0;
        iNode = 0;
        isMoving = true;
        endtime_pernode = endtime;
    }

    /// <summary>
    /// Steps speed units toward target per call and reports arrival within 2 * speed, without
    /// snapping onto the target.
    /// </summary>
    public bool ToTarget(Vector2 target)
    {
        if ((target - rect.anchoredPosition).magnitude < speed * 2)
        {
            return true;
        }
        else
        {
            rect.anchoredPosition += (target - rect.anchoredPosition).normalized * speed;
            return false;
        }
    }

    public bool MoveInLine(Vector2 start, Vector2 target)
    {
        // Called from FixedUpdate, so Time.deltaTime is the fixed step here.
        time += Time.deltaTime;
        if (time >= endtime_pernode)
        {
            SetPos(target);
            time = 0;
            return true;
        }
        else
        {
            // Both control points sit at the horizontal midpoint, the first at the start's height
            // and the second at the target's, giving an S-shaped path. Example: start (0,0) and
            // target (100,50) use controls (50,0) and (50,50).
            rect.anchoredPosition = BezierCurve.GetPoint(start, new Vector2(start.x + (target.x - start.x) / 2, start.y), new Vector2(start.x + (target.x - start.x) / 2, target.y), target, time / endtime_pernode);
            return false;
        }

    }

    public void SetEmblemPattern(ClubEmblemData data)
    {
        emblem.SetEmblemPattern(data);
    }

    public void SetPos(Vector2 pos)
    {
        rect.anchoredPosition = pos;
        startPos = pos;
    }
}

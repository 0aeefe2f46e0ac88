/*
 * Plays a scripted, timed cutscene as a chain of phases: balls rain from emitters, a batsman
 * slides in, a main ball arrives in slow motion, a wink blinks, the ball is hit, flies off, breaks
 * the screen and drops away. StartAnimation advances from NotStarted, and each phase's entry
 * method starts a coroutine or move whose end calls ChangePhase for the next one. The phases share
 * one nullable countdown field, timeCountDown, drained each frame by TryReduceToZero. Rain balls
 * come from a pooled queue of BallControllers. StopAnimation cancels everything, restores start
 * positions and raises OnFinished.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class BatmanCustomAnimation : MonoBehaviour
{
    public enum Phase { NotStarted, BallRaining, BatsmanEnters, MainBallComing, ShowWink, HitBallHard, BallFlyToCorner, BallBreakScreen, BallDrop}


    /// <summary>
    /// Scene object found by name in OnShowWink; its position is the break target in
    /// OnBallBreakScreenEntered.
    /// </summary>
    private const string rightDownCornerMarkerName = "RightDownCornerMarker";


    //references
    [SerializeField] private GameObject ballParent;
    [SerializeField] private Transform emittersParent;
    [SerializeField] private Transform ballsPool;
    [SerializeField] private Transform ceiling;
    [SerializeField] private Transform manOffScreenPos;
    [SerializeField] private Transform manInScreenPos;
    [SerializeField] private Transform manOffScreenPos2;
    [SerializeField] private Transform winkOffScreenPos;
    [SerializeField] private Transform winkOffScreenPos2;
    [SerializeField] private Transform mainBallOffScreenPos;
    [SerializeField] private Transform mainBallOffScreenPos2;
    [SerializeField] private Transform mainBallInScreenPos;
    [SerializeField] private BallController batsmanParent;
    [SerializeField] private BallController winkParent;
    [SerializeField] private BallController mainBallParent;
    [SerializeField] private BallController starSmallParent;
    [SerializeField] private BallController auraParent;
    [SerializeField] private Transform ballOffScreenBreakMonitor;
    [SerializeField] private BallController shatterParent;

    /// <summary>
    /// Raised by Finished, which StopAnimation calls both on a manual stop and at the natural end
    /// of the ball-drop phase.
    /// </summary>
    public Action OnFinished;

    private RectTransform leftUpCorner;
    private RectTransform rightDownCorner;

    /// <summary>
    /// Advanced only by ChangePhase, one enum step at a time, so the enum order is the playback
    /// order.
    /// </summary>
    private Phase phase;
    /// <summary>
    /// Shared by every phase coroutine; null means the current wait is over, and each phase
    /// overwrites it before its own wait.
    /// </summary>
    private float? timeCountDown;
    private List<BallEmitter> ballEmitters = new List<BallEmitter>();
    
    //balls pool
    private int startBallPoolCount = 20;
    private Queue<BallController> inactiveBallsPool = new Queue<BallController>();
    /// <summary>
    /// Tracks balls currently handed out so ClearAllActiveBalls can recall them and SetTimeFactors
    /// can reach them.
    /// </summary>
    private HashSet<BallController> activeBallsPool = new HashSet<BallController>();



    public Transform Ceiling { get { return ceiling; } }
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before Start and after destruction.
    /// </summary>
    public static BatmanCustomAnimation Instance { get; set; }



    private Vector2 LeftDownCorner
    {
        get { return new Vector2( leftUpCorner.position.x, rightDownCorner.position.y); }
    }

    private Vector2 LeftUpCorner
    {
        get { return new Vector2( leftUpCorner.position.x, leftUpCorner.position.y); }
    }

    private Vector2 RightUpCorner
    {
        get { return new Vector2(rightDownCorner.position.x, leftUpCorner.position.y); }
    }

    private Vector2 RightDownCorner
    {
        get { return new Vector2(rightDownCorner.position.x, rightDownCorner.position.y); }
    }




    void Start()
    {
        Instance = this;
        phase = Phase.NotStarted;

        // At Start the emitter list is still empty, so only the pooled balls and the named
        // controllers are reset here; later calls also reset emitters.
        ResetAlls();
        InitializeBallsPool();

        // Reads every direct child of emittersParent; the list order follows the child order.
        for (int i = 0; i < emittersParent.childCount; i++)
        {
            Transform emitterTransform = emittersParent.GetChild(i);
            BallEmitter ballEmitter = emitterTransform.GetComponent<BallEmitter>();
            ballEmitters.Add(ballEmitter);
        }
    }


    void OnDestroy()
    {
        Instance = null;
    }

    private void ResetAlls()
    {
        foreach (var item in ballEmitters)
        {
            item.Reset();
        }
        
        ClearAllActiveBalls();
        mainBallParent.Reset(true, true);
        batsmanParent.Reset(true, true);
        winkParent.Reset(false, false);
        starSmallParent.Reset(true, true);
        auraParent.Reset(true, true);
        shatterParent.Reset(true, true);

        //initial position
        mainBallParent.transform.position = mainBallOffScreenPos.position;
        batsmanParent.transform.position = manOffScreenPos.position;
        winkParent.transform.position = winkOffScreenPos.position;
        starSmallParent.transform.position = manOffScreenPos.position;
        auraParent.transform.position = manOffScreenPos.position;
        shatterParent.transform.position = manOffScreenPos.position;
    }


    #region Balls Pool

    private void ClearAllActiveBalls()
    {
        // Balls are recalled inline and the set is cleared once afterwards, since EnqueueBall
        // removes from the set being iterated here.
        foreach (BallController ball in activeBallsPool)
        {
            ball.Reset(true, true);
            ball.gameObject.SetActive(false);
            inactiveBallsPool.Enqueue(ball);
        }

        activeBallsPool.Clear();
    }

    private void InitializeBallsPool()
    {
        for (int i = 0; i < startBallPoolCount; i++)
        {
            BallController ball = CreateBall();
            EnqueueBall(ball);
        }
    }


    private BallController CreateBall()
    {
        return Instantiate(ballParent, ballsPool).GetComponent<BallController>();
    }

    public BallController DequeueBall()
    {
        //Check if there are inactive balls in the pool
        if (inactiveBallsPool.Count == 0)
        {
            //Instantiate a new ball if no more left.
            BallController ballController = CreateBall();
            EnqueueBall(ballController);
        }

        //Get the ball and remove it from the queue, then activate it.
        BallController ball = inactiveBallsPool.Dequeue();
        activeBallsPool.Add(ball);
        ball.gameObject.SetActive(true);
        return ball;
    }

    public void EnqueueBall(BallController ballController)
    {
        // Removing an item the set does not hold is harmless, so this also serves for freshly
        // created balls that were never active.
        activeBallsPool.Remove(ballController);
        ballController.Reset(true, true);
        ballController.gameObject.SetActive(false);
        inactiveBallsPool.Enqueue(ballController);
    }

    #endregion


    public void StartAnimation()
    {
        // From NotStarted this steps into BallRaining; calling it mid-animation would skip ahead
        // one phase.
        ChangePhase();
    }




    public void StopAnimation()
    {
        phase = Phase.NotStarted;
        // Stops only coroutines started by this component, ending any phase wait before the actors
        // are reset.
        StopAllCoroutines();
        ResetAlls();
        Finished();
    }

    private void ChangePhase()
    {
        // Enum arithmetic: from BallDrop this goes past the last value, and OnPhaseEntered's
        // default case then does nothing.
        phase += 1;
        OnPhaseEntered();
    }

    private void OnPhaseEntered()
    {
        switch (phase)
        {
            case Phase.BallRaining:
                OnBallRainingEntered();
                break;
            case Phase.BatsmanEnters:
                OnBatsmanEnters();
                break;
            case Phase.MainBallComing:
                OnMainBallComingEntered();
                break;
            case Phase.ShowWink:
                OnShowWink();
                break;
            case Phase.HitBallHard:
                OnHitBallHardEntered();
                break;
            case Phase.BallFlyToCorner:
                OnBallFlyToCorner();
                break;
            case Phase.BallBreakScreen:
                OnBallBreakScreenEntered();
                break;
            case Phase.BallDrop:
                OnBalldropEntered();
                break;
            default:
                break;
        }
    }


    #region Ball rain phase

    private void OnBallRainingEntered()
    {
        foreach (BallEmitter ballEmitter in ballEmitters)
        {
            // Every emitter receives the same two ranges; their meaning is decided inside
            // BallEmitter.
            ballEmitter.SpawnBalls(new Vector2(0.8f, 1.5f), new Vector2(0.2f, 0.3f));
        }
        // One second of rain before the batsman phase, counted from the next frame's deltaTime.
        timeCountDown = 1.0f;
        StartCoroutine(UpdateBallRaining());
    }

    private IEnumerator UpdateBallRaining()
    {
        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            //timeCountDown is now zero, exit while loop after calling ChangePhase
            ChangePhase();
            yield break;

        }
    }

    #endregion Ball rain phase

    #region Batsman enters phase

    private void OnBatsmanEnters()
    {
        batsmanParent.transform.position = manOffScreenPos.position;
        batsmanParent.SetRotationImageAroundZ(-30.0f);
        // Entry is driven by the move's completion callback, not by a countdown: after 0.5 s
        // OnFinishBatsmanMoved advances the phase.
        batsmanParent.StartMoveToTarget(manOffScreenPos.position, manInScreenPos.position, 0.5f, OnFinishBatsmanMoved);
        batsmanParent.StartShake(intensity: 10.0f, speed: 2.0f);
    }

    private void OnFinishBatsmanMoved(BallController controller)
    {
        ChangePhase();
    }
    #endregion Batsman enters phase

    #region Main ball comes

    private void OnMainBallComingEntered()
    {
        //Setup main ball
        mainBallParent.transform.position = mainBallOffScreenPos.position;
        mainBallParent.CurrentDisplaySprite = BallController.DisplaySprite.Blur;
        mainBallParent.RotateRandomOnce();
        mainBallParent.StartRotate(10.0f);
        mainBallParent.StartShake(intensity: 3.0f, speed: 2.0f);
        mainBallParent.StartMoveToTarget(mainBallOffScreenPos.position, mainBallInScreenPos.position, 0.4f, OnFinishMainBallMoved);
        // The main ball's 0.4 s move and this coroutine run side by side; the phase advance comes
        // from the coroutine, not the move callback.
        timeCountDown = 0.2f;
        StartCoroutine(UpdateMainBallComing());
    }

    private void OnFinishMainBallMoved(BallController controller)
    {
        
    }

    //Slow down time and attendent waiting
    private IEnumerator UpdateMainBallComing()
    {
        yield return null;

        #region wait for time countdown to complete

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;
            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }

        #endregion wait for time countdown to complete

        #region Slow Down phase

        //SlowDown phase
        float slowDownDuration = 0.15f;
        // Every wait sets the countdown, then yields once, so draining starts on the following
        // frame.
        timeCountDown = slowDownDuration;
        yield return null;

        Vector2 timeFactorRange = new Vector2(0.06f, 1.0f);

        while (true)
        {
            //Calculate delta time decrement
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);


            //If the countdown is not zero yet, Time factor should be adjusted, and continue
            if (!isZero)
            {
                // amount falls from 1 to 0 as the countdown drains, so the factor slides from 1.0
                // to 0.06; halfway, with 0.075 of 0.15 s left, it is Lerp(0.06, 1, 0.5) = 0.53.
                float amount = timeCountDown.Value / slowDownDuration;
                float timeFactor = Mathf.Lerp(timeFactorRange.x, timeFactorRange.y, amount);
                SetTimeFactors(timeFactor);
                yield return null;
                continue;
            }


            //CountDown is zero, break the loop and adjust time factor properly
            SetTimeFactors(timeFactorRange.x);
            break;
        }
        #endregion Slow Down phase

        #region wait for time countdown to complete

        // The hold in slow motion is counted in Time.deltaTime, which SetTimeFactors does not
        // touch, so this wait lasts 0.75 s whatever the factor.
        timeCountDown = 0.75f;
        yield return null;

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }



        #endregion wait for time countdown to complete

        //Time is up, go to the next phase
        ChangePhase();
    }


    /// <summary>
    /// Covers the emitters, balls active at the call, the batsman and the main ball; the wink,
    /// star, aura and shatter controllers are left as they are.
    /// </summary>
    private void SetTimeFactors(float timeFactor)
    {
        //Emitters
        foreach (var item in ballEmitters)
        {
            item.TimeFactor = timeFactor;
        }

        //Ball pool
        foreach (var item in activeBallsPool)
        {
            item.TimeFactor = timeFactor;
        }

        batsmanParent.TimeFactor = timeFactor;
        mainBallParent.TimeFactor = timeFactor;
    }

    #endregion Main ball comes

    #region Wink

    private void OnShowWink()
    {
        //Initialize if not created
        if (rightDownCorner == null)
        {
            // Looked up only once; later runs reuse the cached RectTransform, and
            // OnBallBreakScreenEntered needs it, so this phase must run before that one.
            GameObject rightCornerObject = GameObject.Find(rightDownCornerMarkerName);
            rightDownCorner = rightCornerObject.GetComponent<RectTransform>();
        }

        //Wink
        winkParent.transform.position = winkOffScreenPos.position;
        // Keeps the off-screen height and depth but moves to world x = 0.
        Vector3 middle = new Vector3(0.0f, winkOffScreenPos.position.y, winkOffScreenPos.position.z);
        winkParent.StartMoveToTarget(winkOffScreenPos.position, middle, 0.25f, OnFinishWinkMoved);
        winkParent.StartShake(intensity: 1.0f, speed: 1.3f);
        winkParent.TimeFactor = 1.0f;
        timeCountDown = 1.5f;

        StartCoroutine(UpdateShowWink());
    }

    private void OnFinishWinkMoved(BallController controller)
    {
    }

    private IEnumerator UpdateShowWink()
    {
        yield return null;

        #region wait for time countdown to complete

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }

        #endregion wait for time countdown to complete
        //Wink Effect
        float blinkDuration = 0.2f;
        // Scale goes from 1 to 0 over 0.2 s, and the matching WaitForSeconds below lets it finish
        // before the next phase.
        winkParent.StartScaleLerp(new Vector2(1.0f, 0.0f), blinkDuration);

        yield return new WaitForSeconds(blinkDuration);
        ChangePhase();
    }

    #endregion Wink

    #region Hit ball

    private void OnHitBallHardEntered()
    {
        //Stop spawning
        foreach (var item in ballEmitters)
        {
            // Rain stops at the hit, but balls already active stay where they are.
            item.StopSpawning();
        }

        StartCoroutine(UpdateHitBallHard());
    }

    private IEnumerator UpdateHitBallHard()
    {
        #region Slow Down phase
        float speedUpDuration = 0.15f;
        timeCountDown = speedUpDuration;
        yield return null;

        // The range runs from 1.0 to 0.05, and amount falls from 1 to 0, so the factor climbs from
        // 0.05 back to 1.0 while the batsman's rotation eases from -30 to 0; midway both are 0.525
        // and -15.
        Vector2 timeFactorRange = new Vector2(1.0f, 0.05f);
        Vector2 batsmanRotationRange = new Vector2(0.0f, -30.0f);

        while (true)
        {
            //Calculate delta time decrement
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);


            //If the countdown is not zero yet, Time factor should be adjusted, and continue
            if (!isZero)
            {
                float amount = timeCountDown.Value / speedUpDuration;
                float timeFactor = Mathf.Lerp(timeFactorRange.x, timeFactorRange.y, amount);
                float rotation = Mathf.Lerp(batsmanRotationRange.x, batsmanRotationRange.y, amount);

                SetTimeFactors(timeFactor);
                batsmanParent.SetRotationImageAroundZ(rotation);
                yield return null;
                continue;
            }

            //CountDown is zero, break the loop and adjust time factor properly
            SetTimeFactors(timeFactorRange.x);
            break;
        }
        #endregion Slow Down phase

        mainBallParent.StartRotateDamping(110.0f, 10.0f);
        mainBallParent.StartScaleDamping(3.0f);
        mainBallParent.StartShake(intensity: 4.5f, speed: 3.0f);

        //Start Scale effects
        starSmallParent.transform.position = mainBallParent.transform.position;
        auraParent.transform.position = mainBallParent.transform.position;
        starSmallParent.StartScaleLerpUniform(new Vector2(0.0f, 1.0f), 0.3f);
        auraParent.StartScaleLerpUniform(new Vector2(0.0f, 1.0f), 0.25f);
        starSmallParent.StartRotate(-15.0f);
        auraParent.StartRotate(11.0f);

        timeCountDown = 1.5f;
        yield return null;

        #region wait for time countdown to complete

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }

        #endregion wait for time countdown to complete

        //Time is up, stop rotation damping and go to the next phase
        mainBallParent.StopRotateDamping();
        ChangePhase();
    }

    #endregion Hit ball

    #region Ball flyToCorner

    private void OnBallFlyToCorner()
    {
        StartCoroutine(UpdateBallflyToCorner());
    }



    private void OnMainBallOrBatsmanFinishMovedAfterHit(BallController controller)
    {

    }

    private IEnumerator UpdateBallflyToCorner()
    {
        //Start scaling down star and aura.
        float scaleDownDuration = 0.3f;
        timeCountDown = scaleDownDuration;
        Vector2 effectScaleRange = new Vector2(1.0f, 0.0f);
        Vector2 shakeIntensityRange = new Vector2(5.0f, 8.0f);
        Vector2 shakeSpeedRange = new Vector2(3.0f, 5.0f);

        starSmallParent.StartScaleLerpUniform(effectScaleRange, scaleDownDuration);
        auraParent.StartScaleLerpUniform(effectScaleRange, scaleDownDuration);

        yield return null;

        #region wait for time countdown to complete

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;
            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                float amount = timeCountDown.Value / scaleDownDuration;
                // Endpoints are swapped so the shake builds as the countdown drains: intensity 5
                // to 8 and speed 3 to 5, reaching 6.5 and 4 halfway.
                float intensity = Mathf.Lerp(shakeIntensityRange.y, shakeIntensityRange.x, amount);
                float speed = Mathf.Lerp(shakeSpeedRange.y, shakeSpeedRange.x, amount);

                mainBallParent.StartShake(intensity: intensity, speed: speed);
                yield return null;
                continue;
            }

            break;

        }

        #endregion wait for time countdown to complete

        // Both moves start from the current positions so nothing jumps; the advance is timed by
        // the 0.25 s WaitForSeconds below, not by the callbacks.
        mainBallParent.StartMoveToTarget(mainBallParent.transform.position, mainBallOffScreenPos2.position, 0.25f, OnMainBallOrBatsmanFinishMovedAfterHit);
        batsmanParent.StartMoveToTarget(batsmanParent.transform.position, manOffScreenPos2.position, 0.25f, OnMainBallOrBatsmanFinishMovedAfterHit);

        yield return new WaitForSeconds(0.25f);
        ChangePhase();
    }

    #endregion Ball flyToCorner

    #region Ball break screen phase

    private void OnBallBreakScreenEntered()
    {
        //Setup main ball
        mainBallParent.StopScaleDamping();
        mainBallParent.StartShake(intensity: 4.0f, speed: 2.5f);
        Vector3 cornerPos = rightDownCorner.position;
        // Shifts the target left and up from the marker: a corner at (5, -3) gives (3, -1.8).
        Vector3 offset = new Vector3(-2.0f, 1.2f, 0.0f);
        Vector3 targetMonitorPos = cornerPos + offset;
        mainBallParent.StopRotate();
        // Starts at ballOffScreenBreakMonitor rather than the ball's current spot, so the ball
        // re-enters from that marker.
        mainBallParent.StartMoveToTarget(ballOffScreenBreakMonitor.position, targetMonitorPos, 0.2f, OnBallBreakScreenFinishMoved);
        mainBallParent.StartScaleLerpUniform(new Vector2(1.0f, 1.8f), 0.2f);

        StartCoroutine(UpdateBallBreakScreen());
    }

    private void OnBallBreakScreenFinishMoved(BallController controller)
    {
        
    }

    private IEnumerator UpdateBallBreakScreen()
    {
        #region wait for time countdown to complete
        timeCountDown = 0.3f;
        yield return null;

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }

        #endregion wait for time countdown to complete

        //Hit the screen
        mainBallParent.StartShake(intensity: 6.0f, speed: 5.0f);
        mainBallParent.CurrentDisplaySprite = BallController.DisplaySprite.Normal;
        timeCountDown = 0.1f;
        yield return null;

        #region wait for time countdown to complete

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }

        #endregion wait for time countdown to complete

        mainBallParent.StopShake(0.15f);
        timeCountDown = 0.15f;
        yield return null;
        #region wait for time countdown to complete

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;
        }

        #endregion wait for time countdown to complete



        //Start Shatter effect
        Vector3 shatterPos = mainBallParent.transform.position + new Vector3(0.25f, 1.0f, 0.0f);
        shatterParent.transform.position = shatterPos;
        shatterParent.StartScaleLerpUniform(new Vector2(0.0f, 2.0f), 0.2f);
        shatterParent.StartShake(intensity: 5.0f, speed: 6.0f);
        shatterParent.StopShake(0.3f);

        timeCountDown = 0.4f;
        // The advance happens right away with no wait, so the drop begins on the same frame as the
        // shatter.
        ChangePhase();

    }
    #endregion Ball break screen phase

    #region Ball drop

    private void OnBalldropEntered()
    {
        

        mainBallParent.StartRotate(-4.0f);
        Vector3 current = mainBallParent.transform.position;
        // A slow 0.3-unit sink over one second before the fast fall below.
        Vector3 target = current + new Vector3(0.0f, -0.3f, 0.0f);
        mainBallParent.StartMoveToTarget(current, target, 1.0f, OnBallDropFinishMoved);

        StartCoroutine(UpdateBallDrop());
    }

    private void OnBallDropFinishMoved(BallController controller)
    {

    }
    private IEnumerator UpdateBallDrop()
    {
        #region wait for time countdown to complete

        timeCountDown = 1.0f;
        yield return null;

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }

        #endregion wait for time countdown to complete

        //End Animation soon
        mainBallParent.StopRotate();

        Vector3 startPos = mainBallParent.transform.position;
        // Falls 5 units in 0.25 s, then StopAnimation follows after another second of waiting.
        Vector3 targetPos = startPos + new Vector3(0.0f, -5f, 0.0f);
        mainBallParent.StartMoveToTarget(startPos, targetPos, 0.25f, OnBallDropFinishMoved);

        timeCountDown = 1.0f;
        yield return null;

        #region wait for time countdown to complete

        while (true)
        {
            //Calculate deltatime
            float elapsedTime = Time.deltaTime;

            //Decrement and check if it got to zero
            bool isZero = TryReduceToZero(ref timeCountDown, elapsedTime);

            //If the countdown is not zero yet, continue
            if (!isZero)
            {
                yield return null;
                continue;
            }

            break;

        }
        #endregion wait for time countdown to complete
        //Time is up, stop the animation
        StopAnimation();
    }

    
    #endregion Ball drop

    /// <summary>
    /// Treats null as already finished and clears the value once it reaches zero: 0.2 minus 0.016
    /// leaves 0.184 and returns false, while 0.01 minus 0.016 sets null and returns true.
    /// </summary>
    private bool TryReduceToZero(ref float? value, float elapsedTime)
    {
        if (value == null)
        {
            return true;
        }

        float result = value.Value - elapsedTime;


        if (result <= 0.0f)
        {
            value = null;
            return true;
        }


        value = result;
        return false;
    }

    // Update is called once per frame
    void Update()
    {

    }


    #region EventStuffs

    public void Finished()
    {
        if (OnFinished != null)
            OnFinished();
    }

    #endregion EventStuffs
}

/*
 * Periodically launches balls taken from the BatmanCustomAnimation.Instance pool. While spawning,
 * Update counts down a random interval, then dequeues a ball and dresses it as a blurred,
 * grey-tinted, randomly scaled and rotated ball. It then sends the ball from the emitter's
 * position to the ceiling height while it shakes and spins. When a ball arrives, OnBallFinishMoved
 * hands it back to the pool through EnqueueBall. Nothing is emitted until SpawnBalls sets the
 * ranges and starts spawning.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class BallEmitter : MonoBehaviour {

	private Vector2 targetOffsetXRange = new Vector2(-10f, -12f);
	private Vector2 ballScaleRange = new Vector2(.5f, .8f);

	private Vector2 timeSpawnIntervalRange;
	private Vector2 durationToTargetRange;

	private float timeFactor = 1f;
	public float TimeFactor {
		get {
			return timeFactor;
		}
		set {
			timeFactor = value;
		}
	}

	void Start () {
	}

	/// <summary>
	/// Only stops further spawning and restores the time factor; balls already in flight keep
	/// moving.
	/// </summary>
	public void Reset() {
		isSpawning = false;
		timeFactor = 1f;
	}

	private float timeInterval;
	private bool isSpawning;
	public void SpawnBalls(Vector2 timeSpawnIntervalRange, Vector2 durationToTargetRange) {
		this.timeSpawnIntervalRange = timeSpawnIntervalRange;
		this.durationToTargetRange = durationToTargetRange;
		
		timeInterval = UnityEngine.Random.Range(timeSpawnIntervalRange.x, timeSpawnIntervalRange.y);
		isSpawning = true;
	}
	
	public void StopSpawning() {
		isSpawning = false;
	}

	private void OnBallFinishMoved(BallController ball) { 
		BatmanCustomAnimation.Instance.EnqueueBall(ball);
	}

	void Update () {
		if(!isSpawning) {
			return;
		}
		
		float deltaTime = Time.deltaTime * timeFactor;
		timeInterval -= deltaTime;
		
		// At most one ball spawns per frame, and the interval is redrawn rather than carried over,
		// so a long frame does not produce a burst.
		if(timeInterval > 0f) { return; }
		
		var instance = BatmanCustomAnimation.Instance;
		
		var ball = instance.DequeueBall();

        var scale = UnityEngine.Random.Range(ballScaleRange.x, ballScaleRange.y);
        ball.CurrentDisplaySprite = BallController.DisplaySprite.Blur;
        ball.SetScale(scale);
        ball.RotateRandomOnce();
        var bCol = UnityEngine.Random.Range(0.7f, 0.9f);
        ball.SetSpriteColor(new Color(bCol, bCol, bCol));

		// The ball copies the time factor only at launch; later changes to TimeFactor do not reach
		// balls already in flight.
		ball.TimeFactor = timeFactor;

		float targetY = instance.Ceiling.position.y;
		Vector3 startPos = transform.position;
		float targetX = startPos.x + UnityEngine.Random.Range(targetOffsetXRange.x, targetOffsetXRange.y);
		Vector3 endPos = new Vector3(targetX, targetY, startPos.z);
		
		float durationToTarget = UnityEngine.Random.Range(durationToTargetRange.x, durationToTargetRange.y);
		ball.StartMoveToTarget(startPos, endPos, durationToTarget, OnBallFinishMoved);
		// A null duration gives a shake with no end of its own, so it lasts until the ball's shake
		// is stopped.
		ball.StartShake(null, 2.5f, 2f);
		ball.StartRotate(3f);
		
		timeInterval = UnityEngine.Random.Range(timeSpawnIntervalRange.x, timeSpawnIntervalRange.y);
	}
}

/*
 * Animates one ball. Callers start independent effects: shake, spin, pendulum rotation,
 * squash-stretch, scale tween and a move to a target. Each effect keeps its own nullable countdown
 * or speed, where null means idle, and Update advances every active effect each frame with
 * deltaTime scaled by timeFactor. Shake, pendulum rotation and squash-stretch act on the inner
 * ballTransform, while spin, moves and scale tweens act on the component's own transform. Reset
 * stops all six effects and moves the ball back to the position of BatmanCustomAnimation.Instance
 * so it can be reused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BallController : MonoBehaviour {
	
	
	public enum DisplaySprite {
		Normal,
		Blur
	}

	[SerializeField] private bool isBall = true;

	[SerializeField] private Image ballImage;
	[SerializeField] private Sprite ballSprite;
	[SerializeField] private Sprite ballBlurSprite;
	[SerializeField] private Transform ballTransform;

	private DisplaySprite currentDisplaySprite;
	public DisplaySprite CurrentDisplaySprite {
		get {
			return currentDisplaySprite;
		}
		set {
			// When isBall is false the whole assignment is ignored, including the stored value, so
			// the getter keeps returning the previous state.
			if(isBall == false) {
				return;
			}
			if(value == DisplaySprite.Normal) {
				ballImage.sprite = ballSprite;
			} else {
				if(value == DisplaySprite.Blur) {
					ballImage.sprite = ballBlurSprite;
				}
			}
			currentDisplaySprite = value;
		}
	}

	private float timeFactor = 1f;
	public float TimeFactor {
		get {
			return timeFactor;
		}
		set {
			timeFactor = value;	
		}
	}

	/// <summary>
	/// Restores the ball for reuse. The Stop calls run after the direct transform writes, so an
	/// active shake puts the image back at its captured origin and an active squash-stretch puts it
	/// back at its captured scale, overriding the zero position and unit scale set above. With
	/// resetLocalPos false, a running shake still restores its origin.
	/// </summary>
	public void Reset(bool resetLocalPos = true, bool resetColor = true) {
		timeFactor = 1f;
		if(resetLocalPos) {
			ResetImageLocalPosition();
		}
		
		ballTransform.localScale = Vector3.one;
		ballTransform.rotation = Quaternion.identity;
		this.transform.position = BatmanCustomAnimation.Instance.transform.position;
		this.transform.rotation = Quaternion.identity;
		this.transform.localScale = Vector3.one;
		
		// Assigned through the property so the sprite is swapped too, unless isBall is false.
		CurrentDisplaySprite = DisplaySprite.Normal;
		StopShake(null);
		if(resetColor) {
			ballImage.color = Color.white;
		}
		StopMoveToTarget();
		StopRotate();
		StopScaleDamping();
		StopScaleLerp();
		StopRotateDamping();
	}

	public void ResetImageLocalPosition() {
		ballTransform.localPosition = Vector3.zero;
	}

	// Set Ball sprite zPosition
	public void SetZPosition(float zPos) {
		Vector3 position = this.transform.position;
		position.z = zPos;
		this.transform.position = position;
	}

	public void SetScale(float scale) {
		this.transform.localScale = scale * Vector3.one;
	}

	/// <summary>
	/// Multiplies rather than assigns, so repeated calls compound: (2, 1) applied twice gives four
	/// times the x scale.
	/// </summary>
	public void SetScaleBallXY(Vector2 scaleXY) {
		Vector3 localScale = ballTransform.localScale;
		localScale.x *= scaleXY.x;
		localScale.y *= scaleXY.y;
		ballTransform.localScale = localScale;
	}

	public void SetSpriteColor(Color color) {
		ballImage.color = color;
	}

	public void RotateRandomOnce() {
		// The int overload excludes the maximum, giving whole degrees 0 to 359, which are added to
		// the current rotation rather than replacing it.
		int randomDegree = UnityEngine.Random.Range(0, 360);
		this.transform.Rotate(Vector3.forward, randomDegree);
	}
	
	private Vector3 startPos;
	private Vector3 endPos;
	private float moveDuration;
	/// <summary>
	/// Remaining move time; null means no move is active.
	/// </summary>
	private float? moveDurationCounter;
	private UnityAction<BallController> onFinishMoved;
	/// <summary>
	/// Places the ball at startPos immediately; a later call replaces any current move and its
	/// callback.
	/// </summary>
	public void StartMoveToTarget(Vector3 startPos, Vector3 endPos, float duration, UnityAction<BallController> onFinishMoved) {
		this.startPos = startPos;
		this.endPos = endPos;
		
		this.moveDuration = duration;
		this.moveDurationCounter = duration;
		this.transform.position = startPos;
		
		this.onFinishMoved = onFinishMoved;
	}
		
	public void StopMoveToTarget() {
		moveDurationCounter = null;
		this.onFinishMoved = null;
	}
	
	private void UpdateMoveToTarget(float elapsedTime) {
		if(this.moveDurationCounter == null) {
			return;
		}
		
		// A zero or negative duration finishes on the first update, before the division below
		// could run.
		float countDown = moveDurationCounter.Value - elapsedTime;
		if(countDown <= 0f) {
			this.transform.position = endPos;
			// The callback runs before the state is cleared, so a move started from inside it is
			// cancelled by the StopMoveToTarget that follows.
			if(this.onFinishMoved != null) {
				this.onFinishMoved.Invoke(this);
			}
			StopMoveToTarget();
			return;
		}
		
		moveDurationCounter = countDown;
		
		// Percent is the remaining fraction, and lerping from endPos to startPos turns it into
		// progress. Duration 2 with 0.5 s elapsed gives percent 0.75, a point a quarter of the way
		// to endPos.
		float percent = countDown / moveDuration;
		Vector3 position = Vector3.Lerp(endPos, startPos, percent);
		this.transform.position = position;
	}
	
	

	private Vector3 originLocalPosition;
	private float shake_decay;
	// For duration, if null, then shake infinitely
	private float? shakeDuration;

	float shakeFadeTime;
	/// <summary>
	/// Non-null only while a fade started by StopShake is running.
	/// </summary>
	float? shakeFadeTimeCounter;
    public void StartShake(float? duration = null, float intensity = 1, float speed = 1)
    {
		// Null becomes float.MaxValue, which in practice never counts down to zero.
		if(duration == null) {
			duration = float.MaxValue;
		}
    	// The rest position is captured only when no shake is running, so restarting a shake keeps
    	// the first origin instead of a displaced position.
    	if (shakeDuration == null)
    	{
    		originLocalPosition = ballTransform.localPosition;
    	}
    	shakeDuration = duration;
    	
    	shake_intensity = intensity;
    	
    	shake_speed = speed;
    	shake_decay = 1;
    }

    // Fade time, if not null, stop shaking gradually
    public void StopShake(float? fadeTime)
    {
		// Null stops at once and restores the captured origin if a shake was active. A fade time
		// instead keeps shaking for that long while UpdateShake lowers shake_decay to zero.
		if(fadeTime == null) {
			if (shakeDuration != null) ballTransform.localPosition = originLocalPosition;
			shakeDuration = null;
	        shakeFadeTimeCounter = null;
			return;
		}
		
        shakeFadeTime = (float)fadeTime;
        // Shake duration is set to the fade time so UpdateShake's own countdown ends the shake,
        // through StopShake(null), when the fade ends.
        shakeDuration = shakeFadeTime;
        shakeFadeTimeCounter = shakeFadeTime;
    }

    private float shake_speed = 1;

    private float shake_intensity = 1;
	private void UpdateShake(float elapsedTime) {
		if (shakeDuration == null) return;
		    	
    	if (shakeFadeTimeCounter != null)
    	{
            // During a fade shake_decay falls linearly from 1 to 0 with the remaining fraction of
            // the fade.
            float countDown = shakeFadeTimeCounter.Value - elapsedTime;
            
            if (countDown <= 0) {
                shakeFadeTimeCounter = null;
                shake_decay = 0f;
            } else {
                shakeFadeTimeCounter = countDown;
                shake_decay = countDown / shakeFadeTime;
            }
    	}
    	    	
    	float factor = timeFactor;
    	// Factors below 1 are remapped into 0.2 to 1 so shaking never slows below a fifth; factors
    	// of 1 or more are used as they are. Example: 0.5 gives 0.6.
    	if(factor < 1f) {
    		factor = Mathf.Lerp(0.2f, 1f, timeFactor / 1f);
    	}
    	float shakeSpeedTime = shake_speed * shake_decay * 10 * factor;
        // A random point within intensity*300 of the centre sets the direction, and MoveTowards
        // limits the offset to shakeSpeedTime. With speed 2, decay 1 and factor 1, the image jumps
        // up to 20 units from the centre each frame.
        Vector3 newPos = Vector3.zero + UnityEngine.Random.insideUnitSphere * shake_intensity * 300;
        // The shake centres on x and y zero and keeps only the origin's z, so the captured x and y
        // return only when the shake stops.
        Vector3 originPos = new Vector3(0, 0, originLocalPosition.z);
        Vector3 targetPos = Vector3.MoveTowards(originPos, newPos, shakeSpeedTime);
        
        if (shakeFadeTimeCounter != null)
        {
            // While fading, the offset is also scaled toward zero by the remaining fraction. The
            // fade therefore shrinks it twice, once through shake_decay and once here.
            float percent = (float)shakeFadeTimeCounter / shakeFadeTime;
            targetPos = Vector3.Lerp(Vector3.zero, targetPos, percent);
        }

		ballTransform.localPosition = targetPos;
        
    	// The countdown runs after the position write, so the last frame still moves the image
    	// before StopShake(null) restores the origin.
    	float countDownDuration = shakeDuration.Value - elapsedTime;
    	if(countDownDuration <= 0) {
    		StopShake(null);
			return;
    	}

    	shakeDuration = countDownDuration;
    }

	public void SetRotationImageAroundZ(float degree)
	{
		Vector3 localEulerAngle = ballTransform.localEulerAngles;
		localEulerAngle.z = degree;
		ballTransform.localEulerAngles = localEulerAngle;
	}	
	
	private float? rotateSpeed;
	/// <summary>
	/// Starting a spin cancels pendulum rotation, and StartRotateDamping cancels the spin, so only
	/// one runs at a time even though they rotate different transforms.
	/// </summary>
	public void StartRotate(float rotateSpeed) {
		StopRotateDamping();
		this.rotateSpeed = rotateSpeed;
	}
	
	public void StopRotate() {
		rotateSpeed = null;
	}
	
	private void UpdateRotation(float elapsedTime) {
		if(this.rotateSpeed == null) {
			return;
		}
		
		// Degrees per frame are rotateSpeed*30*elapsedTime, so a speed of 3 turns 90 degrees per
		// second at time factor 1.
		this.transform.RotateAround(this.transform.position, Vector3.forward, rotateSpeed.Value * 30f * elapsedTime);
	}

	private float rotDampingAmount = 0;
	private float? rotateDampingSpeed;
	private bool isRotDampingIncreased = false;
	private Vector2 dampingDegreeRange;
	/// <summary>
	/// The swing runs between the image's current z angle and that angle plus dampingDegree.
	/// </summary>
	public void StartRotateDamping(float dampingDegree, float speed) {
		StopRotate();

		float initialDegree = ballTransform.localEulerAngles.z;
		dampingDegreeRange = new Vector2(initialDegree, initialDegree + dampingDegree);
		rotDampingAmount = 0;

		rotateDampingSpeed = speed;
	}

	public void StopRotateDamping() {
		rotateDampingSpeed = null;
	}

	private void UpdateRotateDamping(float elapsedTime) {
		if (rotateDampingSpeed == null) {
			return;
		}

		// Update already scaled elapsedTime by timeFactor, so multiplying by it again makes the
		// rate follow its square: 0.5 gives a quarter speed. At speed 1 and factor 1, one sweep
		// from 0 to 1 takes half a second.
		elapsedTime = elapsedTime * 2f * (float)this.rotateDampingSpeed * timeFactor;

		// Amount ping-pongs between 0 and 1, clamping at each end and flipping direction. The flag
		// is not reset on start, so with amount 0 and a false flag the first frame just flips it.
		if (isRotDampingIncreased) {
			rotDampingAmount += elapsedTime;
			if (rotDampingAmount >= 1f) {
				rotDampingAmount = 1f;
				isRotDampingIncreased = false;
			}
		}
		else {
			rotDampingAmount -= elapsedTime;
			if (rotDampingAmount <= 0f) {
				rotDampingAmount = 0f;
				isRotDampingIncreased = true;
			}
		}

		float rotDegree = Mathf.Lerp(dampingDegreeRange.x, dampingDegreeRange.y, rotDampingAmount);
		SetRotationImageAroundZ(rotDegree);
	}


	private bool isIncreased;
	private float amount;
	private Vector3 originalLocalScale;
	/// <summary>
	/// Scale limits are multiples of the captured original scale, 0.4 to 2 on each axis.
	/// </summary>
	private Vector2 scaleRangeX = new Vector2(0.4f, 2f);
	private Vector2 scaleRangeY = new Vector2(0.4f, 2f);
	private float? scaleDampingSpeed;
	public void StartScaleDamping(float speed = 1f) {
		amount = 0f;

		// The original scale is captured only when no damping is running, so a restart does not
		// capture an already-stretched scale; StopScaleDamping restores it.
		if(this.scaleDampingSpeed == null) {
			originalLocalScale = ballTransform.localScale;
		}
		this.scaleDampingSpeed = speed;
	}

	public void StopScaleDamping() {
		if(this.scaleDampingSpeed != null) {
			ballTransform.localScale = originalLocalScale;
		}
		this.scaleDampingSpeed = null;
	}

	private void UpdateScaleAnimation(float elapsedTime) {
		if(this.scaleDampingSpeed == null) {
			return;
		}
		
		// As in UpdateRotateDamping, timeFactor is applied a second time here.
		elapsedTime = elapsedTime * 2f * (float)this.scaleDampingSpeed * timeFactor;
		
		if (isIncreased) {
			amount += elapsedTime;
			if (amount >= 1f) {
				amount = 1f;
				isIncreased = false;
			}
		}
		else {
			amount -= elapsedTime;
			if (amount <= 0f) {
				amount = 0f;
				isIncreased = true;
			}
		}

		// X follows amount and y follows its complement, so the image squashes and stretches in
		// opposition. At amount 0, x is 0.4 and y is 2 times the original, and at amount 1 the
		// reverse, eased by SmoothStep.
		float xValueRatio = amount;
		float yValueRatio = 1f - amount;
		float xValue = Mathf.SmoothStep(originalLocalScale.x * scaleRangeX.x, originalLocalScale.x * scaleRangeX.y, xValueRatio);
		float yValue = Mathf.SmoothStep(originalLocalScale.y * scaleRangeY.x, originalLocalScale.y * scaleRangeY.y, yValueRatio);

		Vector3 localScale = ballTransform.localScale;
		localScale.x = xValue;
		localScale.y = yValue;
		ballTransform.localScale = localScale;
	}
	
	
	private Vector2 scaleLerpStart;
	private Vector2 scaleLerpTarget;
	private float scaleLerpDuration;
	private float? scaleLerpDurationCountDown;
	/// <summary>
	/// fromScaleTo packs the start scale in x and the target in y, each applied to both axes.
	/// Unlike StartScaleLerp, the current scale is not read.
	/// </summary>
	public void StartScaleLerpUniform(Vector2 fromScaleTo, float duration) {
		scaleLerpStart = new Vector2(fromScaleTo.x, fromScaleTo.x);
		scaleLerpTarget = new Vector2(fromScaleTo.y, fromScaleTo.y);

		scaleLerpDuration = duration;
		scaleLerpDurationCountDown = duration;
	}
	public void StartScaleLerp(Vector2 targetScaleXY, float duration) {
		// The current local scale converts to Vector2, dropping z; the tween writes z as 1 on
		// every frame.
		scaleLerpStart = this.transform.localScale;
		scaleLerpTarget = targetScaleXY;

		scaleLerpDuration = duration;
		scaleLerpDurationCountDown = duration;
	}
		
	public void StopScaleLerp() {
		scaleLerpDurationCountDown = null;
	}
	
	private void UpdateScaleLerp(float elapsedTime) {
		if(scaleLerpDurationCountDown == null) {
			return;
		}
		
		// Another timeFactor multiply on top of Update's, as in the other tweens.
		elapsedTime *= timeFactor;
				
		float countDown = scaleLerpDurationCountDown.Value - elapsedTime;
		if(countDown <= 0f) {
			this.transform.localScale = new Vector3(scaleLerpTarget.x, scaleLerpTarget.y, 1f);
			scaleLerpDurationCountDown = null;
			return;
		}
		
		scaleLerpDurationCountDown = countDown;
		
		// Uses the same remaining-fraction lerp as UpdateMoveToTarget, and the final frame snaps
		// exactly to the target.
		float percent = countDown / scaleLerpDuration;
		float xValue = Mathf.Lerp(scaleLerpTarget.x, scaleLerpStart.x, percent);
		float yValue = Mathf.Lerp(scaleLerpTarget.y, scaleLerpStart.y, percent);
		this.transform.localScale = new Vector3(xValue, yValue, 1f);
	}

	private void Update() {
		float elapsedTime = Time.deltaTime;
		elapsedTime *= timeFactor;
		
		UpdateShake(elapsedTime);
		UpdateRotation(elapsedTime);
		UpdateScaleAnimation(elapsedTime);
		UpdateMoveToTarget(elapsedTime);
		UpdateScaleLerp(elapsedTime);
		UpdateRotateDamping(elapsedTime);
	}
}

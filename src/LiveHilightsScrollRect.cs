/*
 * Extends ScrollRect with two bottom-scroll behaviours, both run from Update each frame.
 * ForceScrollRectToBottom pins the view to the bottom for a short time. Auto-scroll slides the
 * view down gradually, stops while the user drags, and waits for a delay after a drag ends. A
 * vertical normalized position of 0 is the bottom of the content.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class LiveHilightsScrollRect: ScrollRect {
	/// <summary>
	/// Seconds left before auto-scroll resumes after a drag; null means no pause is pending.
	/// </summary>
	float? countDownBeforeAutoScrollAgain;
	bool isAutoScrollToBottomEnabled;
	const float defaultDurationForceScrollRectToBottom = 0.15f;
	/// <summary>
	/// Seconds left during which the view is held at the bottom; null when not pinning.
	/// </summary>
	float? counterSetZeroVertical;
	bool userIsDragging;

	float _delayBeforeAutoScrollAgain = 5f;
	float _autoScrollSpeed = 1f;

	readonly float scrollSpeedCalibration = 1f;
	readonly float floatZeroThreadhold = 0.0001f;

	public bool IsAutoScrollToBottomEnabled {
		get {
			return isAutoScrollToBottomEnabled;
		}
		set {
			isAutoScrollToBottomEnabled = value;
			#region actively resetAutoScrollVariables() helps increase the response to value changes
			if (!isAutoScrollToBottomEnabled) {
				ResetAutoScrollVariables ();
			}
			#endregion
		}
	}
	public float DelayBeforeAutoScrollAgainAfterDragged {
		get {
			return _delayBeforeAutoScrollAgain;
		}
		set {
			_delayBeforeAutoScrollAgain = value;
		}
	}
	public float AutoScrollSpeed {
		get {
			return _autoScrollSpeed;
		}
		set {
			_autoScrollSpeed = value;
		}
	}

	public override void OnBeginDrag (PointerEventData eventData) {
		base.OnBeginDrag (eventData);
		userIsDragging = true;
	}

	public override void OnEndDrag (PointerEventData eventData) {
		base.OnEndDrag (eventData);
		userIsDragging = false;
		// With the default delay of 5, auto-scroll restarts about 5 seconds after the drag ends.
		countDownBeforeAutoScrollAgain = _delayBeforeAutoScrollAgain;
	}

	void ResetAutoScrollVariables () {
		countDownBeforeAutoScrollAgain = null;
	}

	/// <summary>
	/// Expects a non-null value. Returns true and sets null once the countdown reaches zero; for
	/// example, 0.1 minus a 0.15 frame ends it.
	/// </summary>
	bool ReduceNullableFloatToZero (ref float? value, float elapsedTime) {
		var newValue = value.Value - elapsedTime;
		if (newValue <= 0f) {
			value = null;
			return true;
		} else {
			value = newValue;
			return false;
		}
	}

	public void ForceScrollRectToBottom (float howlong = defaultDurationForceScrollRectToBottom) {
		counterSetZeroVertical = howlong;
		verticalNormalizedPosition = 0f;
		// Cancels any post-drag pause so auto-scroll can resume as soon as pinning ends.
		ResetAutoScrollVariables ();
	}

	void ApplyForceScrollRectToBottom (float elapsedTime) {
		if (!counterSetZeroVertical.HasValue) {
			return;
		}
		verticalNormalizedPosition = 0f;
		ReduceNullableFloatToZero (ref counterSetZeroVertical, elapsedTime);
	}

	void ApplyAutoScrollToBottom (float elapsedTime) {
		// Both an active drag and an active pin block auto-scroll for this frame.
		if (userIsDragging || counterSetZeroVertical.HasValue) {
			return;
		}

		if (countDownBeforeAutoScrollAgain.HasValue) {
			var isDoneCounting = ReduceNullableFloatToZero (ref countDownBeforeAutoScrollAgain, elapsedTime);
			if (!isDoneCounting) {
				return;
			}
		}

		if (verticalNormalizedPosition <= floatZeroThreadhold) {
			return;
		}

		// Speed is in normalized units per second: at speed 1, a view at the top reaches the
		// bottom in about one second.
		float valueToReduce = elapsedTime * _autoScrollSpeed * scrollSpeedCalibration;
		verticalNormalizedPosition = Mathf.Clamp (verticalNormalizedPosition - valueToReduce, 0f, 1f);
	}

	void Update () {
		var elapsedTime = Time.deltaTime;

		ApplyForceScrollRectToBottom (elapsedTime);
		ApplyAutoScrollToBottom (elapsedTime);
	}
}

/*
 * Tells a click from a long-press drag for squad UI objects, using static state so that only one
 * press is tracked at a time. OnPointerDown records the target, page and role and starts a
 * coroutine on EventSystem.current, which polls every frame. Release without moving more than 20
 * pixels reports a click; moving first cancels. Holding past 0.1 seconds, or a forced long press,
 * starts a drag that ends with OnDrop on release. While the drag is active, enter and exit events
 * are passed on as drag enter and exit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public static class SquadEventHandler
{
	/// <summary>
	/// Measured in screen pixels, because Input.mousePosition is in pixels.
	/// </summary>
	private const float MOUSE_MOVE_THRESHOLD = 20f;
	/// <summary>
	/// Measured in seconds of accumulated Time.deltaTime.
	/// </summary>
	private const float DURATION_THRESHOLD = 0.1f;

	private static Vector3 clickPosition;
	private static Object obj;
	private static SquadLineUpTable.PAGE page;
	private static SquadSubsTable.ROLE role;
	private static bool isForceLongPressOnce = false;
	/// <summary>
	/// Enter and exit are passed on only while this is true, and it stays true until the drag's
	/// release or ResetLongPress.
	/// </summary>
	private static bool isLongPressTriggered = false; // ✅ 避免重复拖动

	public static void OnPointerDown(Object obj, SquadLineUpTable.PAGE page = SquadLineUpTable.PAGE.UNDEFINED, SquadSubsTable.ROLE role = SquadSubsTable.ROLE.UNDEFINED)
	{
		SquadEventHandler.obj = obj;
		SquadEventHandler.page = page;
		SquadEventHandler.role = role;

		clickPosition = Input.mousePosition;
		isForceLongPressOnce = false;
		isLongPressTriggered = false; // ✅ 按下时重置状态
		pressing = _LongPress();
		// EventSystem.current must exist, since it hosts the coroutine.
		EventSystem.current.StartCoroutine(pressing);
	}

	public static void OnPointerEnter(Object obj, SquadLineUpTable.PAGE page = SquadLineUpTable.PAGE.UNDEFINED, SquadSubsTable.ROLE role = SquadSubsTable.ROLE.UNDEFINED)
	{
		if (!isLongPressTriggered) return;
		SquadEventController.OnDragEnter(obj, page, role);
	}

	public static void OnPointerExit(Vector2 delta, Object obj, SquadLineUpTable.PAGE page = SquadLineUpTable.PAGE.UNDEFINED, SquadSubsTable.ROLE role = SquadSubsTable.ROLE.UNDEFINED)
	{
		if (!isLongPressTriggered) return;
		SquadEventController.OnDragExit(obj, page, role);
	}

	/// <summary>
	/// A press must be in progress. On its next poll the coroutine skips the release and movement
	/// checks and starts the drag at once.
	/// </summary>
	public static void ForceLongPressOnce()
	{
		if (pressing == null)
		{
			Debug.LogWarning($"LongPressEventTrigger: cannot ForceLongPressOnce() because user is not pressing right now.");
			return;
		}
		isForceLongPressOnce = true;
	}

	private static IEnumerator pressing;

	private static IEnumerator _LongPress()
	{
		// Starting at minus the current frame's delta makes the first, same-frame pass add up to
		// 0. At 60 fps, six more frames sum to about 0.1, which is not greater than the threshold,
		// so the drag starts on the seventh.
		float duration = -Time.deltaTime; // ⬅ 补偿下一帧的 Time.deltaTime

		while (true)
		{
			// Pitching on the field cancels the press silently, with no click or drag.
			if (SquadContent.inst.SquadLineUpField.IsPitchingOnField())
			{
				CancelLongPress();
				pressing = null;
				yield break;
			}

			if (!Input.GetMouseButton(0) && !isForceLongPressOnce)
			{
				CancelLongPress();
				pressing = null;

				// A release counts as a click only if the pointer stayed within 20 pixels of where
				// it went down.
				if (!PointerMoved())
				{
					SquadEventController.OnClicked(obj, page, role);
				}
				yield break;
			}

			// Moving beyond the threshold before the long press fires cancels it, with no click
			// reported.
			if (PointerMoved() && !isForceLongPressOnce)
			{
				CancelLongPress();
				pressing = null;
				yield break;
			}

			duration += Time.deltaTime;

			if (duration > DURATION_THRESHOLD || isForceLongPressOnce)
			{
				isForceLongPressOnce = false;
				isLongPressTriggered = true;
				SquadEventController.OnStartDrag(obj, page, role);

				// Once dragging, movement is no longer checked; the loop waits only for the left
				// button to come up.
				while (Input.GetMouseButton(0))
				{
					yield return null;
				}

				SquadEventController.OnDrop();
				isLongPressTriggered = false;
				pressing = null;
				yield break;
			}

			yield return null;
		}
	}

	private static bool PointerMoved()
	{
		return Vector3.Distance(clickPosition, Input.mousePosition) > MOUSE_MOVE_THRESHOLD;
	}

	public static void CancelLongPress()
	{
		isForceLongPressOnce = false;

		// Only the force flag is cleared when no press coroutine is running. isLongPressTriggered
		// is left as it is, which is why ResetLongPress exists.
		if (pressing == null)
		{
			return;
		}

		EventSystem.current.StopCoroutine(pressing);
		pressing = null;
	}

	public static void ResetLongPress()
	{
		CancelLongPress();
		// Clearing the flag stops further enter and exit events from being treated as drag
		// targets.
		isLongPressTriggered = false; // ✅ 确保下次可以再拖动
	}
}

/*
 * Turns a pointer drag into at most one left or right swipe per touch. The pointer handlers record
 * touch and drag state, and Update sends the swipe message to eventReciver once the drag delta has
 * a horizontal sign.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeInput : MonoBehaviour
{
	public GameObject eventReciver;


	Vector2 swipeDelta = Vector2.zero;
	bool InTouch;
	bool done;

	#region Variables
	#endregion

	#region Unity Hooks

	// Use this for initialization
	void Start ()
	{
		
	}
	// Update is called once per frame
	void Update ()
	{
		// done latches after the first swipe, so a continued drag sends nothing more until
		// OnPointerUp resets it.
		if (InTouch && !done) {

			if (swipeDelta.x > 0) {
				OnSwipeRight ();
				done = true;
			}

			if (swipeDelta.x < 0) {
				OnSwipeLeft ();
				done = true;
			}
		}
	}

	#endregion

	public void OnPointerDown ()
	{
		InTouch = true;
	}

	public void OnPointerUp ()
	{
		InTouch = false;
		swipeDelta = Vector2.zero;
		done = false;
	}

	public void OnSwipeLeft ()
	{
		eventReciver.SendMessage ("OnSwipeLeft", SendMessageOptions.DontRequireReceiver);
	}

	public void OnSwipeRight ()
	{
		eventReciver.SendMessage ("OnSwipeRight", SendMessageOptions.DontRequireReceiver);
	}

	public void OnDrag (BaseEventData data)
	{
		PointerEventData pointerData = (PointerEventData)data;
		// Only the latest delta is kept, so the direction comes from the most recent drag movement
		// and not from the total travel.
		swipeDelta = pointerData.delta;
	}
}

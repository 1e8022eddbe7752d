/*
 * Slides a UI object's anchoredPosition in a straight line from where it stood when setPosition
 * was called to the target over the given seconds. Update advances it one step per frame.
 */
using UnityEngine;

public class TransformController : MonoBehaviour {

	private Vector2 startPosition;
	private Vector2 targetPosition;
	private float moveTime;
	private float elapsedTime;

	// slides the object to (x, y) over the given seconds
	public void setPosition(float x, float y, float seconds)
	{
		this.startPosition = this.GetComponent<RectTransform>().anchoredPosition;
		this.targetPosition = new Vector2(x, y);
		this.moveTime = seconds;
		this.elapsedTime = 0f;
	}

	void Update()
	{
		// Before the first setPosition call, moveTime and elapsedTime are both 0, so nothing
		// moves.
		if (this.elapsedTime >= this.moveTime)
		{
			return;
		}
		this.elapsedTime += Time.deltaTime;
		// Lerp clamps the fraction, so the frame that passes moveTime lands exactly on the target.
		this.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(this.startPosition, this.targetPosition, this.elapsedTime / this.moveTime);
	}
}

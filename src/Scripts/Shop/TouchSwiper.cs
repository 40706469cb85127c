/*
 * Moves a UI container sideways by whole page widths when a tracked touch slides far enough,
 * sliding in unscaled time so a paused game still pages. Touches come from TouchesManager's static
 * events, subscribed in OnEnable and dropped in OnDisable. Only the first finger down is followed
 * until it lifts. GoToPage clamps the page, restarts the slide and raises OnPageChanged only on a
 * real change.
 */
using System;
using System.Collections;
using UnityEngine;

// Pages its RectTransform (the tables root) horizontally, one page per swipe.
public class TouchSwiper : MonoBehaviour 
{
	public float pageWidth = 1000f;
	public int pages = 1;

	[Header("Swipe")]
	public float swipeScreenFraction = 0.1f;
	public float pageChangeDuration = 0.25f;

	public Action<int> OnPageChanged;

	int currentPage;
	int fingerID = -1;
	float touchStartX;

	private IEnumerator MoveTo( float targetX )
	{
		RectTransform rectTransform = (RectTransform)transform;
		Vector2 startPosition = rectTransform.anchoredPosition;
		Vector2 targetPosition = new Vector2( targetX, startPosition.y );

		float time = 0f;
		while (time < pageChangeDuration) {
			// MoveTowards stops time at exactly pageChangeDuration, so the last Lerp lands on the
			// target with no overshoot.
			time = Mathf.MoveTowards( time, pageChangeDuration, Time.unscaledDeltaTime );
			rectTransform.anchoredPosition = Vector2.Lerp( startPosition, targetPosition, time / pageChangeDuration );
			yield return null;
		}
	}

	public void GoToPage( int page )
	{
		page = Mathf.Clamp( page, 0, pages - 1 );

		StopAllCoroutines ();
		// Page p rests at x = -p * pageWidth; with the default 1000, page 2 slides to -2000.
		StartCoroutine( MoveTo( -page * pageWidth ) );

		if (page != currentPage) {
			currentPage = page;
			if (OnPageChanged != null)
				OnPageChanged( page );
		}
	}

	private void OnTouchBegan( Touch touch )
	{
		if (fingerID == -1) {
			fingerID = touch.fingerId;
			touchStartX = touch.position.x;
		}
	}

	private void OnTouchEnded( Touch touch )
	{
		if (touch.fingerId != fingerID)
			return;

		fingerID = -1;

		float delta = touch.position.x - touchStartX;
		if (Mathf.Abs( delta ) >= Screen.width * swipeScreenFraction) {
			// A leftward swipe (negative delta) goes forward; on a 1080 px wide screen it must
			// travel at least 108 px.
			GoToPage( delta < 0 ? currentPage + 1 : currentPage - 1 );
		}
	}

	private void OnEnable()
	{
		// Recovers the page from the resting position, e.g. x = -2000 gives page 2.
		currentPage = Mathf.RoundToInt( -((RectTransform)transform).anchoredPosition.x / pageWidth );
		fingerID = -1;
		TouchesManager.OnTouchBegan += OnTouchBegan;
		TouchesManager.OnTouchEnded += OnTouchEnded;
	}

	private void OnDisable()
	{
		TouchesManager.OnTouchBegan -= OnTouchBegan;
		TouchesManager.OnTouchEnded -= OnTouchEnded;
	}
}

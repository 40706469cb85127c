/*
 * Shows which item of a set is current, as a "current/max" label and a row of dots under dotsRoot;
 * SetMaxItems and SetCurrentItem each store their value and then redraw both the dots and the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShopCurrentItemIndicator : MonoBehaviour 
{
	public SVGImporter.SVGAsset dotBig;
	public SVGImporter.SVGAsset dotSmall;

	public Transform dotsRoot;

	public Text currentValueText;

	int currentItem;
	int maxItems = 10;

	private void SetCurrentValueText()
	{
		// Every '0' becomes the letter 'O', so item 10 of 10 shows as "1O/1O".
		currentValueText.text = currentItem + "/" + maxItems;
		// zero to o
		currentValueText.text = currentValueText.text.Replace ('0', 'O');
	}

	private IEnumerator Scale(Transform trans, Vector3 targetScale, float duration) 
	{
		float time = 0f;
		Vector3 startScale = trans.localScale;
		
		while (time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			trans.localScale = Vector3.Lerp(startScale, targetScale, time/duration);
			yield return null;
		}
	}

	/// <summary>
	/// Child 0 stays visible; up to three left dots (children 3, 2, 1) stand for earlier items and
	/// up to three right dots (children 4, 5, 6) for later ones, e.g. item 2 of 10 shows child 3
	/// and children 4 to 6.
	/// </summary>
	private IEnumerator DotsChanger()
	{
		// get all dots, hide them
		for (int i = 1; i < dotsRoot.childCount; i++) {			
			dotsRoot.GetChild(i).gameObject.SetActive( false );
		}

		// left side
		int dotsToShowLeft = Mathf.Clamp( currentItem - 1, 0, 3 );
		for (int i = 0; i < dotsToShowLeft; i++) {			
			Transform dot = dotsRoot.GetChild(3-i);
			dot.gameObject.SetActive( true );
		}

		// right side
		int dotsToShowRight = Mathf.Clamp( maxItems - currentItem, 0, 3 );
		for (int i = 0; i < dotsToShowRight; i++) {			
			Transform dot = dotsRoot.GetChild(4+i);
			dot.gameObject.SetActive( true );
		}
		yield return null;
	}

	private void RecalculateDots()
	{
		// StartCoroutine fails on an inactive object, so the redraw is skipped while hidden.
		if (gameObject.activeInHierarchy == false)
			return;

		StopAllCoroutines ();
        StartCoroutine (DotsChanger ());
	}

	public void SetMaxItems( int count )
	{
		maxItems = count;
		RecalculateDots ();
		SetCurrentValueText ();
	}

	public void SetCurrentItem( int index )
	{
        index = Mathf.Clamp( index, 1, maxItems );		
		currentItem = index;
		RecalculateDots ();
		SetCurrentValueText ();
	}
}

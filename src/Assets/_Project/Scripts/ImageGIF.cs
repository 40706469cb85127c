/*
 * Cycles targetGraphic through frames at native size, frameRate per second, so 2 gives 0.5 s each;
 * enabling restarts the loop from currentFrame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageGIF : MonoBehaviour {

 
	public Image targetGraphic;	
	
	public Sprite[] frames;
		
	public int frameRate=2;
	
	int currentFrame;
 
	IEnumerator Animate(){
		while(true){
			targetGraphic.sprite= frames[currentFrame];
			targetGraphic.SetNativeSize();
			yield return new WaitForSeconds(1f/frameRate);
			currentFrame = (currentFrame +1)%frames.Length;
		}
	}
 
	void OnEnable(){
		StopAllCoroutines ();
		StartCoroutine(Animate());		
	}
}

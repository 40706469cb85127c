/*
 * Forwards a mouse press on this object to the linked widget's Accept.
 */
using UnityEngine;


public class RotationWidget_Accept : MonoBehaviour
{
	public RotationWidget rotationWidget;

	void OnMouseDown()
	{
		rotationWidget.Accept();
	}
}

/*
 * Declares a component whose Start and Update hooks have empty bodies.
 */
using UnityEngine;


public class TouchRotator : MonoBehaviour
{
	void Start () {

	}
	void Update () {

	}
}

/*
 * Component with empty Start and Update methods; attaching it has no effect.
 */
using UnityEngine;

public class MatchSizeWithChildren : MonoBehaviour
{
	void Start ()
    {
		
	}
	
	void Update ()
    {
	
	}
}

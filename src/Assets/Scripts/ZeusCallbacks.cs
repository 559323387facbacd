/*
 * A plain class with empty Start and Update methods and no base type.
 */
using UnityEngine;

public class ZeusCallbacks {
	void Start ()
    {
		
	}
	
	void Update () {
		
	}
}

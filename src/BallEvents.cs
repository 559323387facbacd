/*
 * Listens for the networked ResetPositionsEvent and resets the ball component on this object.
 */
using UnityEngine;
using Bolt;

public class BallEvents : GlobalEventListener
{
	public float kickForce;

	public override void OnEvent (ResetPositionsEvent evnt)
	{
		Debug.Log ("ResetBall");
		GetComponent<scr_ball_game> ().ResetBall ();
	}
}

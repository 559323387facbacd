/*
 * Reacts to Bolt global events for the player object it sits on, changing that object's scale,
 * movement permission, animation, name labels and sounds. Most handlers work through the
 * scr_playerController on the same GameObject. The bonus and animation handlers first check that
 * the event names this entity, while the rest apply to whichever instance receives them. StartGame
 * waits in a coroutine until Start has cached the controller before it enables movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEvents : Bolt.GlobalEventListener
{
	public scr_playerController player;
    public scr_ball_game ball;

    private int leftgoals;
    private int rightgoals;

    void Start()
    {
        player = GetComponent<scr_playerController>();
    }

    public override void OnEvent(ActivateBonusEvent evnt)
    {       
        // Only the player named in the event reacts; every other instance ignores it.
        if (GetComponent<scr_playerController>().entity == evnt.targetPlayer)
        {
            // Id 4 doubles the scale and lifts the player 3 units, id 2 halves the scale, and any
            // other id changes nothing.
            if (evnt.BonusId == 4)
            {
                transform.localScale *= 2;
                transform.position += new Vector3(0, 3, 0);
            }
            if (evnt.BonusId == 2)
            {
                transform.localScale /= 2;
            }
        }
    }

    public override void OnEvent(SetNameEvent evnt)
    {
        ball = evnt.Ball.GetComponent<scr_ball_game>();
        GetComponent<scr_playerController>().ball.leftPlayerName.text = evnt.Player1Name;
        GetComponent<scr_playerController>().ball.rightPlayerName.text = evnt.Player2Name;
    }

    public override void OnEvent(StartTime evnt)
    {
        GetComponent<scr_playerController>().canMove = true;       
    }

    public override void OnEvent(PlaySound evnt)
    {
        // Any exception from the controller lookup or playback is swallowed, so a failed sound
        // never escapes the event handler.
        try
        {
            // Every name except whistle goes to the fans controller; the whistle plays on the Game
            // controller instead.
            if (evnt.SoundName != "whistle")
            {
                SoundManager.instance.GetSoundController("fans").PlayWithNextLoop(evnt.SoundName);
            }

            else
            {
                SoundManager.instance.GetSoundController("Game").PlayTrack(evnt.SoundName, 0f, -1f);
            }
        }
        catch
        {
        }
    }
    public override void OnEvent(PlayAnimation evnt)
    {
        Debug.Log("Rotate");
        if (evnt.player == GetComponent<BoltEntity>())
        {
            // Rebind resets the Animator before the trigger is set, so Rotate starts from a fresh
            // state each time.
            GetComponent<Animator>().Rebind();
            GetComponent<Animator>().SetTrigger("Rotate");
        }
    }

    public override void OnEvent(StartGame evnt)
    {
        StartCoroutine( WaitForLoad());
    }
    IEnumerator WaitForLoad()
    {
         // Start assigns player, but if StartGame arrives first this loop yields one frame at a
         // time until it does, then enables movement and moves the player back to origPos.
         while(player == null)
      {
           Debug.Log("LoadWait");
            yield return null;
        }
        player.canMove = true;
        player.transform.position = player.origPos;
    }

    public override void OnEvent(RemoveRoomEvent evnt)
    {
        this.GetComponent<scr_playerController>().canMove = false;
    }

    public override void OnEvent(ResetPositionsEvent evnt)
    {
        GetComponent<scr_playerController>().ReturnPlayer();
    }
}

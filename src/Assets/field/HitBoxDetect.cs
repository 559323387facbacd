/*
 * On the server only, this trigger controls the parent player controller's canKick flag. The flag
 * is set when a ball collider enters the trigger and cleared when it leaves.
 */
using UnityEngine;

public class HitBoxDetect : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (BoltNetwork.isServer)
        {
            if (col.transform.GetComponent<scr_ball_game>())
            {
                GetComponentInParent<scr_playerController>().canKick = true;
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (BoltNetwork.isServer)
        {
            if (col.transform.GetComponent<scr_ball_game>())
            {
                GetComponentInParent<scr_playerController>().canKick = false;
            }
        }
    }
}

/*
 * Sets this object's x position to a networked player's replicated position every frame, keeps its
 * own y, and destroys itself once the player entity is gone.
 */
using Bolt;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trace : GlobalEventListener
{
    private BoltEntity _player;

    public void InitTrace(BoltEntity player)
    {
        _player = player;
        StartCoroutine(FollowThePlayer());
    }
    
    public IEnumerator FollowThePlayer()
    {
        // Does nothing until a player has been assigned.
        while (_player == null)
        {
            yield return null;
        }
        while (_player != null)
        {
            transform.position = new Vector3(_player.GetState<IPlayersState>().transform.Position.x, transform.position.y);
            yield return null;
        }
        Destroy(gameObject);
    }
}

/*
 * Holds one match's server-side state: its players, ball and gate entities, goals, timer and
 * token. Destroy tears the match down by destroying each networked entity that exists,
 * disconnecting every player that still has a connection, and then asking PlayersRegistry to prune
 * its player and room lists.
 */
using Bolt;
using System.Collections.Generic;
using UnityEngine;

public class GameRoom
{
    public List<PlayerObject> players = new List<PlayerObject>();
    public BoltEntity ball;
    public int roomId;
    public float timer = 45f;
    public bool ready;
    public bool closed = false;
    public int player1goals = 0;
    public int player2goals = 0;
    public bool ended = false;


    public BoltEntity leftGate;
    public BoltEntity rightGate;

    public string gameToken;

    public Bonus1 notUsedBonus;

    public void CheckPlayers()
    {
        // Drops player objects whose connection was cleared, for example after a disconnect.
        players.RemoveAll(o => o.connection == null);
    }

    public void Destroy() // on the main thread when the room is removed (engine and network calls can't run in a finalizer)
    {
        if (ball != null)
        {
            BoltNetwork.Destroy(this.ball.gameObject);
        }

        if (leftGate != null)
        {
            BoltNetwork.Destroy(leftGate.gameObject);
        }

        if (rightGate != null)
        {
            BoltNetwork.Destroy(rightGate.gameObject);
        }

        if (players.Count > 0)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i] != null && players[i].connection != null)
                {
                    players[i].connection.Disconnect();
                }
            }
        }

        // Registry pruning runs last, after the entities are destroyed and the connections have
        // been asked to disconnect.
        PlayersRegistry.CheckPlayers();
        PlayersRegistry.CheckRooms();
        
    }
}

// The project's own class: the kick-animation syncer entity. The client that controls a
// player owns one and writes its foot rotation into it; once StartSyncer ran on the server, the server copies that
// rotation into its player's state (footRotate), which carries it to every client.
using UnityEngine;

public class FootballPlayerSyncer : Bolt.EntityBehaviour<IFootballPlayerSyncerState>
{
    public scr_playerController player;
    bool started;

    public void StartSyncer(scr_playerController player)
    {
        this.player = player;
        started = true;
    }

    void Update()
    {
        // Until a player is set, neither side writes or copies.
        if (player == null)
            return;
        // The owner always writes. A non-owner copies only after StartSyncer, so one merely given
        // a player stays idle.
        if (entity.isOwner)
            state.footRotate = player.foot.transform.localRotation;
        else if (started)
            player.state.footRotate.Rotation = state.footRotate;
    }
}

// The project's own class: applies a bonus hit on the server; SetDamagePlayer injures
// the player of a connection (it cannot move for a while).
public static class BonusController
{
    /// <summary>
    /// Passed to SetNoMove as the time the player cannot move.
    /// </summary>
    const float injuryTime = 3f;

    public static void SetDamagePlayer(BoltConnection connection)
    {
        PlayersRegistry.FindPlayer(connection).player.GetComponent<scr_playerController>().SetNoMove(injuryTime);
    }
}

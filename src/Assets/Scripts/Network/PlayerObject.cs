/*
 * Holds one connected player's session data, such as connection, room index, side, tokens, items,
 * nick, language and readiness, and spawns that player's networked entity.
 */
using UnityEngine;

public class PlayerObject
{
    public BoltEntity player;
    public int indexInRoom;
    public BoltConnection connection;
    public bool isLeft;
    public string token;
    public string gameToken;
    public string wearedWears;
    public string wearedBonuses;
    public bool settedItems;
    public string usingBonuses = string.Empty;
    public string nick;
    public string lang;
    public bool ready;

    public Bolt.PrefabId[] playerPrefabs = new[] {BoltPrefabs.obj_player_left, BoltPrefabs.obj_player_right};
    public Bolt.PrefabId ballPrefab = BoltPrefabs.obj_ball_game;

    public void SpawnPlayer(Vector3 place)
    {
        // Spawns only once, so later calls do nothing while player is set; the new entity uses the
        // first prefab, is placed, given to the connection's control and allowed to move.
        if (!player)
        {
            player = BoltNetwork.Instantiate(playerPrefabs[0]);
            player.transform.position = place;
            player.AssignControl(connection);
            player.GetComponent<scr_playerController>().canMove = true;
        }
    }
}

/*
 * Keeps static lists of connected players and game rooms that live across scene loads, and matches
 * players into rooms. A player must first be registered through AddClientPlayer, because
 * SearchRoom, CreateRoom, ConnectRoom and DeletePlayer all look players up by comparing their
 * connection. SearchRoom sends a player into the first open room with a matching game token, or
 * creates a new room with that player as its first member. ConnectRoom closes a room and tells
 * each member the game is ready. DeleteClientPlayer removes the player, and also the room once it
 * has no members left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Registry will provide static access to the player objects in the scene
/// Its a loosly coupled way of accessing out player data across two scenes
/// Like the Main Menu and the Scene
/// </summary>
public static class PlayersRegistry
{
    /// <summary>
    /// Holds one entry per AddClientPlayer call, and lookups return the first entry whose
    /// connection matches.
    /// </summary>
    public static List<PlayerObject> players = new List<PlayerObject>();
    /// <summary>
    /// Rooms stay in creation order, so each Find-based match picks the oldest room that qualifies.
    /// </summary>
    public static List<GameRoom> rooms = new List<GameRoom>();
    /// <summary>
    /// Returns the live list itself, so iterating it sees every later addition or removal.
    /// </summary>
    public static IEnumerable<PlayerObject> allPlayers
    {
        get { return players; }
    }

    public static PlayerObject AddClientPlayer(BoltConnection connection)
    {
            BoltConsole.Write("Registering player");
            return AddPlayer(connection);
    }

    public static void DeleteClientPlayer(BoltConnection connection)
    {
        BoltConsole.Write("Removing player " + connection.UserData);
        DeletePlayer(connection);
    }

    public static void DeleteRoom(int roomId)
    {
        BoltConsole.Write("Removing room " + roomId);
        DeleteThisRoom(roomId);
    }

    /// <summary>
    /// Returns null when no registered player has this connection.
    /// </summary>
    public static PlayerObject GetClientPlayer(BoltConnection connection)
    {
        return players.Find(o => o.connection == connection);
    }

    public static PlayerObject GetClientPlayer(PlayerObject player)
    {
        return player;
    }

    /// <summary>
    /// The room's closed flag is not set here, so it can still be found by SearchRoom until a
    /// second player joins it through ConnectRoom.
    /// </summary>
    public static void CreateRoom(BoltConnection connection, string gametoken)
    {
        BoltConsole.Write("Create room");
        var player = players.Find(plr => plr.connection == connection);
        player.connection = connection;
        player.connection.UserData = connection;

        // Example: with rooms holding ids 0 and 3 the new room gets 4, and with no rooms it gets
        // 0. If the last room is deleted, its id is handed out again.
        var room = new GameRoom();
        room.roomId = rooms.Count == 0 ? 0 : rooms[rooms.Count - 1].roomId + 1; // above every id in use, as rooms are added in order
        room.gameToken = gametoken;
        BoltConsole.Write("Created room ID: " + room.roomId);
        Console.WriteLine("Created room ID: " + room.roomId);
        Console.WriteLine("Rooms count: "+rooms.Count);
        rooms.Add(room);
        room.players.Add(player);
    }

    /// <summary>
    /// The room is closed before the joiner is added, so no later search can put a third player
    /// into it.
    /// </summary>
    public static void ConnectRoom(GameRoom room, BoltConnection connection)
    {
        room.closed = true;
        BoltConsole.Write("Connecting room", Color.green);
        var player = players.Find(plr => plr.connection == connection);
        player.connection = connection;
        player.connection.UserData = connection;
        room.players.Add(player);
        // This runs after the joiner is added, so the joiner gets the event as well.
        foreach (var plr in room.players)
        {
            // Each event is created for a single member's own connection.
            var roomEvent = GameReadyEvent.Create(plr.connection);
            roomEvent.Send();
        }
    }

    public static void SearchRoom(BoltConnection connection, string token)
    {
        BoltConsole.Write("Start search rooms");
        if (token == "0") // PlayerProtocolToken's gameToken without a friendly match
        {
            BoltConsole.Write("isn't friendly match");
            BoltConsole.Write("Search room", Color.green);
            if (rooms.Count != 0)
            {
                BoltConsole.Write("Looking free room", Color.green);
                // Only rooms with an empty token qualify, so random players never land in a
                // friendly room.
                var FreeRoomRandom = rooms.Find(rm => !rm.closed && rm.gameToken == string.Empty);

                if (FreeRoomRandom != null)
                {
                    BoltConsole.Write("Free room: " + FreeRoomRandom.roomId, Color.green);
                    ConnectRoom(FreeRoomRandom, connection);
                }
                else
                {
                    BoltConsole.Write("Have no free fooms, creating new room", Color.green);
                    CreateRoom(connection, string.Empty);
                }
            }
            else
            {
                BoltConsole.Write("Creating first room", Color.green);
                CreateRoom(connection, string.Empty);
            }
        }
        else
        {
            // In the friendly branch, existing rooms are matched on the player's stored gameToken.
            // Example: the first player with a given token creates a room, and the second finds it
            // and closes it.
            if (rooms.Count != 0)
            {
                var player = players.Find(plr => plr.connection == connection);
                var FreeRoom = rooms.Find(rm =>
                {
                    return rm.closed == false && rm.gameToken == player.gameToken;
                });
                if (FreeRoom != null)
                {
                    BoltConsole.Write("Free room: " + FreeRoom.roomId, Color.green);
                    ConnectRoom(FreeRoom, connection);
                }
                else
                {
                    BoltConsole.Write("Have no free fooms, creating new room", Color.green);
                    CreateRoom(connection, player.gameToken);
                }
            }
            else
            {
                BoltConsole.Write("Creating first room", Color.green);
                // With no rooms at all, the token argument is used as the new room's token.
                CreateRoom(connection, token);
            }
        }
    }

    /// <summary>
    /// The connection's UserData is set to the new PlayerObject so code holding only the connection
    /// can reach it. A null connection is still added to the list.
    /// </summary>
    private static PlayerObject AddPlayer(BoltConnection connection)
    {
        var player = new PlayerObject();
        player.connection = connection;

        if (player.connection != null)
        {
            player.connection.UserData = player;
        }
        players.Add(player);
        BoltConsole.Write("Игроков " + players.Count, Color.green);
        return player;
    }

    private static void DeletePlayer(BoltConnection connection)
    {
        var player = players.Find(o => o.connection == connection);
        if (player.player != null)
        {
            BoltNetwork.Destroy(player.player.gameObject);
        }
        players.Remove(player);
        // FindRoom matches on connection, so it still finds the room after the player has left the
        // players list.
        GameRoom room =FindRoom(player);
        if (room == null)
        {
            return;
        }
        // An emptied room is taken out of the list and then has Destroy called on it.
        room.players.Remove(player);
        if (room.players.Count<1)
        {
            rooms.Remove(room);
            room.Destroy();
        }
    }

    public static void CheckRooms()
    {
        // Purges null and empty rooms without calling Destroy on them.
        rooms.RemoveAll(o=>o==null || o.players.Count<1);
    }
    public static void CheckPlayers()
    {
        // Drops players whose connection has been cleared.
        players.RemoveAll(o=>o==null || o.connection==null);
    }
    private static GameRoom FindRoom(PlayerObject player)
    {
        return rooms.Find(rm => rm.players.Find(plr => plr.connection == player.connection) != null);
    }

    private static GameRoom FindRoom(string token)
    {
        return rooms.Find(rm => rm.gameToken == token);
    }

    private static void DeleteThisRoom(int roomId)
    {
        // When no room has this id, Remove does nothing and Destroy is skipped.
        var room = rooms.Find(o => o.roomId == roomId);
        rooms.Remove(room);
        if (room != null)
        {
            room.Destroy();
        }
    }

    public static PlayerObject FindPlayer(BoltConnection connection)
    {
        return players.Find(plr => plr.connection == connection);
    }
    public static GameRoom FindRoomByPlayer(PlayerObject player)
    {
        return FindRoom(player);
    }
}

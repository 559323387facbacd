/*
 * Runs the match server's network callbacks. It registers the connect token and admits clients
 * whose token version matches. It hands them to PlayersRegistry for room matching, and once every
 * player in a room reports ready it spawns that room's ball, gates and players and stops them
 * colliding with other rooms. On a client it only sends the ready event with the saved token.
 * Backend requests are coroutines that append a path to SingInManager.url and parse the JSON reply
 * into the shared answer field. Any logged exception starts a one-time teardown that disconnects
 * everyone, clears the registry, shuts Bolt down and reloads the Server scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Bolt;

using System.Collections;

public class ServerCallbacks : Bolt.GlobalEventListener
{
    public OnlineGameController OnlineGC;
    /// <summary>
    /// Reads the backend base address from SingInManager on every access, so a change there is seen
    /// by the next request.
    /// </summary>
    private string url { get { return SingInManager.url; } }
    public Text playerList;
    public List<PlayerObject> plrs = new List<PlayerObject>();
    private List<PlayerObject> _player_to_delete = new List<PlayerObject>();

    public Transform[] spawnPlaces;
    public Transform[] gameGatesPlaces;

    public GameObject[] gameGates;
    public GameObject gameplay;

    /// <summary>
    /// Last parsed backend reply; every request coroutine writes it, so whichever reply arrives
    /// last is the one left here.
    /// </summary>
    public SingInManager.ServerAnswer answer;

    public GameObject trace;

    /// <summary>
    /// Reward amounts shared process-wide; they stay 0 until the /getRewards reply in Start parses,
    /// and Start does not reset them after a reload.
    /// </summary>
    public static int lose_gold = 0;
    public static int win_gold = 0;

    public static int win_exp = 0;
    public static int lose_exp = 0;

    /// <summary>
    /// Set when Waiting begins and cleared only in Start of the reloaded scene; while set, new
    /// connections are refused and further exceptions start no second teardown.
    /// </summary>
    private static bool _isWaitForReload;
    public static bool isWaitForReload { get { return _isWaitForReload; } }

    public override void BoltStartBegin()
    {
        // Must happen before any client connects, because Connected casts connection.ConnectToken
        // to PlayerProtocolToken.
        BoltNetwork.RegisterTokenClass<PlayerProtocolToken>();
        Debug.Log("Registered");
    }

    void Start()
    {
        // The static flag outlives the scene reload started by Waiting, so the fresh scene clears
        // it here.
        _isWaitForReload = false;
        Debug.logger.logEnabled = false;
        // The same component runs on server and client; only the server loads reward values, and a
        // client only announces it is ready.
        if (!BoltNetwork.isClient)
        {
            StartCoroutine(Send("/getRewards"));
        }
        else
        {
            playerList.gameObject.SetActive(false);
            PlayerReadyEvent evnt = PlayerReadyEvent.Create(Bolt.GlobalTargets.OnlyServer);
            // The server stores this PlayerPrefs token on the PlayerObject and later sends it to
            // the backend in /gameEnd.
            evnt.token = PlayerPrefs.GetString("token");
            evnt.Send();
        }
        // Hooked on both sides, so an exception logged on a client also runs Waiting there.
        Application.logMessageReceived += ErrorListener;
    }

    void ErrorListener(string condition, string stackTrace, LogType type)
    {
        // Only LogType.Exception counts; errors and warnings are ignored, and the flag turns a
        // burst of exceptions into a single teardown.
        if (!_isWaitForReload && type == LogType.Exception)
        {
            StartCoroutine(Waiting());
        }
    }

    System.Collections.IEnumerator Waiting()
    {
        // Tears down in order: end open rooms, wait until every room is ended, drop remaining
        // players, then restart. Setting the flag first blocks new joins for the whole sequence.
        _isWaitForReload = true;
        // Snapshot of rooms not yet closed; each is marked closed and ended so its match stops,
        // and its players are disconnected one per frame.
        List<GameRoom> rms = PlayersRegistry.rooms.FindAll(o => !o.closed);
        for (int i = 0; i < rms.Count; i++)
        {
            rms[i].closed = true;
            rms[i].ended = true;
            for (int j = 0; j < rms[i].players.Count; j++)
            {
                rms[i].players[j].connection.Disconnect();
                yield return null;
            }
            yield return null;
        }
        // Rooms that were already closed are left untouched above, so this waits for other code,
        // such as Disconnected, to mark them ended.
        while (!PlayersRegistry.rooms.TrueForAll(o => o.ended))
        {
            yield return null;
        }
        // Any player still in the registry, including one in no room, is disconnected here before
        // both lists are cleared.
        for (int i = 0; i < PlayersRegistry.players.Count; i++)
        {
            PlayersRegistry.players[i].connection.Disconnect();
            yield return null;
        }
        PlayersRegistry.players.Clear();
        PlayersRegistry.rooms.Clear();
        BoltLauncher.Shutdown();
        // Unsubscribed before the scene load; Start in the reloaded scene subscribes the new
        // instance again.
        Application.logMessageReceived -= ErrorListener;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Server");
    }
    public override void Connected(BoltConnection connection)
    {
        System.Console.WriteLine("Client connected");
        PlayerObject player;
        // The connect token carries the client's version, game token, nickname, worn items,
        // bonuses and language.
        PlayerProtocolToken tokenFromClient = (PlayerProtocolToken)connection.ConnectToken;
        try
        {
            if (connection == null)
            {
                return;
            }
            if (_isWaitForReload)
            {
                connection.Disconnect();
                return;
            }
            // A client whose version differs from UIController.version is dropped before it is
            // added to the registry.
            if(UIController.version != tokenFromClient.version)
            {
                connection.Disconnect();
                return;
            }
            // Any exception while registering or copying token fields disconnects the client
            // rather than leaving a half-filled player.
            player = PlayersRegistry.AddClientPlayer(connection);
            player.gameToken = tokenFromClient.gameToken;
            player.nick = tokenFromClient.playerName;
            player.wearedWears = tokenFromClient.wears;
            player.wearedBonuses = tokenFromClient.bonuses;
            player.lang = tokenFromClient.lang;

            BoltConsole.Write("Token = " + player.gameToken, Color.green);
            BoltConsole.Write("Name = " + player.nick, Color.green);
            System.Console.WriteLine("Players count: " + PlayersRegistry.players.Count);
        }
        catch
        {
            connection.Disconnect();
            return;
        }
        // Matching uses the game token the client sent, and runs only after the player was added
        // without error.
        PlayersRegistry.SearchRoom(connection, player.gameToken);
    }

    public override void Disconnected(BoltConnection connection)
    {
        PlayerObject plr = PlayersRegistry.players.Find(o => o.connection == connection);
        if (plr != null)
        {
            GameRoom room = PlayersRegistry.FindRoomByPlayer(plr);
            // Closed but not ended means a match is in progress, so the remaining player is told
            // the room is gone and the leaver's token is reported to the backend.
            if (!room.ended && room.closed)
            {
                // Requires a second player in the room; the first player whose connection differs
                // receives the event.
                BoltConnection otherPlayer = room.players.Find(plr2 => plr2.connection != connection).connection;
                RemoveRoomEvent evt = RemoveRoomEvent.Create(otherPlayer);
                evt.Send();

                SendLeaveGame(plr);
                room.ended = true; // the match is over: the one left is not a leaver, the ball's clock stops
                if (room.ball) BoltNetwork.Destroy(room.ball.gameObject);
            }
        }
        // Runs for every disconnect, whether or not the player was in a room, after the room
        // handling above.
        PlayersRegistry.DeleteClientPlayer(connection);
        PlayersRegistry.CheckPlayers(); 
        
    }
   
    public override void OnEvent(CreateSyncerEvent evnt)
    {
        // The event goes to the sender's own player controller, found through the connection that
        // raised it.
        PlayerObject player = PlayersRegistry.players.Find(plr => plr.connection == evnt.RaisedBy);

        player.player.gameObject.GetComponent<scr_playerController>().OnCreateSyncer(evnt);
    }

    public override void OnEvent(PlayerReadyEvent evnt)
    {
        // Clients also have this handler, since they send the event; only the server acts on it.
        if (BoltNetwork.isServer)
        {
            PlayerObject plr = PlayersRegistry.players.Find(plr1 => plr1.connection == evnt.RaisedBy);
            plr.ready = true;
            var room = PlayersRegistry.FindRoomByPlayer(plr);
            // The token stored here is the one later sent in /gameEnd if this player leaves.
            plr.token = evnt.token;
            // The room is built only when its last player becomes ready, and that player's event
            // is passed on.
            if (room.players.TrueForAll(o => o.ready))
            {
                StartCoroutine(BuildRoom(evnt));
            }
        }
    }

    IEnumerator BuildRoom(PlayerReadyEvent evnt)
    {
        // player2 is the player whose ready event completed the room and player1 is another one,
        // so with two players each role is filled once.
        GameRoom room = PlayersRegistry.FindRoomByPlayer(PlayersRegistry.GetClientPlayer(evnt.RaisedBy));
        PlayerObject player1 = room.players.Find(o => o.connection != evnt.RaisedBy);
        PlayerObject player2 = room.players.Find(o => o.connection == evnt.RaisedBy);
        
        // Uses the items copied from the connect tokens in Connected.
        SetWearsAndBonuses(player1, player1.wearedWears, player1.wearedBonuses);
        SetWearsAndBonuses(player2, player2.wearedWears, player2.wearedBonuses);

        // Waits only while neither player has settedItems; the calls above set it synchronously
        // unless they hit an exception.
        while (!player1.settedItems && !player2.settedItems)
        {
            yield return null;
        }

        BuildingProcess(evnt);
    }

    void BuildingProcess(PlayerReadyEvent evnt)
    {
        try
        {
            // The whole build sits in one try: any failure disconnects every player in the room,
            // or only the sender when no room is found.
            PlayerObject plr = PlayersRegistry.FindPlayer(evnt.RaisedBy);
            scr_playerController spc;

            GameRoom current_room = PlayersRegistry.FindRoomByPlayer(plr);

            // One player chosen at random takes the left side; with two players Random.Range(0, 2)
            // returns index 0 or 1.
            current_room.players[Random.Range(0, current_room.players.Count)].isLeft = true;

            BoltEntity ball = BoltNetwork.Instantiate(BoltPrefabs.obj_ball_game);
            IBallState ibs = ball.GetState<IBallState>();
            ball.GetComponent<scr_ball_game>().room = current_room;
            ibs.Scale = Vector3.one * 1.1f;

            BoltEntity leftGate = BoltNetwork.Instantiate(BoltPrefabs.obj_gate_left);
            // The gate takes the local position of gameGatesPlaces[0], applied after it is
            // parented to gameplay, and the right gate uses gameGatesPlaces[1].
            leftGate.transform.parent = gameplay.transform;
            leftGate.transform.localPosition = gameGatesPlaces[0].transform.localPosition;

            BoltEntity rightGate = BoltNetwork.Instantiate(BoltPrefabs.obj_gate_right);
            rightGate.transform.parent = gameplay.transform;
            rightGate.transform.localPosition = gameGatesPlaces[1].transform.localPosition;

            // The room keeps its entities so Disconnected can destroy the ball and later builds
            // can reach its colliders; OnlineGC holds only the newest room's ball.
            current_room.ball = ball;
            current_room.leftGate = leftGate;
            current_room.rightGate = rightGate;
            OnlineGC.ball = ball;

            //Spawn players
            for (int i = 0; i < current_room.players.Count; i++)
            {
                // Each player gets scope on both gates and the ball, so they are sent only to this
                // room's connections, then spawns at spawnPlaces[0] if left or spawnPlaces[1] if
                // right.
                plr = current_room.players[i];

                //Spawn gates
                leftGate.SetScope(current_room.players[i].connection, true);
                rightGate.SetScope(current_room.players[i].connection, true);

                //Spawn ball
                ball.SetScope(current_room.players[i].connection, true); 


                //Spawn player
                plr.SpawnPlayer(spawnPlaces[current_room.players[i].isLeft ? 0 : 1].position);

                //Settings player controller
                spc = plr.player.GetComponent<scr_playerController>();

                // The networked state sends side, nickname, worn items and bonuses to clients.
                IPlayersState state = plr.player.GetState<IPlayersState>();
                state.isLeft = plr.isLeft;
                state.nick = plr.nick;
                state.wearedItems = plr.wearedWears;
                state.wearedBonuses = plr.wearedBonuses;

                // A negative x scale mirrors the right-hand player horizontally.
                plr.player.transform.localScale = plr.isLeft ? new Vector3(1.5f, 1.5f, 1.5f) : new Vector3(-1.5f, 1.5f, 1.5f);

                // Controller values are reset on every build, so each match starts at moveSpeed 6,
                // kickForce 20 and jumpSpeed 0.9 with no injury, freeze or reversed movement.
                spc.injury = false;
                spc.moveSpeed = 6;
                spc.kickForce = 20;
                spc.jumpSpeed = 0.9f;

                state.color = Color.white;
                state.freeze = false;
                state.moveReverse = false;

                spc.PlayerOne = current_room.players[i].isLeft ? true : false; //Первый ли игрок?

                //Settings scope
                plr.player.SetScope(current_room.players[1].connection, true);
                // Indices 0 and 1 are used directly, so the room needs at least two players; each
                // player entity becomes visible to both.
                plr.player.SetScope(current_room.players[0].connection, true);

                // All rooms share one physics scene, so this player's colliders are set to ignore
                // the players, ball and gates of every other built room.
                for (int m = 0; m < PlayersRegistry.rooms.Count; m++)
                {
                    if (PlayersRegistry.rooms[m] != current_room && PlayersRegistry.rooms[m].ball != null) // a room not built yet (or over) has no ball, gates or spawned players in play
                    {
                        for (int j = 0; j < PlayersRegistry.rooms[m].players.Count; j++)
                        {
                            foreach (Collider2D col1 in current_room.players[i].player.GetComponents<Collider2D>())
                            {
                                foreach (Collider2D col2 in PlayersRegistry.rooms[m].players[j].player.GetComponents<Collider2D>())
                                {
                                    Physics2D.IgnoreCollision(col1, col2);
                                }
                                if (PlayersRegistry.rooms[m].ball != null)
                                {
                                    Physics2D.IgnoreCollision(col1, PlayersRegistry.rooms[m].ball.GetComponent<Collider2D>());
                                    foreach (Collider2D col2 in PlayersRegistry.rooms[m].leftGate.GetComponentsInChildren<Collider2D>())
                                    {
                                        Physics2D.IgnoreCollision(PlayersRegistry.rooms[m].ball.GetComponent<Collider2D>(), col2);
                                    }
                                    foreach (Collider2D col2 in PlayersRegistry.rooms[m].rightGate.GetComponentsInChildren<Collider2D>())
                                    {
                                        Physics2D.IgnoreCollision(PlayersRegistry.rooms[m].ball.GetComponent<Collider2D>(), col2);
                                    }
                                }

                                foreach (Collider2D col2 in PlayersRegistry.rooms[m].leftGate.GetComponentsInChildren<Collider2D>())
                                {
                                    Physics2D.IgnoreCollision(col1, col2);
                                }
                                foreach (Collider2D col2 in PlayersRegistry.rooms[m].rightGate.GetComponentsInChildren<Collider2D>())
                                {
                                    Physics2D.IgnoreCollision(col1, col2);
                                }
                            }

                            // GetComponentsInChildren also reaches colliders on child objects,
                            // which the GetComponents pass above does not.
                            foreach (Collider2D col1 in current_room.players[i].player.GetComponentsInChildren<Collider2D>())
                            {
                                foreach (Collider2D col2 in PlayersRegistry.rooms[m].players[j].player.GetComponentsInChildren<Collider2D>())
                                {
                                    Physics2D.IgnoreCollision(col1, col2);
                                }
                                if (PlayersRegistry.rooms[m].ball != null)
                                {
                                    Physics2D.IgnoreCollision(col1, PlayersRegistry.rooms[m].ball.GetComponent<Collider2D>());
                                }
                                foreach (Collider2D col2 in PlayersRegistry.rooms[m].leftGate.GetComponentsInChildren<Collider2D>())
                                {
                                    Physics2D.IgnoreCollision(col1, col2);
                                }
                                foreach (Collider2D col2 in PlayersRegistry.rooms[m].rightGate.GetComponentsInChildren<Collider2D>())
                                {
                                    Physics2D.IgnoreCollision(col1, col2);
                                }
                            }
                        }


                        // The new room's ball is set to ignore the other room's ball and all of
                        // that room's players' colliders.
                        if (PlayersRegistry.rooms[m].ball != null)
                        {
                            Physics2D.IgnoreCollision(ball.GetComponent<Collider2D>(), PlayersRegistry.rooms[m].ball.GetComponent<Collider2D>());
                        }

                        foreach (PlayerObject plr1 in PlayersRegistry.rooms[m].players)
                        {
                            BoltConsole.Write("Set ball ignore colliders");
                            foreach (Collider2D col1 in plr1.player.GetComponents<Collider2D>())
                            {
                                Physics2D.IgnoreCollision(ball.GetComponent<Collider2D>(), col1);
                            }

                            foreach (Collider2D col1 in plr1.player.GetComponentsInChildren<Collider2D>())
                            {
                                Physics2D.IgnoreCollision(ball.GetComponent<Collider2D>(), col1);
                            }
                        }

                       
                        // The new gates ignore the other room's ball and every collider on the
                        // objects in its players' objWithColliders lists.
                        foreach (Collider2D col3 in leftGate.transform.GetComponentsInChildren<Collider2D>())
                        {  
                            
                            Physics2D.IgnoreCollision(col3, PlayersRegistry.rooms[m].ball.GetComponent<Collider2D>());
                            
                            foreach (PlayerObject plr2 in PlayersRegistry.rooms[m].players)
                            {
                                foreach (GameObject obj in plr2.player.GetComponent<scr_playerController>().objWithColliders)
                                {
                                    foreach (Collider2D col5 in obj.GetComponents<Collider2D>())
                                    {
                                        Physics2D.IgnoreCollision(col3, col5); 
                                    }
                                }
                            }
                        }
                        foreach (Collider2D col3 in rightGate.transform.GetComponentsInChildren<Collider2D>())
                        {
                            
                            Physics2D.IgnoreCollision(col3, PlayersRegistry.rooms[m].ball.GetComponent<Collider2D>());
                            
                            foreach (PlayerObject plr2 in PlayersRegistry.rooms[m].players)
                            {
                                foreach (GameObject obj in plr2.player.GetComponent<scr_playerController>().objWithColliders)
                                {
                                    foreach (Collider2D col5 in obj.GetComponents<Collider2D>())
                                    {
                                        Physics2D.IgnoreCollision(col3, col5); 
                                    }
                                }
                            }
                        }
                    }
                }
            }
            Debug.Log("Build success");
        }
        catch(System.Exception e)
        {
            // Searched by connection rather than through FindPlayer, so a failure early in the
            // build still reaches the room's players.
            GameRoom room = PlayersRegistry.rooms.Find(o => o.players.Exists(p => p.connection == evnt.RaisedBy));
            if (room != null)
            {
                try
                {
                    for (int i = 0; i < room.players.Count; i++)
                    {
                        room.players[i].connection.Disconnect();
                    }
                }
                catch(System.Exception e1)
                {
                    // If disconnecting the room fails part way, the sender is still dropped.
                    evnt.RaisedBy.Disconnect();
                    Debug.Log(e1.ToString());
                    System.Console.WriteLine(e1.ToString());
                }
            }
            else
            {
                evnt.RaisedBy.Disconnect();
                Debug.Log(e.ToString());
                System.Console.WriteLine(e.ToString());
            }
        }
    }

    IEnumerator GetPlayersItems(PlayerObject player1, PlayerObject player2)
    {
        // Both player tokens travel in the query string; Send logs only the part before '?'.
        string address = "/startgame?player1token=" + player1.token + "&player2token=" + player2.token;

        yield return StartCoroutine(Send(address, player1, player2));
    }

    void SendLeaveGame(PlayerObject player)
    {
        // Reports the player who left a running match; the request runs in the background and its
        // reply is only logged.
        string address = "/gameEnd?leftplayertoken=" + player.token;

        StartCoroutine(SendResult(address));
    }

    IEnumerator SendResult(string address)
    {
        string urlForSend = url + address;
        // Logs only the path before '?': for "/gameEnd?leftplayertoken=abc" the log shows url +
        // "/gameEnd", keeping the token out of it.
        string urlForLog = url + address.Split('?')[0];
        BoltConsole.Write("Sending request " + urlForLog);
        Debug.Log("Sending request " + urlForLog);
        WWW request = new WWW(urlForSend);
        // Yielding a WWW waits until it finishes, so the isDone loop below ends at once.
        yield return request;

        while (!request.isDone)
        {
            yield return null;
        }

        BoltConsole.Write("Sending result");
        Debug.Log("Sending result");

        try
        {
            answer = JsonUtility.FromJson<SingInManager.ServerAnswer>(request.text);
            // This request counts an errorcode of "0" as success, while the other requests check
            // success == "true".
            if (answer.response.errorcode == "0")
            {
                BoltConsole.Write("Success");
                Debug.Log("Success");
            }
            else
            {
                Debug.Log("Error! " + answer.response.errorcode + " " + answer.response.errortext);
            }
        }
        catch (System.Exception e)
        {
            BoltConsole.Write("Exeption! " + e.Message);
            Debug.Log("Exeption! " + e.StackTrace);
        }
    }

    IEnumerator Send(string address, PlayerObject player1, PlayerObject player2)
    {
        string urlForSend = url + address;
        string urlForLog = url + address.Split('?')[0];
        BoltConsole.Write("Sending request " + urlForLog);
        Debug.Log("Sending request " + urlForLog);
        WWW request = new WWW(urlForSend);
        yield return request;

        while (!request.isDone)
        {
            yield return null;
        }

        BoltConsole.Write("Getting information about players");
        Debug.Log("Getting information about players");
        try
        {
            answer = JsonUtility.FromJson<SingInManager.ServerAnswer>(request.text);
            // On a failed reply both players still get items as "error" markers, so settedItems
            // becomes true and a waiting build is not held up.
            if (answer.response.success == "true")
            {
                BoltConsole.Write("Setting items");
                Debug.Log("Setting items");
                SetWearsAndBonuses(player1, answer.response.data.player1.weared_wears, answer.response.data.player1.weared_bonuses);
                SetWearsAndBonuses(player2, answer.response.data.player2.weared_wears, answer.response.data.player2.weared_bonuses);
            }
            else
            {
                Debug.Log("Error! " + answer.response.errorcode + " " + answer.response.errortext);
                SetWearsAndBonuses(player1, "error", "error");
                SetWearsAndBonuses(player2, "error", "error");
            }
        }
        catch (System.Exception e)
        {
            BoltConsole.Write("Exeption! " + e.Message);
            Debug.Log("Exeption! " + e.StackTrace);
            // After an exception bonuses become empty rather than "error".
            SetWearsAndBonuses(player1, "error", string.Empty);
            SetWearsAndBonuses(player2, "error", string.Empty);
        }
    }

    IEnumerator Send(string address)
    {
        string urlForSend = url + address;
        // Unlike the other senders, the full URL is logged; only the "/getRewards" path is passed
        // here, with no query.
        BoltConsole.Write("Sending request " + urlForSend);
        Debug.Log("Sending request " + urlForSend);
        WWW request = new WWW(urlForSend);
        yield return request;

        while (!request.isDone)
        {
            yield return null;
        }

        try
        {
            answer = JsonUtility.FromJson<SingInManager.ServerAnswer>(request.text);
            if (answer.response.success == "true")
            {
                // Values are parsed one at a time; a non-numeric one throws into the catch,
                // keeping fields already set and leaving the rest at their earlier values.
                win_exp = int.Parse(answer.response.data.rewards.exp_for_win);
                lose_exp = int.Parse(answer.response.data.rewards.exp_for_lose);
                win_gold = int.Parse(answer.response.data.rewards.gold_for_win);
                lose_gold = int.Parse(answer.response.data.rewards.gold_for_lose);
                Debug.Log("Set rewards: " + win_exp + ", " + lose_exp + ", " + win_gold + ", " + lose_gold);
            }
        }
        catch (System.Exception e)
        {
            BoltConsole.Write("Exeption! " + e.Message);
            Debug.Log("Exeption! " + e.StackTrace);
        }
    }

    /// <summary>
    /// Any exception, such as from a null player, is logged and swallowed; settedItems is assigned
    /// last, so it is true only when both fields were written.
    /// </summary>
    void SetWearsAndBonuses(PlayerObject player, string wearedItems, string wearedBonuses)
    {
        try
        {
            player.wearedWears = wearedItems;
            // A null or empty bonus string is stored as string.Empty.
            player.wearedBonuses = string.IsNullOrEmpty(wearedBonuses) ? string.Empty : wearedBonuses;
            player.settedItems = true;
        }
        catch (System.Exception)
        {
            Debug.Log("Error with player");
        }
    }
}

/*
 * Runs a networked match around the ball. On the server, GameTime counts down two 45-second
 * halves, the gate triggers add goals to the shared GameRoom and notify both players, and
 * ShowResults sends each player a localized summary before Send posts the score to the web
 * service. Every peer copies the replicated scale and timer into the scene in Update. ResetBall
 * and WaitForLaunch form a cycle in which every reset relaunches the ball two seconds later. The
 * room field must be assigned before a goal trigger fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bolt;

public class scr_ball_game : Bolt.EntityEventListener<IBallState>
{
    public Text counter1;
    public Text counter2;

    /// <summary>
    /// Set in Awake to the fixed spawn point and captured again on the server in Start. ReturnBall
    /// goes back here, whereas ResetBall uses the world origin.
    /// </summary>
    public Vector2 origPos;
    public Rigidbody2D rb;

    public scr_playerController Player;
    public scr_playerController Player2;
    public scr_netInit NetInit;

    public scr_gameController gmCtrl;

    public scr_timer timer;
    public GameObject HitEffect;
    public int hitMultiplier;

    public GameObject floor;
    public GameObject gateLeft;
    public GameObject gateRight;

    public float massMax;
    public float massMin;
    public float origMass;
    public CircleCollider2D circle;
    public float Bouncinesss;
    public float origBounce;
    public float distanceToFloor;
    public float distanceToRightGate;
    public float distanceToLeftGate;
    public Color origColor;
    public Vector2 origScale;
    public Vector2 positionDrop;
    public Vector2 positionDrop2;
    public bool touch1;
    public bool touch2;

    public int kickedBy;

    public scr_netInit init;

    public Text leftPlayerName;
    public Text rightPlayerName;

    public Text leftGoals;
    public Text rightGoals;

    /// <summary>
    /// Latches after a goal so further trigger contacts are ignored until ResetBall clears it.
    /// </summary>
    public bool inGate;

    public int gleft;
    public int gright;

    public GameRoom room;

    string ru_label_win = "Победа!;";
    string ru_label_lose = "Поражение;";
    string ru_label_draw = "Ничья;";

    string ru_goals = "Забито голов: ";
    string ru_gold = "Получено золота: ";
    string ru_exp = "Получено опыта: ";

    string en_label_win = "Win!;";
    string en_label_lose = "Defeat;";
    string en_label_draw = "Draw;";

    string en_goals = "Goals: ";
    string en_gold = "Gold: ";
    string en_exp = "Experience: ";

    void Awake()
    {
        // Positioned before Start so origPos holds the spawn point on every peer.
        transform.position = new Vector2(2.49f, -0.52f);
        origPos = transform.position;
        name = "obj_ball_game";
    }

    /// <summary>
    /// Traced: Timer starts at 45 and drops once per second. After each pass the ball and players
    /// are reset, Timer goes back to 45 and TimesCount rises, so after the second pass TimesCount
    /// is 2 and results follow, about 90 seconds of play.
    /// </summary>
    IEnumerator GameTime()
    {
        if (BoltNetwork.isServer)
        {
            state.TimesCount = 0;
            state.Timer = 45;
            for (int t = 0; t < 2; t++)
            {
                bool restarted = false;
                while (state.Timer > 0 && state.TimesCount < 2)
                {
                    state.Timer -= 1;
                    yield return new WaitForSeconds(1f);
                }
                if (t < 2 && !restarted)
                {
                    restarted = true;
                    state.Timer = 45;
                    ResetBall();
                    // Clears the last kicker so the next half starts with none recorded.
                    entity.GetState<IBallState>().lastKickPlayer = null;
                    foreach (PlayerObject pl in PlayersRegistry.rooms.Find(rm => rm.ball == entity).players)
                    {
                        pl.player.GetComponent<scr_playerController>().ReturnPlayer();
                    }
                    state.TimesCount++;
                    yield return null;
                }
            }
            ShowResults(PlayersRegistry.rooms.Find(rm => rm.ball == entity));
        }
    }

    /// <summary>
    /// The ended flag makes later calls for the same room do nothing. For each player the winner is
    /// found by comparing goals: at 3 to 1 the left player gets the win label, 3 goals, win_exp and
    /// win_gold, and the right player gets the lose label with 1 goal. A draw gives both players
    /// the lose rewards.
    /// </summary>
    public void ShowResults(GameRoom room)
    {
        bool russian = false;
        if (!room.ended)
        {
            room.ended = true;
            foreach (PlayerObject p in room.players)
            {
                p.player.GetComponent<scr_playerController>().moveSpeed = 0; // the server's player writes its speed to the state each frame
                // Language is decided per player, so each summary uses that player's own setting.
                russian = p.lang == "Russian";
                string resultText;
                int goals;
                float exp;
                int gold;
                if (room.player1goals > room.player2goals)
                {
                    resultText = p.isLeft ? (russian ? ru_label_win : en_label_win) : (russian ? ru_label_lose : en_label_lose);
                    goals = p.isLeft ? room.player1goals : room.player2goals;
                    exp = p.isLeft ? ServerCallbacks.win_exp : ServerCallbacks.lose_exp;
                    gold = p.isLeft ? ServerCallbacks.win_gold : ServerCallbacks.lose_gold;

                    resultText += ("\r\n" + (russian ? ru_goals : en_goals) + (p.isLeft ? room.player1goals.ToString() :  room.player2goals.ToString()));
                    resultText += ("\r\n" + (russian ? ru_exp : en_exp) + exp.ToString());
                    resultText += ("\r\n" + (russian ? ru_gold : en_gold) + gold.ToString());
                }
                else if (room.player1goals < room.player2goals)
                {
                    resultText = !p.isLeft ? (russian ? ru_label_win : en_label_win) : (russian ? ru_label_lose : en_label_lose);
                    goals = !p.isLeft ? room.player2goals : room.player1goals;
                    exp = !p.isLeft ? ServerCallbacks.win_exp : ServerCallbacks.lose_exp;
                    gold = !p.isLeft ? ServerCallbacks.win_gold : ServerCallbacks.lose_gold;

                    resultText += ("\r\n" + (russian ? ru_goals : en_goals) + goals.ToString());
                    resultText += ("\r\n" + (russian ? ru_exp : en_exp) + exp.ToString());
                    resultText += ("\r\n" + (russian ? ru_gold : en_gold) + gold.ToString());
                }
                else
                {
                    goals = p.isLeft ? room.player1goals : room.player2goals;
                    exp = ServerCallbacks.lose_exp;
                    gold = ServerCallbacks.lose_gold;
                    resultText = russian ? ru_label_draw : en_label_draw;

                    resultText += ("\r\n" + (russian ? ru_goals : en_goals) + goals.ToString());
                    resultText += ("\r\n" + (russian ? ru_exp : en_exp) + exp.ToString());
                    resultText += ("\r\n" + (russian ? ru_gold : en_gold) + gold.ToString());
                }
                // The event is created for this player's connection only.
                EndGameEvent endEvent = EndGameEvent.Create(p.connection);
                endEvent.goals = goals;
                endEvent.gold = gold;
                endEvent.exp = exp;
                endEvent.results = resultText;
                endEvent.Send();
                // The ball is destroyed inside the per-player loop, so a later pass can find it
                // gone; the catch logs that, and the remaining players still get their events.
                try
                {
                    BoltNetwork.Destroy(room.ball.gameObject);
                }
                catch
                {
                    BoltConsole.Write("Ball already destroyed");
                }
                // When a reload is pending, each player is disconnected right after receiving the
                // results.
                if (ServerCallbacks.isWaitForReload)
                {
                    p.connection.Disconnect();
                }
            }
            SendResults(room);
        }
    }

    public void SendResults(GameRoom room)
    {
        StartCoroutine(Send(room));
    }

    private IEnumerator Send(GameRoom room)
    {
        // Comparing y to x sorts in descending order, and true ranks above false, so the left
        // player lands at index 0. The query below indexes 0 and 1, so the room needs two players.
        room.players.Sort((x, y) => y.isLeft.CompareTo(x.isLeft)); // player1goals are the left player's
        string urlForSend = SingInManager.url + "/gameResult?player1token=" + room.players[0].token + "&player2token=" + room.players[1].token + "&player1goals=" + room.player1goals + "&player2goals=" +
            room.player2goals + "&p1usedbonuses=" + room.players[0].usingBonuses + "&p2usedbonuses=" + room.players[1].usingBonuses;
        // Same query as above without the tokens, used only for console and log output.
        string resultsForLog = "/gameResult?player1goals=" + room.player1goals + "&player2goals=" + room.player2goals +
            "&p1usedbonuses=" + room.players[0].usingBonuses + "&p2usedbonuses=" + room.players[1].usingBonuses;
        WWW www = new WWW(urlForSend);
        BoltConsole.Write("Sending results");
        BoltConsole.Write(resultsForLog);
        Debug.Log("RESULTS: " + resultsForLog);
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return www;
        while (!www.isDone)
        {
            yield return null;
        }
        // An empty reply is ignored, and a reply that fails to parse is swallowed by the empty
        // catch; success is compared as the string "true".
        if (!string.IsNullOrEmpty(www.text))
        {
            try
            {
                SingInManager.ServerAnswer answer = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                if (answer.response.success == "true")
                {
                    BoltConsole.Write("Success");
                }
                else
                {
                    BoltConsole.Write(answer.response.errortext);
                }
            }
            catch
            {

            }
        }
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Only the server makes the body dynamic here.
        if (BoltNetwork.isServer)
        { 
            rb.isKinematic = false;
        }
        timer = scr_timer.instance;
        if (BoltNetwork.isServer)
        {
            origPos = gameObject.transform.position;
        }
        origColor = gameObject.GetComponent<SpriteRenderer>().color;
        origScale = transform.localScale;
        // Started on every peer, but GameTime does its work only on the server.
        StartCoroutine(GameTime());
    }

    private void Update()
    {
        // Runs on every peer and reads the replicated state. The clock shows minutes and seconds:
        // Timer 45 gives Floor(45/60)=0 and 45%60=45, so "00:45".
        transform.localScale = state.Scale;
        scr_timer.instance.timer.text = string.Format("{0:00}:{1:00}", Mathf.Floor(state.Timer / 60), state.Timer % 60);
        // A ball above y = 5 is treated as lost and reset.
        if (transform.position.y > 5)
        {
            ResetBall();
        }

        if (touch1 && touch2)
        {
            // Vector2.Lerp clamps t to 1, so this puts the ball at positionDrop2, one unit above
            // its position at the end of the previous frame.
            gameObject.transform.position = Vector2.Lerp(positionDrop, positionDrop2, 5);
        }

        positionDrop = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y);
        positionDrop2 = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1);
    }

    public override void Attached()
    {
        state.SetTransforms(state.transform, transform);
    }

    /// <summary>
    /// Lets both players move again and puts each back at its own origPos.
    /// </summary>
    public void StartGame(scr_playerController Player1, scr_playerController Player2)
    {
        Player1.GetComponent<scr_playerController>().canMove = true;
        Player2.GetComponent<scr_playerController>().canMove = true;
        Player1.transform.position = Player1.origPos;
        Player2.transform.position = Player2.origPos;
    }

    public void LaunchBall()
    {
        try
        {
            // Any exception from the sound lookup is ignored, so the launch still happens.
            SoundManager.instance.GetSoundController("Game").PlayTrack("whistle", 0, -1);
        }
        catch
        {
        }
        Debug.Log(10);
        timer.timeGoes = true;
        if (BoltNetwork.isServer)
        {
            // Only the server writes the replicated kinematic flag.
            state.kinematic = false;
        }
        
        rb.freezeRotation = false;
        // With rotation unfrozen, an upward force of 200 pops the ball into play.
        rb.AddForce(Vector2.up * 200f);
        timer.timeGoes = true;
        Debug.Log(11);
    }

    /// <summary>
    /// Stops the ball and freezes its rotation. On the server it also marks the ball kinematic
    /// through the state. It then clears inGate so the next goal can count, puts the ball at the
    /// origin and schedules LaunchBall two seconds later through WaitForLaunch.
    /// </summary>
    public void ResetBall()
    {
        Debug.Log(8);
        rb.velocity = Vector2.zero;
        rb.freezeRotation = true;
        if (BoltNetwork.isServer)
        {
            state.kinematic = true;
        }
        inGate = false;
        gameObject.transform.position = new Vector2(0, 0);
        StartCoroutine(WaitForLaunch());
    }

    IEnumerator WaitForLaunch()
    {
        Debug.Log(9);
        yield return new WaitForSeconds(2f);
        LaunchBall();
    }

    /// <summary>
    /// Unlike ResetBall, this moves the ball to origPos and makes the local rigidbody dynamic
    /// directly, without touching the replicated state or relaunching.
    /// </summary>
    public void ReturnBall()
    {
        gameObject.transform.position = origPos;
        rb.isKinematic = false;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(BoltNetwork.isServer)
        {
            // A ball in the left gate scores for the right player, so player2goals rises. Each
            // player receives both scores, with isLeft naming the gate, and the right player hears
            // goal_we. Example: at 1-0 this sends left 1, right 1.
            if (coll.gameObject.tag == "leftGate" && !inGate)
            {
                inGate = true;
                room.player2goals += 1;
                foreach (PlayerObject pl in room.players)
                {
                    GoalEvent goalEvent = GoalEvent.Create(pl.connection);
                    goalEvent.leftGoals = room.player1goals;
                    goalEvent.rightGoals = room.player2goals;
                    goalEvent.isLeft = true;
                    goalEvent.Send();
                    PlaySound sound = PlaySound.Create(pl.connection);
                    sound.SoundName = !pl.isLeft ? "goal_we" : "goal_opponent";
                    sound.Send();
                }
                // After notifying, the kicker is cleared, players return to their places with a
                // whistle, and ResetBall relaunches the ball two seconds later.
                entity.GetState<IBallState>().lastKickPlayer = null;
                foreach (PlayerObject pl in PlayersRegistry.rooms.Find(rm => rm.ball == entity).players)
                {
                    pl.player.GetComponent<scr_playerController>().ReturnPlayer();
                    PlaySound sound = PlaySound.Create(pl.connection);
                    sound.SoundName = "whistle";
                    sound.Send();
                }
                ResetBall();
                BoltConsole.Write("GOAL", Color.magenta);
            }
            // Mirror of the left gate: player1goals rises and the left player hears goal_we.
            if (coll.gameObject.tag == "rightGate" && !inGate)
            {
                inGate = true;
                room.player1goals += 1;
                foreach (PlayerObject pl in room.players)
                {
                    GoalEvent goalEvent = GoalEvent.Create(pl.connection);
                    goalEvent.leftGoals = room.player1goals;
                    goalEvent.rightGoals = room.player2goals;
                    goalEvent.isLeft = false;
                    goalEvent.Send();
                    PlaySound sound = PlaySound.Create(pl.connection);
                    sound.SoundName = pl.isLeft ? "goal_we" : "goal_opponent";
                    sound.Send();
                }
                entity.GetState<IBallState>().lastKickPlayer = null;
                foreach (PlayerObject pl in PlayersRegistry.rooms.Find(rm => rm.ball == entity).players)
                {
                    pl.player.GetComponent<scr_playerController>().ReturnPlayer();
                    PlaySound sound = PlaySound.Create(pl.connection);
                    sound.SoundName = "whistle";
                    sound.Send();
                }
                ResetBall();
                BoltConsole.Write("GOAL", Color.magenta);
            }
        }
    }
}

/*
 * Handles Bolt match events on server and clients. The server checks each kick against the
 * sender's registered player and room, pushes that room's ball, and relays the kick animation to
 * everyone in the room. It also resets positions on the left player's request and broadcasts bonus
 * activations, looking up whether each bonus targets the user or the opponent. Clients update the
 * score, show end-of-match results, and return to the menu on disconnect or room removal.
 */
using Bolt;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OnlineGameController : GlobalEventListener 
{
    public scr_timer timer;
    public BoltEntity ball;
    public bool inProcess;

    public Text leftGoals;
    public Text rightGoals;

    public GameObject mainMenuField;

    public Text resultsText;
    public Text resultsLabel;

    public Dictionary<int, int> playerBonusesList = new Dictionary<int, int>();

    private string results = string.Empty;

    public List<GameRoom> rooms = new List<GameRoom>();

    void Start()
    {
        if (BoltNetwork.isServer)
        {
            // ApplyBonus only checks for the value 2, which targets the opponent. Any other value,
            // or an id not listed (TryGetValue leaves 0), targets the sender.
            playerBonusesList.Add(1, 1);
            playerBonusesList.Add(2, 2);
            playerBonusesList.Add(3, 3);
            playerBonusesList.Add(4, 3);
            playerBonusesList.Add(5, 3);
            playerBonusesList.Add(6, 1);
            playerBonusesList.Add(7, 2);
            playerBonusesList.Add(8, 1);
            playerBonusesList.Add(9, 1);
            playerBonusesList.Add(10, 3);
            playerBonusesList.Add(11, 3);
            playerBonusesList.Add(12, 3);
            playerBonusesList.Add(13, 3);
            playerBonusesList.Add(14, 2);
            playerBonusesList.Add(15, 1);
            playerBonusesList.Add(16, 2);
            playerBonusesList.Add(17, 2);
        }
    }

    public override void OnEvent(KickEvent evnt)
    {
        // The kicker is found by the connection that raised the event, so a client can only kick
        // as its own registered player.
        PlayerObject possibleKicker = PlayersRegistry.players.Find(plr => plr.connection == evnt.RaisedBy);
        if (possibleKicker == null || possibleKicker.player == null)
        {
            return;
        }

        GameRoom kickerRoom = PlayersRegistry.FindRoomByPlayer(possibleKicker);
        if (kickerRoom == null || kickerRoom.ball == null)
        {
            return;
        }

        scr_playerController kickerController = possibleKicker.player.GetComponent<scr_playerController>();

        // With a zero direction or canKick false, no force is applied, but the kick animation is
        // still sent to the room.
        if (evnt.direction != Vector3.zero && kickerController != null && kickerController.canKick)
        {
            ball = kickerRoom.ball;
            ball.GetState<IBallState>().lastKickPlayer = possibleKicker.player;

            // The push depends only on the player's side: left players push toward +x. The event's
            // direction only has to be non-zero.
            Vector2 direction = possibleKicker.isLeft ? Vector2.right : -Vector2.right;
            ball.GetComponent<Rigidbody2D>().AddForce(direction * possibleKicker.player.GetState<IPlayersState>().kickForce, ForceMode2D.Impulse);
        }

        foreach (var plr in kickerRoom.players)
        {
            PlayAnimation play = PlayAnimation.Create(plr.connection);
            play.player = possibleKicker.player;
            play.Send();
        }
    }

    IEnumerator ResetPlayer(PlayerObject plr)
    {
        // After five seconds, the player's networked scale is halved.
        yield return new WaitForSeconds(5);

        plr.player.GetState<IPlayersState>().scale /= 2;
    }

    public override void OnEvent(NextTimeEvent evnt)
    {
        PlayerObject plr = PlayersRegistry.players.Find(o => o.connection == evnt.RaisedBy);
        // Only the left player can trigger the reset. The sender must be registered and in a room,
        // since these lookups are not null-checked.
        bool isHost = plr.isLeft;
        GameRoom room = PlayersRegistry.FindRoomByPlayer(plr);

        if (isHost)
        {
            room.ball.GetComponent<scr_ball_game>().ReturnBall();

            foreach (var player in room.players)
            {
                player.player.GetComponent<scr_playerController>().ReturnPlayer();
            }
        }
    }

    public void ApplyBonus(int bonusId, BoltConnection connection)
    {
        PlayerObject plr = PlayersRegistry.FindPlayer(connection);
        // Example: wearedBonuses "3,7," splits into "3", "7" and "", so bonus 7 is applied and
        // bonus 5 is ignored.
        if (System.Array.IndexOf(plr.wearedBonuses.Split(','), bonusId.ToString()) < 0)
        {
            return; // only a bonus the player wears
        }
        plr.usingBonuses += bonusId + ",";
        int target;
        playerBonusesList.TryGetValue(bonusId, out target);
        ActivateBonusEvent activate = ActivateBonusEvent.Create(GlobalTargets.Everyone);
        // The opponent is the first other player in the room.
        activate.targetPlayer = (target == 2 ? PlayersRegistry.FindRoomByPlayer(plr).players.Find(o => o != plr) : plr).player;
        activate.BonusId = bonusId;
        activate.Send();
    }

    public override void OnEvent(BonusTapEvent evnt)
    {
        if (BoltNetwork.isServer)
        {
            ApplyBonus(evnt.BonusId, evnt.RaisedBy);
        }
    }

    public override void OnEvent(GoalEvent evnt)
    {
        leftGoals.text = evnt.leftGoals.ToString();
        rightGoals.text = evnt.rightGoals.ToString();
    }

    public override void Connected(BoltConnection connection)
    {
        // Shares the registry's list object rather than copying it.
        rooms = PlayersRegistry.rooms;
    }

    public override void OnEvent(StartTime evnt)
    {

    }

    public override void OnEvent(EndGameEvent evnt)
    {
        results = evnt.results;
        string[] splitData = evnt.results.Split(';');

        // The results string is expected as "label;text", so it needs at least one ';'.
        resultsText.text = splitData[1];
        resultsLabel.text = splitData[0];
        mainMenuField.SetActive(true);
    }

    public override void OnEvent(ErrorEvent evnt)
    {
        Debug.Log(evnt.ErrorMessage);
    }

    public override void OnEvent(RemoveRoomEvent evnt)
    {
        // An empty results string means no EndGameEvent arrived, so the opponent-disconnected
        // message is shown instead of match results.
        if (results == string.Empty)
        {
            resultsLabel.text = "Матч окончен";
            resultsText.text = "Оппонент отключился";
        }

        mainMenuField.SetActive(true);
    }

    public override void Disconnected(BoltConnection connection)
    {
        if (BoltNetwork.isClient)
        {
            BackToMainMenu();
        }
    }

    public void BackToMainMenu()
    {
        if (BoltNetwork.isRunning)
        {
            // Bolt is shut down before the menu scene loads, and only if it is running.
            BoltLauncher.Shutdown();
        }

        SceneManager.LoadScene("Menu");
    }
}

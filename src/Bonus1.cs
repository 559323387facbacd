/*
 * Drives a networked bonus pickup. On clients, a spawning bonus waits for its replicated state to
 * carry a nonzero id, then shows the matching wear's sprite and plays its animation. On the
 * server, the ball entering the trigger raises bonusUsed with the last kicker's connection and
 * destroys the pickup. Use sends the settings to every peer as a BonusTapEvent.
 */
using Bolt;
using System.Collections;
using UdpKit;
using UnityEngine;

public class Bonus1 : GlobalEventListener
{
    public delegate void UseAction(BoltConnection connection);

    public bool spawningBonus = false;
    public Bonus settings;
    public SpriteRenderer background;
    public SpriteRenderer icon;
    public static event UseAction bonusUsed;

    [Range(0.01f, 1f)] public float delta;


    [ContextMenu("Test")]
    public void TestAnim() {

    }

    // Use this for initialization
    void Start()
    {
        if (BoltNetwork.isClient && spawningBonus)
        {
            StartCoroutine(Wait());
        }
    }

    IEnumerator Wait()
    {
        // An id of 0 means the server has not set it yet, so the coroutine checks again once per
        // frame.
        while (GetComponent<BoltEntity>().GetState<IBonusState>().id == 0)
        {
            yield return null;
        }
        Debug.Log(GetComponent<BoltEntity>().GetState<IBonusState>().id);
        Init(GetComponent<BoltEntity>().GetState<IBonusState>().id);
    }

    public void Init(int id)
    {
        if (BoltNetwork.isClient)
        {
            // Looks up the wear whose id equals the replicated id.
            ShopController.Wear temp = WearStock.instance.wears.Find(wr => wr.id == id);
            icon.sprite = temp.Sprite;
            GetComponent<Animation>().Play();
        }
    }

    public void Use()
    {
        if (BoltNetwork.isRunning)
        {
			// GlobalTargets.Everyone addresses the event to all peers.
			BonusTapEvent evnt = BonusTapEvent.Create(GlobalTargets.Everyone);
            evnt.BonusType = (int)settings.type;
            evnt.BonusId = settings.BonusId;
            evnt.isLegendary = settings.isLegendary;
            evnt.Send();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (BoltNetwork.isServer && col.GetComponent<scr_ball_game>())
        {
            // Finds the registered player whose player value equals the ball's lastKickPlayer and
            // hands that player's connection to subscribers.
            bonusUsed(PlayersRegistry.players.Find(plr => plr.player == col.GetComponent<BoltEntity>().GetState<IBallState>().lastKickPlayer).connection);
            BoltNetwork.Destroy(gameObject);
        }
    }
}

/*
 * A networked football player controller whose server and client copies behave differently. On the
 * server it caps rigidbody speed, applies jumps and copies tunable fields into the replicated
 * state. On clients the Updating coroutine copies that state back into fields and colours every
 * frame, and kick buttons become KickEvents sent to the server. Movement goes through Bolt
 * commands: SimulateController queues input, and ExecuteCommand moves the transform and stores the
 * result so the server can correct the client. Clients also wait for the replicated nick and item
 * strings to dress the player and set up bonus buttons, and bonusApply applies numbered effects
 * that are undone by reset methods scheduled with Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ShopController;
using Bolt; 
using UdpKit;

public class scr_playerController : Bolt.EntityEventListener<IPlayersState>
{
    /// <summary>
    /// moveSpeed is the horizontal speed in units per second used by Move, and jumpSpeed is
    /// replicated and read by the server speed cap in Update.
    /// </summary>
    public float moveSpeed, jumpSpeed, Velocity;
    public float kickForce;
    /// <summary>
    /// origSpeed is captured from moveSpeed in Start and written back by NoMoveCor and playerReset.
    /// </summary>
    public float hInput, origSpeed;
    /// <summary>
    /// Grounded is driven by the floor triggers and gates Jump and jump input; canKick and injury
    /// are replicated from the server in UpdateState.
    /// </summary>
    public bool Grounded, canKick, canMove, injury, powershot, movereverse, jumpTry, tryLeft, tryRight, blockJump;
    public Rigidbody2D rb, ballrb;
    /// <summary>
    /// dir is set in Start to Vector3.right turned 45 degrees, about (0.707, 0.707), and is
    /// PlayerOne's kick-up direction; the orig fields are spawn values captured in Start for the
    /// reset methods.
    /// </summary>
    public Vector2 dir, origPos, origScale, leftGateOrigPos, leftGateOrigScale;
    public GameObject hitBox, head, collar, legBase, shoe, leftGate, rightGate, foot;
    public Color origColor;
    public scr_player2Controller Player2;
    public scr_timer timer;
    public scr_ball_game ball;
    public scr_gameController gmCtrl;
    public scr_inGame inGame;
    public int goals;
    public string name1;
    public bool PlayerOne;
    public Text leftGoals, rightGoals;
    /// <summary>
    /// Filled by FillWearsList from item ids, and each entry's type is used as an index into
    /// wearsPlaces.
    /// </summary>
    public List<Wear> playerWears = new List<Wear>();
	/// <summary>
	/// Cooldowns that stay at 0.1 for 0.1 seconds after a kick is sent, which blocks repeat sends
	/// in Update.
	/// </summary>
	public float kickTimer, kickUpTimer;
	public GameObject freeze;
	public List<GameObject> objWithColliders;
	public FootballPlayerSyncer FPsyncer;

    /// <summary>
    /// SetWears writes indices 0 to 5 and indexes by wear type, so this list needs at least six
    /// entries; slot 0 takes the hair sprite and slot 5 is switched on or off.
    /// </summary>
    public List<SpriteRenderer> wearsPlaces;


    public GameObject trace;
    void Awake()
    {
        goals = 0;
    }
    IEnumerator FillWearsList()
    {
        // The nick arrives through replication some frames after spawn, so the coroutine polls
        // once per frame until it is non-empty.
        while (string.IsNullOrEmpty(state.nick))
        {
            yield return null;
        }
		scr_timer.SetNames(state.nick,state.isLeft);
        UnityEngine.Debug.Log("Working");
        while (string.IsNullOrEmpty(state.wearedItems))
        {
            UnityEngine.Debug.Log(state.wearedItems);
            yield return null;
        }
        string wrs = state.wearedItems;
		// The wait above guarantees at least one character, so a lone "," becomes empty here and
		// falls through to the default ids below.
		wrs = wrs.Remove(wrs.Length - 1); // Afterlast symbol is always "," 
		UnityEngine.Debug.Log("Wears: " + wrs);

        playerWears.Clear(); // Делаем, чтобы список не добавлялся каждый кадр

        if (string.IsNullOrEmpty(wrs))
        {
            // Default outfit used when the replicated item list holds no ids.
            wrs = "18,53,70";
        }
        string[] ar = wrs.Split(',');



        for (int i = 0; i < ar.Length; i++)
        {
            string ws = ar[i];
            // int.Parse throws on a token that is not an integer, for example the empty token
            // produced by ",,", which ends the coroutine there.
            playerWears.Add(WearStock.instance.wears.Find(wr => wr.id == int.Parse(ws)));
            // Yields one frame per id, so the list takes as many frames as there are ids before
            // SetWears runs.
            yield return null;
        }
        SetWears();
        // Устанавливаем также кнопки бонусов
        if (entity.hasControl)
        {
            while (string.IsNullOrEmpty(state.wearedBonuses)) // Если мы здесь, то возможно не подключились еще wearedBonuses;
            {
                yield return null; 
            } 
            string bns = state.wearedBonuses;
            bns = bns.Remove(bns.Length - 1); // Afterlast symbol is always "," 
            UnityEngine.Debug.Log("Weared bonuses" + bns);

            // Every button is hidden first, so only those filled below end up visible.
            foreach (var item in ControlButtons.instance.bonusButtons)
            {
                item.gameObject.SetActive(false); 
            }

            if (!string.IsNullOrEmpty(bns))
            {
                string[] arBns = bns.Split(',');
                // Bonus i goes into bonusButtons[i], so more bonus ids than buttons would index
                // past the end of the button list.
                for (int i = 0; i < arBns.Length; i++)
                {
                    var wrBns = WearStock.instance.wears.Find(w => w.id == int.Parse(arBns[i]));
                    ControlButtons.instance.bonusButtons[i].settings.bonusSprite.sprite = wrBns.Sprite;
                    ControlButtons.instance.bonusButtons[i].settings.type = wrBns.BonusType;
                    ControlButtons.instance.bonusButtons[i].settings.BonusId =  wrBns.id;
                    ControlButtons.instance.bonusButtons[i].settings.isLegendary = wrBns.isLegendary;
                    ControlButtons.instance.bonusButtons[i].gameObject.SetActive(true);

                }
            }
            
        }
    }
    /// <summary>
    /// Clears all six slots, then puts each wear's sprite in the slot equal to its type. Slot 5
    /// starts enabled only when there is no type 1 or type 3 wear, though a type 5 wear re-enables
    /// it in the loop. Hair comes from the type 2 wear, so a type 2 entry must exist whenever
    /// either hair branch runs. Example: a type 3 wear with costumeId 0 and no type 1 wear leaves
    /// slot 5 on, while costumeId 3 turns it off.
    /// </summary>
    public void SetWears()
    {
        for (int i = 0; i < 6; i++)
        {
            wearsPlaces[i].sprite = null;
        }
        wearsPlaces[5].enabled = ((playerWears.Find(wr => wr.type == 1) != null || playerWears.Find(wear => wear.type == 3) != null) ? false : true);

        for (int i = 0; i < playerWears.Count; i++)
        {
            wearsPlaces[playerWears[i].type].sprite = playerWears[i].Sprite;
            wearsPlaces[playerWears[i].type].enabled = true;
        }
        if (playerWears.Find(wr => wr.type == 1) != null)
        {
            if (!playerWears.Find(wr => wr.type == 1).hideHair)
            {
                wearsPlaces[0].sprite = playerWears.Find(wr => wr.type == 2).hair;
                wearsPlaces[5].enabled = true;
            }
        }
        if (playerWears.Find(wr => wr.type == 3) == null || !playerWears.Find(wr => wr.type == 3).hideHair)
        {
            wearsPlaces[0].sprite = playerWears.Find(wr => wr.type == 2).hair;
            if (playerWears.Find(wear => wear.type == 3) != null)
            {
                wearsPlaces[5].enabled = (playerWears.Find(wear => wear.type == 3).costumeId <= 0 && playerWears.Find(wear => wear.type == 1) == null) ? true : false;
            }
        }
    }

    public void RotateLeg(int side)
    {
    }

    /// <summary>
    /// Moves back to the spawn position captured in Start and stops the body.
    /// </summary>
    public void ReturnPlayer()
    {
        transform.position = origPos;
        rb.velocity = Vector3.zero;
    }

    public override void ControlGained()
    {
        // Каждый, кто подключился, создает сущность...
        CreateSyncer(); 
    }
    /// <summary>
    /// Spawns a syncer entity scoped to the server connection, takes control of it and links it
    /// back to this player. It then tells only the server the new entity's network id.
    /// </summary>
    private void CreateSyncer()
    {
        // Для синхронизации анимации пинка.
        if (!BoltNetwork.isRunning)
            return;

        var syncerEntity = BoltNetwork.Instantiate(BoltPrefabs.FootballPlayerSyncer);
        syncerEntity.SetScope(BoltNetwork.server, true);
        syncerEntity.TakeControl();
        syncerEntity.GetComponent<FootballPlayerSyncer>().player = this;

        var ev = CreateSyncerEvent.Create(Bolt.GlobalTargets.OnlyServer);
        ev.PlayerEntity = syncerEntity.networkId;
        ev.Send();
    }
    /// <summary>
    /// Handles the event sent by CreateSyncer by starting the wait for the entity named in it.
    /// </summary>
    public void OnCreateSyncer(CreateSyncerEvent evnt)
    {
        StartCoroutine(WaitForEntity(evnt.PlayerEntity));
    }
    /// <summary>
    /// Polls FindEntity once per frame until the id resolves locally, then waits two more frames
    /// before StartSyncer is handed this player.
    /// </summary>
    IEnumerator WaitForEntity(Bolt.NetworkId netId)
    {
        // This local shadows the inherited entity property inside the coroutine.
        BoltEntity entity = null;
        while (entity == null)
        {
            entity = BoltNetwork.FindEntity(netId);
            yield return null;
        }
        yield return null;
        yield return null;

        entity.GetComponent<FootballPlayerSyncer>().StartSyncer(this);
    }
    void Start()
    {
        UnityEngine.Debug.Log(111);
        // Only clients build the outfit and bonus buttons; the server skips this coroutine.
        if (BoltNetwork.isClient)
        {
            StartCoroutine(FillWearsList());
        }
        rb = GetComponent<Rigidbody2D>();
        dir = Quaternion.Euler(0, 0, 45) * Vector3.right;
        origPos = transform.position;
        origSpeed = moveSpeed;
        origColor = head.GetComponent<SpriteRenderer>().color;
        origScale = gameObject.transform.localScale;
        leftGateOrigPos = leftGate.transform.position;
        leftGateOrigScale = leftGate.transform.localScale;
        leftGoals = ball.leftGoals;
        rightGoals = ball.rightGoals;

        // The trace is placed under the player's x at a fixed height of -5.8 and given this
        // player's BoltEntity.
        GameObject traceObj = Instantiate(trace, new Vector3(transform.position.x, -5.8f),Quaternion.identity);
        traceObj.GetComponent<Trace>().InitTrace(GetComponent<BoltEntity>());


        // Only the server switches the body to dynamic physics, which matches the server being the
        // one that applies jump impulses and caps speed.
        if(BoltNetwork.isServer)
        {
            rb.isKinematic = false;
        }
        // Keeps UpdateState running once per frame for the lifetime of this component.
        StartCoroutine(Updating());
    }
    /// <summary>
    /// Destroys this networked object through Bolt, then ends after one frame.
    /// </summary>
    IEnumerator Freeze()
    {
        BoltNetwork.Destroy(gameObject);
        yield return null;
    }
    public override void Attached ()
    {
        // Binds the replicated transform to this object's transform so Bolt carries position
        // between peers.
        state.SetTransforms (state.transform, transform);
    }
    /// <summary>
    /// On the server, fields are written into state; elsewhere, state is copied back into fields.
    /// Colour, foot rotation and the freeze overlay are only read here, never written.
    /// </summary>
    public void UpdateState()
    {
        if (BoltNetwork.isServer)
        {
            state.scale = transform.localScale;
            state.speed = moveSpeed;
            state.kickForce = kickForce;
            state.jumpSpeed = jumpSpeed;
            state.canKick = canKick;
            state.injured = injury;
        }
        else
        {
            transform.localScale = state.scale;
            moveSpeed = state.speed;
            kickForce = state.kickForce;
            jumpSpeed = state.jumpSpeed;
            canKick = state.canKick;
            injury = state.injured;
            canKick = state.canKick;
            head.GetComponent<SpriteRenderer>().color = state.color;
            collar.GetComponent<SpriteRenderer>().color = state.color;
            shoe.GetComponent<SpriteRenderer>().color = state.color;
            legBase.GetComponent<SpriteRenderer>().color = state.color;
            foot.transform.localRotation = state.footRotate.Rotation;
            freeze.SetActive(state.freeze);
        }
    }

	IEnumerator KickWait()
	{
		// The kick flag blocks another kick until this coroutine clears the timer 0.1 seconds
		// later.
		kickTimer = 0.1f;
		yield return new WaitForSeconds(kickTimer);
		kickTimer = 0;
	}
	IEnumerator KickUpWait()
	{
		kickUpTimer = 0.1f;
		yield return new WaitForSeconds(kickUpTimer);
		kickUpTimer = 0;
	}

    /// <summary>
    /// Stops movement and marks the player injured for timer seconds; a second call before the
    /// first ends is restored to origSpeed when the earlier coroutine finishes.
    /// </summary>
    public void SetNoMove(float timer)
    {
        StartCoroutine(NoMoveCor(timer));
    }
    IEnumerator NoMoveCor(float timer)
    {
        moveSpeed = 0;
        injury = true;
        yield return new WaitForSeconds(timer);
        moveSpeed = origSpeed;
        injury = false;
    }
    public IEnumerator Updating()
    {
        while (true)
        {
            UpdateState();
            yield return null;
        }
    }
    public void Update()
	{
        if (BoltNetwork.isRunning)
        {
            if (BoltNetwork.isServer)
            {
                
                // Caps speed on the server. With jumpSpeed below 1 any speed over 13 becomes 13;
                // otherwise Min(magnitude, 15) keeps 14 as 14 and turns 20 into 15.
                if (rb.velocity.magnitude > 13)
                {
                    if (state.jumpSpeed < 1)
                    {
                        rb.velocity = rb.velocity.normalized * 13f;
                    }
                    else
                    {
                        rb.velocity = rb.velocity.normalized * Mathf.Min(rb.velocity.magnitude, 15f);
                    }

                }
            }
            else
            {
                // This send has no cooldown or control check, so it fires on each frame either
                // button flag reads true while canKick holds.
                if (canKick)
                {
                    if (ButtonsInput.GetKickBool() || ButtonsInput.GetKickUpBool())
                    {
                        var ev = KickEvent.Create(Bolt.GlobalTargets.OnlyServer);
                        ev.direction = Vector2.zero;
                        ev.Send();
                    }
                }
                // state.speed is 0 while NoMoveCor runs on the server, so frozen players cannot
                // kick.
                if (entity.hasControl && state.speed > 0)
                {
                    if (ButtonsInput.GetKickBool(canKick) && kickTimer <= 0 && !state.injured)
                    {
                        var ev = KickEvent.Create(Bolt.GlobalTargets.OnlyServer);
                        // The player who is not PlayerOne faces left, so the straight kick points
                        // along negative x.
                        if (!PlayerOne)
                        {
                            ev.direction = -Vector2.right;
                        }
                        else
                        {
                            ev.direction = Vector2.right;
                        }
                        ev.Send();
                        // Clearing the flag makes one press send one event.
                        ButtonsInput.SetKickBool(false);
                        StartCoroutine(KickWait());
                    }
                    if (ButtonsInput.GetKickUpBool(canKick) && kickUpTimer <= 0 && !state.injured)
                    {
                        var ev = KickEvent.Create(Bolt.GlobalTargets.OnlyServer);
                        if (!PlayerOne)
                        {
                            // Turning (-1, 0) by -45 degrees gives about (-0.707, 0.707), the
                            // mirror of PlayerOne's dir.
                            ev.direction = Quaternion.Euler(0, 0, -45) * -Vector2.right;
                        }
                        else
                        {
                            ev.direction = dir;
                        }
                        ev.Send();
                        ButtonsInput.SetKickUpBool(false);
                        StartCoroutine(KickUpWait());
                    }
                }
            }
        }
        else
        {
            // Without a running Bolt session, keys and on-screen buttons are read directly instead
            // of through commands.
            tryLeft = (Input.GetKey(KeyCode.A) || ButtonsInput.GetMoveValue() == -1);

            tryRight = (Input.GetKey(KeyCode.D) || ButtonsInput.GetMoveValue() == 1);

            jumpTry = (Input.GetKeyDown(KeyCode.W) || ButtonsInput.GetJumpBool());

            if (Grounded && jumpTry)
            {
                ButtonsInput.SetBlockJump(true);
                Jump();
                Grounded = false;
            }
        }
        if (!canKick && (!entity || entity.hasControl)) // only the user's own player drops a kick out of reach
        {
            ButtonsInput.SetKickBool(false);
            ButtonsInput.SetKickUpBool(false);
        }
    }
    /// <summary>
    /// Builds one command input per tick. moveReverse swaps the keys and the button sign, so with
    /// it set, holding D or a button value of 1 produces Left.
    /// </summary>
    public override void SimulateController()
    {
        IPlayerCommandsInput input = PlayerCommands.Create();

        input.Kick = ButtonsInput.GetKickBool();
        // Jump is only requested while the local copy believes it is grounded.
        input.Jump = (ButtonsInput.GetJumpBool() || Input.GetKeyDown(KeyCode.W)) && Grounded;
        input.Left = Input.GetKey((!state.moveReverse) ? KeyCode.A : KeyCode.D) || ButtonsInput.GetMoveValue() == ((!state.moveReverse) ? -1 : 1);
        input.Right = Input.GetKey((!state.moveReverse) ? KeyCode.D : KeyCode.A) || ButtonsInput.GetMoveValue() == ((!state.moveReverse) ? 1 : -1);

        entity.QueueInput(input);
    }
    public override void ExecuteCommand(Command command, bool resetState)
    {
        PlayerCommands cmd = (PlayerCommands)command;

        if (resetState)
        {
            // we got a correction from the server, reset (this only runs on the client)
            transform.position = cmd.Result.Position;
        }
        else
        {
            // apply movement (this runs on both server and client)
            cmd.Result.Position = Move(cmd.Input.Left, cmd.Input.Right);

            // should we jump?
            if (cmd.Input.Jump)
            {
                Jump();
            }
        }
    }
    /// <summary>
    /// Left takes precedence when both are pressed. The step is deltaTime times moveSpeed, so a
    /// speed of 5 at 0.02 seconds moves 0.1 units, and the returned position is what the server
    /// sends back as a correction.
    /// </summary>
    Vector3 Move(bool left, bool right)
    {
        if (left)
        {
            Vector3 p;
            transform.position = p = transform.position + new Vector3(Time.deltaTime * -moveSpeed, 0);
            return p;
        }
        else if (right)
        {
            Vector3 p;
            transform.position = p = transform.position +  new Vector3(Time.deltaTime * moveSpeed, 0);
            return p;
        }

        return transform.position;
    }
    /// <summary>
    /// Only the server applies the jump, with a fixed impulse of 80 rather than jumpSpeed. Grounded
    /// is cleared so another jump waits for the floor trigger.
    /// </summary>
    public void Jump()
    {
        if(BoltNetwork.isServer)
        {
             if (Grounded) //Когда игрок прыгает, возможность прыгать отключается.
			{
				Grounded = false;
				rb.AddForce(Vector2.up * 80, ForceMode2D.Impulse);
				BoltConsole.Write("Jump");
			}
        }
    }
    /// <summary>
    /// Editor context-menu helper that pushes the body up with jumpSpeed.
    /// </summary>
    [ContextMenu("Test")]
    void TestJump()
    {
        rb.AddForce(Vector2.up * jumpSpeed, ForceMode2D.Impulse);
    }
    public void StartMoving(float horizontalInput)
    {
        // Only stores the value; nothing in this class reads hInput.
        hInput = horizontalInput;
    }
    /// <summary>
    /// Touching a floor-tagged trigger marks the player grounded and unblocks the jump button for
    /// its owner. The empty catch discards any exception raised while reading entity.hasControl.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.transform.tag == "floor")
        {
            Debug.Log("Grounded");
            Grounded = true;
            try
            {
                if(entity.hasControl)
                {
                    ButtonsInput.SetBlockJump(false);
                }
            }
            catch
            {

            }
        }
    }
    /// <summary>
    /// Runs on the server every physics step during floor contact, so Grounded returns to true
    /// while the trigger still overlaps the floor, even right after Jump cleared it.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if(BoltNetwork.isServer)
        {
            if(collision.transform.tag == "floor")
            {
                Grounded = true;
                Debug.Log("Grounded");
                if(entity.hasControl)
                {
                    ButtonsInput.SetBlockJump(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Leaving the floor clears Grounded and blocks the owner's jump button.
    /// </summary>
    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.transform.tag == "floor")
        {
            Grounded = false;
            try
            {
                if(entity.hasControl)
                {
                   ButtonsInput.SetBlockJump(true); 
                }
            }
            catch
            {

            }
        }
    }
    #region Bonuses

    /// <summary>
    /// Shared undo for freeze, invisibility, reverse, injury and speed bonuses. The collar ends up
    /// white, because the second write overrides the restored colour.
    /// </summary>
    public void playerReset()
    {
        head.GetComponent<SpriteRenderer>().color = origColor;
        collar.GetComponent<SpriteRenderer>().color = origColor;
        shoe.GetComponent<SpriteRenderer>().color = origColor;
        legBase.GetComponent<SpriteRenderer>().color = origColor;
        collar.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
        canMove = true;
        moveSpeed = origSpeed;
        movereverse = false;
        rb.isKinematic = false;
        injury = false;
    }

    /// <summary>
    /// Restores only the left gate; the right gate is reset through Player2.
    /// </summary>
    public void gateReset()
    {
        leftGate.transform.localScale = leftGateOrigScale;
        leftGate.transform.position = leftGateOrigPos;
    }

    public void scaleReset()
    {
        gameObject.transform.localScale = origScale;
    }
    /// <summary>
    /// Undoes every ball bonus at once. Bounciness is set on sharedMaterial, so the change reaches
    /// every collider using that material asset.
    /// </summary>
    public void ballReset()
    {
        ballrb.mass = 1;
        ballrb.isKinematic = false;
        ball.GetComponent<SpriteRenderer>().color = ball.origColor;
        ball.transform.localScale = ball.origScale;
        ball.GetComponent<CircleCollider2D>().sharedMaterial.bounciness = 0.6f;

    }

    public void player2Reset()
    {
        Player2.injury = false;
    }
    public void player2scaleReset()
    {
        Player2.scaleReset();
    }
    /// <summary>
    /// Applies bonus numbers 1 to 17 and ignores any other value. Timed effects schedule their undo
    /// with Invoke by method name, so renaming a reset method stops it from running without a
    /// compile error. Cases 8, 9 and 10 schedule no undo.
    /// </summary>
    public void bonusApply(int bonus)
    {
        switch (bonus)
        {
            case 1:
                Debug.Log("grow");
                // Sets an absolute scale with z of 0 instead of multiplying the current one;
                // scaleReset restores origScale after 4 seconds.
                transform.localScale = new Vector3(0.02f, 0.008f);
                Invoke("scaleReset", 4f);
                break;
            case 2:
                Debug.Log("freeze");
                canMove = false;
                Invoke("playerReset", 4f);
                // A kinematic body ignores forces until playerReset turns physics back on 4
                // seconds later.
                rb.isKinematic = true;
                head.GetComponent<SpriteRenderer>().color = Color.cyan;
                collar.GetComponent<SpriteRenderer>().color = Color.cyan;
                shoe.GetComponent<SpriteRenderer>().color = Color.cyan;

                break;
            case 3:
                Debug.Log("smallGoal");
                leftGate.transform.position = new Vector2(-5.21f, -0.96f);
                leftGate.transform.localScale = new Vector2(-0.6f, 0.5f);
                Invoke("gateReset", 4f);
                break;
            case 4:
                Debug.Log("bigGoal");
                rightGate.transform.position = new Vector2(7.562318f, -0.7227526f);
                rightGate.transform.localScale = new Vector3(0.6f, 1);
                // The undo is scheduled on Player2's component, so Player2's own gateReset runs.
                Player2.Invoke("gateReset", 4f);
                break;
            case 5:
                Debug.Log("freezeBall");
                ballrb.mass = 9999;
                ballrb.isKinematic = true;
                ball.GetComponent<SpriteRenderer>().color = Color.cyan;
                Invoke("ballReset", 4f);
                break;
            case 6:
                head.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                collar.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                legBase.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                shoe.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                Invoke("playerReset", 4f);
                Debug.Log("invisibility");
                break;
            case 7:
                movereverse = true;
                Invoke("playerReset", 4f);
                Debug.Log("movereverse");
                break;
            case 8:
                powershot = true;
                Debug.Log("POWER SHOT");
                break;
            case 9:
                Instantiate(Resources.Load("obj_leftDef"), new Vector2(-9.5f, -4), Quaternion.identity);
                break;
            case 10:
                // Adds 30 to the match timer's remaining time, with no undo.
                timer.timeLeft += 30;
                break;
            case 11:
                // Scales relative to the current size, so two uses within 10 seconds make it 4
                // times larger; the first scheduled ballReset restores the original scale.
                ball.transform.localScale = ball.transform.localScale * 2;
                Invoke("ballReset", 10f);
                break;
            case 12:
                ball.transform.localScale = ball.transform.localScale / 2;
                Invoke("ballReset", 10f);
                break;
            case 13:
                ball.GetComponent<CircleCollider2D>().sharedMaterial.bounciness = 1f;
                Invoke("ballReset", 10f);
                break;
            case 14:
                // injury is replicated through UpdateState, and Update then blocks this player's
                // kicks until playerReset runs.
                injury = true;
                Invoke("playerReset", 10f);
                break;
            case 15:
                // Speed bonuses compound with each other, but playerReset always restores
                // origSpeed, so 5 becomes 10 for 5 seconds and then 5 again.
                moveSpeed *= 2f;
                Invoke("playerReset", 5f);
                break;
            case 16:
                moveSpeed/= 2f;
                Invoke("playerReset", 5f);
                break;
            case 17:
                Debug.Log("grow");
                // The negative x scale mirrors the player horizontally until scaleReset.
                transform.localScale = new Vector3(-0.25f, 0.25f);
                Invoke("scaleReset", 4f);
                break;

        }
    }
    #endregion
}

// The prototype menu, its mini-game and the prototype match (scr_netInit, scr_player2Controller, bonusApply,
// scr_bonusActivator, scr_bonus, scr_inGame): the prototype's scenes as the host example's `prototype` mode builds them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrototypeTests
{
	// `Player prototype <url>`: the prototype's Menu scene, its opening fade-in done.
	static scr_gameController StartMenu()
	{
		Harness.ResetEngine();
		// ButtonsInput is static, so its move and jump values are cleared before each test.
		ButtonsInput.SetMoveValue(0);
		ButtonsInput.SetJumpBool(false);
		ButtonsInput.SetBlockJump(false);
		Host.Start("prototype", "http://127.0.0.1:1/api");
		// Waits until the fade image is disabled, meaning the opening fade-in has finished.
		Harness.Until(() => !Harness.Find("fade").GetComponent<Image>().enabled);
		return Object.FindObjectOfType<scr_gameController>();
	}

	static string Text(string name) => Harness.Find(name).GetComponent<Text>().text;

	[Fact]
	public void MenuTakesLoginFadesToSectionsCyclesItemsAndStartsGameAsClient()
	{
		var gm = StartMenu();
		// Typing the login and password sets both flags and the two matching fields.
		Harness.Do("type login Bob", "type password secret");
		Assert.True(gm.loginEntered && gm.passwordEntered);
		Assert.Equal("Bob secret", gm.playerName + " " + gm.password);

		var items = Object.FindObjectOfType<scr_storeItemsSelection>();
		// One HeadsRight click shows heads[17], and the controller keeps that same sprite. One
		// ShoesLeft click selects shoes[1].
		Harness.Do("click HeadsRight", "click ShoesLeft");
		Assert.Same(items.heads[17], items.Head.GetComponent<SpriteRenderer>().sprite);
		Assert.Same(items.heads[17], gm.head);
		Assert.Same(items.shoes[1], gm.shoe);

		var fade = Object.FindObjectOfType<scr_transitionEffect>();
		Harness.Do("click GoToStore");
		Harness.Until(() => fade.currentSection == "sc_store");
		// In the store section the store is at the origin and the main section is moved to x
		// -1286.
		Assert.Equal(Vector3.zero, fade.sc_store.transform.position);
		Assert.Equal(new Vector3(-1286, 0), fade.sc_main.transform.position);
		Assert.Equal("store", gm.section);

		// The clicks wait until the store's fade has finished.
		Harness.Until(() => !fade.GetComponent<Image>().enabled);
		Harness.Do("click StartClient", "click StartGame");
		Assert.True(BoltNetwork.isClient);
		// Starting as client puts this player on side 2. The controller must survive the load into
		// the Game scene, whose timer then starts.
		Assert.Equal(2, gm.playerSide);
		Harness.Until(() => GameObject.Find("timer")?.GetComponent<scr_timer>().timeGoes == true);   // the Game scene's netInit
		Assert.True(gm != null);   // kept across the load
	}

	[Fact]
	public void SectionChangeDuringTheOpeningFadeTakesOverFromIt()
	{
		Harness.ResetEngine();
		Host.Start("prototype", "http://127.0.0.1:1/api");
		var fade = Object.FindObjectOfType<scr_transitionEffect>();
		// The store is chosen 0.5 s into the opening fade. After 6 s the store must be current and
		// the fade image disabled.
		EngineHost.RunFor(0.5f);
		Harness.Do("click GoToStore");
		EngineHost.RunFor(6);
		Assert.Equal("sc_store", fade.currentSection);
		Assert.False(fade.GetComponent<Image>().enabled);
	}

	[Fact]
	public void BonusArrowsStepTheirOwnSlotAndWrap()
	{
		var gm = StartMenu();
		gm.n1 = gm.n2 = gm.n3 = 5;
		// Each Left arrow raises its own slot's index by one and each Right arrow lowers it: n1
		// 5→4, n2 5→6→5, n3 5→6. The labels show the bonus names for 4, 5 and 6.
		Harness.Do("click BonusChangeLeft2", "click BonusChangeLeft3", "click BonusChangeRight1", "click BonusChangeRight2");
		Assert.Equal((4, 5, 6), (gm.n1, gm.n2, gm.n3));
		Assert.Equal("freezeBall invisibility movereverse", Text("Bonus1") + " " + Text("Bonus2") + " " + Text("Bonus3"));
		// From 16 upward and from 0 downward the indices wrap; the test checks only the bonus
		// names they land on.
		gm.n1 = 16;
		gm.n3 = 0;
		Harness.Do("click BonusChangeLeft1", "click BonusChangeRight3");
		Assert.Equal("grow shrink", gm.bonus1 + " " + gm.bonus3);
	}

	[Fact]
	public void MenuMiniGameMovesJumpsKicksAndResetsBallAtGate()
	{
		StartMenu();
		var ball = Object.FindObjectOfType<scr_ballControllerMenu>();
		var player = Object.FindObjectOfType<scr_playerControllerMenu>();
		var floor = Harness.Find("floor").GetComponent<Collider2D>();

		// Three frames with move value 1 carry the player right.
		ButtonsInput.SetMoveValue(1);
		EngineHost.RunFrames(3);
		ButtonsInput.SetMoveValue(0);
		Assert.True(player.transform.position.x > 0);
		// The D key also moves the player, since no on-screen button is held.
		EngineHost.SetKey(KeyCode.D, true);   // the keys move it while no on-screen button is down
		EngineHost.Frame();
		Assert.True(player.rb.velocity.x > 0);
		EngineHost.SetKey(KeyCode.D, false);
		EngineHost.Frame();

		// W does nothing before a floor trigger. After one, W gives an upward velocity and clears
		// Grounded.
		EngineHost.SetKey(KeyCode.W, true);
		EngineHost.Frame();
		Assert.Equal(0, player.rb.velocity.y);   // not on the floor yet
		EngineHost.SetKey(KeyCode.W, false);
		player.SendMessage("OnTriggerEnter2D", floor);
		EngineHost.SetKey(KeyCode.W, true);
		EngineHost.Frame();
		Assert.True(player.rb.velocity.y > 0 && !player.Grounded);

		// O kicks only after the ball has entered the player's trigger. The kick sends the ball
		// right and clears canKick.
		EngineHost.SetKey(KeyCode.O, true);
		EngineHost.Frame();
		Assert.Equal(0, ball.rb.velocity.x);   // ball out of reach
		EngineHost.SetKey(KeyCode.O, false);
		player.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
		EngineHost.SetKey(KeyCode.O, true);
		EngineHost.Frame();
		Assert.True(ball.rb.velocity.x > 0 && !player.canKick);

		// After the gate trigger, the ball is held kinematic at origPos at 0.7 s. By 1.8 s it is
		// released again with an upward velocity.
		ball.SendMessage("OnTriggerEnter2D", Harness.Find("menuGate").GetComponent<Collider2D>());
		EngineHost.RunFor(0.7f);
		Assert.True(ball.Gate && ball.rb.isKinematic);
		Assert.Equal((Vector3)ball.origPos, ball.transform.position);
		EngineHost.RunFor(1.1f);
		Assert.False(ball.Gate || ball.rb.isKinematic);
		Assert.True(ball.rb.velocity.y > 0);

		player.canKick = false;
		// The ball touching the hit box allows a kick again. A collision with the player spawns a
		// hit effect.
		ball.SendMessage("OnTriggerEnter2D", player.hitBox.GetComponent<Collider2D>());
		Assert.True(player.canKick);
		ball.SendMessage("OnCollisionEnter2D", new Collision2D(player.GetComponent<Collider2D>()));
		Assert.NotNull(GameObject.Find("hit(Clone)"));
	}

	[Fact]
	public void ServerSpawnsCounterAndLeftPlayerAndBonusesAppearFromActivatorAndApplyThenReset()
	{
		var gm = StartMenu();
		// Starting as server spawns the counter and a left player that the server owns and
		// controls.
		Harness.Do("click StartServer", "click StartGame");
		Harness.Until(() => GameObject.Find("obj_counter") != null);
		var init = Object.FindObjectOfType<scr_netInit>();
		Assert.True(init.leftPlayer.isOwner && init.leftPlayer.hasControl);
		Assert.Same(init, init.ball.init);
		Assert.Equal("leftPlayerName", GameObject.Find("obj_counter").GetComponent<scr_inGame>().name1.name);
		var p1 = init.leftPlayer.GetComponent<scr_playerController>();
		// A right player is spawned by hand and linked to the left one, as a client's arrival
		// would do.
		var p2 = BoltNetwork.Instantiate(BoltPrefabs.obj_player_right).GetComponent<scr_player2Controller>();   // as a client's arrival does
		p1.Player2 = p2;
		var ball = init.ball;
		EngineHost.RunFrames(2);
		// After two frames the right name label shows its asserted text and the left goals label
		// is empty.
		Assert.Equal("Asdadas", Text("rightPlayerName"));
		Assert.Equal("", Text("goalsLeft"));

		// With bonus3 cleared, two presses of Space must bring out exactly two active bonuses,
		// "grow" and "freeze". The activator is left at alpha 0.2.
		gm.bonus3 = null;
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.RunFrames(2);
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.RunFrames(2);
		var bonuses = Object.FindObjectsOfType<scr_bonus>().Where(b => b.gameObject.activeInHierarchy).OrderBy(b => b.name).ToArray();
		Assert.Equal(new[] { "grow", "freeze" }, bonuses.Select(b => b.bonus));
		Assert.Equal(new Vector3(1, 2), bonuses[0].transform.position);
		Assert.NotNull(bonuses[1].GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(0.2f, GameObject.Find("obj_bonusActivator").GetComponent<SpriteRenderer>().color.a);

		var leftGate = p1.leftGate.transform;
		var rightGate = p1.rightGate.transform;
		// Bonuses 3, 4 and 9 plus the right player's "def" shrink and flip the gates and spawn two
		// defenders at fixed points. After 4.1 s both gates return to scale one, with the right
		// gate at (8, -1).
		p1.bonusApply(3);
		p1.bonusApply(4);
		p1.bonusApply(9);
		p2.bonusApply("def");
		Assert.Equal(new Vector2(-0.6f, 0.5f), (Vector2)leftGate.localScale);
		Assert.Equal(new Vector2(0.6f, 1), (Vector2)rightGate.localScale);
		Assert.Equal(new Vector3(-9.5f, -4), GameObject.Find("obj_leftDef(Clone)").transform.position);
		Assert.Equal(new Vector3(11, -5), GameObject.Find("obj_rightDef(Clone)").transform.position);
		EngineHost.RunFor(4.1f);
		Assert.Equal(Vector2.one, (Vector2)leftGate.localScale);
		Assert.Equal(Vector2.one, (Vector2)rightGate.localScale);
		Assert.Equal(new Vector3(8, -1), rightGate.position);

		// With canKick set, HitUp sends the ball right.
		p2.canKick = true;
		p2.HitUp();
		Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0);
	}

	[Fact]
	public void ServerPlayerCapsSpeedGroundsOnFloorOnlyAndItsStunAndBonusesWearOff()
	{
		StartMenu();
		Harness.Do("click StartServer", "click StartGame");
		Harness.Until(() => GameObject.Find("obj_counter") != null);
		var init = Object.FindObjectOfType<scr_netInit>();
		var p1 = init.leftPlayer.GetComponent<scr_playerController>();
		p1.Player2 = BoltNetwork.Instantiate(BoltPrefabs.obj_player_right).GetComponent<scr_player2Controller>();
		// A fresh physics material is given to the ball, and the speeds are set to known values:
		// move 6, jump 1.
		init.ball.GetComponent<CircleCollider2D>().sharedMaterial = new PhysicsMaterial2D("ball");
		p1.moveSpeed = p1.origSpeed = 6;
		p1.jumpSpeed = 1;
		EngineHost.RunFrames(2);
		p1.rb.velocity = new Vector2(14, 0);
		EngineHost.Frame();
		// 14 is kept unchanged, being under the cap of 15.
		Assert.Equal(14, p1.rb.velocity.magnitude, 3);   // under the cap of 15

		p1.Grounded = false;
		// Touching the ball does not ground the player; only the floor does.
		p1.SendMessage("OnTriggerStay2D", init.ball.GetComponent<Collider2D>());
		Assert.False(p1.Grounded);

		// SetNoMove(1) stops and injures the player for one second. Then speed returns to 6.
		p1.SetNoMove(1);
		EngineHost.Frame();
		Assert.True(p1.state.speed == 0 && p1.state.injured);
		EngineHost.RunFor(1.1f);
		Assert.True(p1.state.speed == 6 && !p1.state.injured);

		p1.origColor = Color.red;   // the player's head colour
		var scale = p1.transform.localScale;
		// Bonuses 2, 5 and 17 wear off within 4.1 s: physics back on, scale and ball colour
		// restored. Bonus 14's injury ends within 10.1 s, and bonus 16's speed change ends within
		// 5.1 s.
		p1.bonusApply(2);
		p1.bonusApply(5);
		p1.bonusApply(17);
		EngineHost.RunFor(4.1f);
		Assert.False(p1.rb.isKinematic);
		Assert.Equal((Vector2)scale, (Vector2)p1.transform.localScale);
		Assert.Equal(init.ball.origColor, init.ball.GetComponent<SpriteRenderer>().color);
		p1.bonusApply(14);
		EngineHost.RunFor(10.1f);
		Assert.False(p1.injury);
		p1.bonusApply(16);
		EngineHost.RunFor(5.1f);
		Assert.Equal(6, p1.moveSpeed);
	}
}

// J35 prototype menu, J36 its mini-game, J37 prototype match (scr_netInit, scr_player2Controller, bonusApply,
// scr_bonusActivator, scr_bonus, scr_inGame): the scripts placed as their scenes hold them.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PrototypeTests
{
	static T Part<T>(string name, Transform parent) where T : Component => Kit.Add<T>(name, parent);

	[Fact]
	public void MenuTakesLoginFadesToSectionsCyclesItemsAndStartsGame()
	{
		Harness.ResetEngine();
		var gm = Kit.Add<scr_gameController>("GameController", null);
		Kit.Obj("login", null, typeof(InputField), typeof(scr_inputLogin));
		Kit.Obj("password", null, typeof(InputField), typeof(scr_inputPassword));
		var fade = Kit.Wire(Kit.Obj("fade", null, typeof(Image), typeof(scr_transitionEffect)).GetComponent<scr_transitionEffect>());
		var bc = Kit.Wire(Kit.Add<scr_buttonController>("buttons", null), "player1");
		bc.gmCtrl = gm;
		bc.transitionEffect = fade;
		var store = Kit.Obj("store", null);
		store.SetActive(false);
		var items = Kit.Wire(store.AddComponent<scr_storeItemsSelection>());
		foreach (var part in new[] { items.Head, items.Collar, items.Shoe })
			part.AddComponent<SpriteRenderer>();
		items.heads = Enumerable.Range(0, 18).Select(_ => new Sprite()).ToArray();
		items.collars = Enumerable.Range(0, 17).Select(_ => new Sprite()).ToArray();
		items.shoes = Enumerable.Range(0, 16).Select(_ => new Sprite()).ToArray();
		items.gmCtrl = gm;
		store.SetActive(true);
		EngineHost.Frame();

		Harness.Run("type login Bob");
		Harness.Run("type password secret");
		Assert.True(gm.loginEntered && gm.passwordEntered);
		Assert.Equal("Bob secret", gm.playerName + " " + gm.password);

		items.HeadsRight();
		items.ShoesLeft();
		Assert.Same(items.heads[17], items.Head.GetComponent<SpriteRenderer>().sprite);
		Assert.Same(items.heads[17], gm.head);
		Assert.Same(items.shoes[1], gm.shoe);

		Harness.Until(() => !fade.GetComponent<Image>().enabled);   // the opening fade-in
		bc.GoToStore();
		Harness.Until(() => fade.currentSection == "sc_store");
		Assert.Equal(Vector3.zero, fade.sc_store.transform.position);
		Assert.Equal(new Vector3(-1286, 0), fade.sc_main.transform.position);
		Assert.Equal("store", gm.section);

		string loaded = null;
		EngineHost.SceneBuilder = name => loaded = name;
		bc.StartGame();
		Harness.Until(() => loaded == "Game");
		Assert.True(gm != null);   // kept across the load
		bc.StartClient();
		Assert.True(BoltNetwork.isClient);
		Assert.Equal(2, gm.playerSide);
	}

	[Fact]
	public void BonusArrowsStepTheirOwnSlotAndWrap()
	{
		Harness.ResetEngine();
		var gm = Kit.Add<scr_gameController>("GameController", null);
		var bc = Kit.Wire(Kit.Add<scr_buttonController>("buttons", null), "player1");
		bc.gmCtrl = gm;
		gm.BonusList = Enumerable.Range(0, 17).Select(i => "b" + i).ToArray();
		gm.n1 = gm.n2 = gm.n3 = 5;
		bc.BonusChangeLeft2();
		bc.BonusChangeLeft3();
		bc.BonusChangeRight1();
		bc.BonusChangeRight2();
		Assert.Equal((4, 5, 6), (gm.n1, gm.n2, gm.n3));
		Assert.Equal("b4 b5 b6", bc.Bonus1.text + " " + bc.Bonus2.text + " " + bc.Bonus3.text);
		gm.n1 = 16;
		gm.n3 = 0;
		bc.BonusChangeLeft1();
		bc.BonusChangeRight3();
		Assert.Equal("b0 b16", gm.bonus1 + " " + gm.bonus3);
	}

	[Fact]
	public void MenuMiniGameMovesJumpsKicksAndResetsBallAtGate()
	{
		Harness.ResetEngine();
		ButtonsInput.SetMoveValue(0);
		ButtonsInput.SetJumpBool(false);
		ButtonsInput.SetBlockJump(false);
		var ball = Kit.Obj("ball", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(scr_ballControllerMenu)).GetComponent<scr_ballControllerMenu>();
		var player = Kit.Obj("player", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(scr_playerControllerMenu)).GetComponent<scr_playerControllerMenu>();
		player.rb = player.GetComponent<Rigidbody2D>();
		player.ball = ball.GetComponent<Rigidbody2D>();
		player.moveSpeed = player.jumpSpeed = player.kickForce = 100;
		Kit.Wire(player);
		ball.menuPlayer = player;
		ball.Hit = Kit.Prefab("hit");
		Kit.Wire(ball);
		var floor = Part<BoxCollider2D>("floor", null);
		floor.tag = "floor";
		EngineHost.Frame();

		ButtonsInput.SetMoveValue(1);
		EngineHost.RunFrames(3);
		ButtonsInput.SetMoveValue(0);
		Assert.True(player.transform.position.x > 0);

		EngineHost.SetKey(KeyCode.W, true);
		EngineHost.Frame();
		Assert.Equal(0, player.rb.velocity.y);   // not on the floor yet
		EngineHost.SetKey(KeyCode.W, false);
		player.SendMessage("OnTriggerEnter2D", floor);
		EngineHost.SetKey(KeyCode.W, true);
		EngineHost.Frame();
		Assert.True(player.rb.velocity.y > 0 && !player.Grounded);

		EngineHost.SetKey(KeyCode.O, true);
		EngineHost.Frame();
		Assert.Equal(0, ball.rb.velocity.x);   // ball out of reach
		EngineHost.SetKey(KeyCode.O, false);
		player.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
		EngineHost.SetKey(KeyCode.O, true);
		EngineHost.Frame();
		Assert.True(ball.rb.velocity.x > 0 && !player.canKick);

		var gate = Part<BoxCollider2D>("gate", null);
		gate.tag = "menuGate";
		ball.SendMessage("OnTriggerEnter2D", gate);
		EngineHost.RunFor(0.7f);
		Assert.True(ball.Gate && ball.rb.isKinematic);
		Assert.Equal((Vector3)ball.origPos, ball.transform.position);
		EngineHost.RunFor(1.1f);
		Assert.False(ball.Gate || ball.rb.isKinematic);
		Assert.True(ball.rb.velocity.y > 0);

		var hitBox = Part<BoxCollider2D>("hitBox", null);
		hitBox.tag = "HitBox";
		player.canKick = false;
		ball.SendMessage("OnTriggerEnter2D", hitBox);
		Assert.True(player.canKick);
		player.tag = "playerMenu";
		ball.SendMessage("OnCollisionEnter2D", new Collision2D(player.GetComponent<Collider2D>()));
		Assert.NotNull(GameObject.Find("hit(Clone)"));
	}

	// The prototype match scene: objects under the names the scripts find, prefabs as the scene's assets.
	static (GameObject gates, scr_ball_game ball) Field()
	{
		var gm = Kit.Obj("GameController", null, typeof(scr_gameController), typeof(scr_netInit));
		foreach (var text in new[] { "leftPlayerName", "rightPlayerName", "goalsLeft", "goalsRight" })
			Kit.Text(text, null, "-");
		Kit.Wire(Part<scr_timer>("timer", null));
		var ball = Kit.Obj("scr_ball_game", null, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(BoltEntity), typeof(scr_ball_game)).GetComponent<scr_ball_game>();
		gm.GetComponent<scr_netInit>().ball = ball;
		var gates = new GameObject("gates");
		Kit.Obj("leftGate", gates.transform).transform.position = new Vector3(-8, -1);
		Kit.Obj("rightGate", gates.transform).transform.position = new Vector3(8, -1);
		return (gates, ball);
	}

	static T Player<T>(string name, (GameObject gates, scr_ball_game ball) field) where T : MonoBehaviour
	{
		var go = Kit.Obj(name, null, typeof(Rigidbody2D), typeof(BoltEntity), typeof(T));
		foreach (var part in new[] { "head", "collar", "shoe", "legBase" })
			Kit.Obj(part, go.transform, typeof(SpriteRenderer));
		var player = go.GetComponent<T>();
		foreach (var f in new[] { "head", "collar", "shoe", "legBase", "leftGate", "rightGate" })
			typeof(T).GetField(f).SetValue(player, (f.EndsWith("Gate") ? field.gates : go).transform.Find(f).gameObject);
		typeof(T).GetField("ballrb").SetValue(player, field.ball.GetComponent<Rigidbody2D>());
		typeof(T).GetField("timer").SetValue(player, Object.FindObjectOfType<scr_timer>());
		return Kit.Wire(player);
	}

	[Fact]
	public void NetInitSpawnsCounterAndLeftPlayerOnServerAndStartsTimerOnClient()
	{
		Harness.ResetEngine();
		BoltLauncher.StartServer(Harness.FreePort());
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_counter, Kit.Prefab("counter", typeof(scr_inGame)));
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_player_left, Kit.Prefab("obj_player_left"));
		EngineHost.SceneBuilder = _ => Field();
		SceneManager.LoadScene("Game");
		Harness.Until(() => GameObject.Find("obj_counter") != null);
		var init = Object.FindObjectOfType<scr_netInit>();
		Assert.True(init.leftPlayer.isOwner && init.leftPlayer.hasControl);
		Assert.Same(init, init.ball.init);
		Assert.Equal("leftPlayerName", GameObject.Find("obj_counter").GetComponent<scr_inGame>().name1.name);

		Harness.ResetEngine();
		BoltLauncher.StartClient();
		EngineHost.SceneBuilder = _ => Field();
		SceneManager.LoadScene("Game");
		Harness.Until(() => GameObject.Find("timer")?.GetComponent<scr_timer>().timeGoes == true);
	}

	[Fact]
	public void MatchBonusesAppearFromActivatorAndApplyThenReset()
	{
		Harness.ResetEngine();
		scr_playerController p1 = null;
		scr_player2Controller p2 = null;
		scr_ball_game ball = null;
		EngineHost.SceneBuilder = _ =>
		{
			var field = Field();
			ball = field.ball;
			Kit.Obj("counter", null, typeof(scr_inGame));
			p2 = Player<scr_player2Controller>("right", field);
			p1 = Player<scr_playerController>("obj_player_left", field);
			p1.Player2 = p2;
			p1.ball = ball;
			p1.trace = Kit.Prefab("trace", typeof(Trace));
			Kit.Obj("obj_bonusActivator", null, typeof(SpriteRenderer), typeof(scr_bonusActivator));
			for (int i = 1; i <= 3; i++)
				EngineHost.RegisterPrefab("obj_bonus" + i, Kit.Prefab("obj_bonus" + i, typeof(SpriteRenderer), typeof(scr_bonus)));
			EngineHost.RegisterPrefab("obj_leftDef", Kit.Prefab("obj_leftDef"));
			EngineHost.RegisterPrefab("obj_rightDef", Kit.Prefab("obj_rightDef"));
		};
		SceneManager.LoadScene("Game");
		EngineHost.RunFrames(2);
		Assert.Equal("Asdadas", GameObject.Find("rightPlayerName").GetComponent<Text>().text);
		Assert.Equal("", GameObject.Find("goalsLeft").GetComponent<Text>().text);

		Object.FindObjectOfType<scr_gameController>().bonus3 = null;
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

		p2.canKick = true;
		p2.HitUp();
		Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0);
	}
}

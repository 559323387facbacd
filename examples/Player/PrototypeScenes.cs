// Host example: the older prototype's two scenes, built in `prototype` mode under the names it loads — its Menu (login,
// the four sections scr_transitionEffect moves, the store, the arena's bonuses, the mini-game) and its Game (counter,
// timer, ball, gates, bonus activator), with the prefabs the Game instantiates through Bolt and Resources.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The seventeen bonuses scr_bonus knows, as the menu's GameController holds them in BonusList.
	static readonly string[] BonusList = { "grow", "freeze", "smallGoal", "bigGoal", "freezeBall", "invisibility", "movereverse",
		"powershot", "def", "addTime", "ballIncrease", "ballDecrease", "ballBounce", "injury", "speed", "slow_enemy", "shrink" };

	static void PrototypeMenu()
	{
		// The game controller sits at the scene root, outside the canvas. ToArray gives it its own
		// copy of the bonus names, so changes to it leave the static list alone.
		var gm = Kit.Add<scr_gameController>("GameController", null);
		gm.BonusList = BonusList.ToArray();
		var canvas = new GameObject("Canvas");
		// The canvas stays inactive until the whole menu is built.
		canvas.SetActive(false);
		var fade = Kit.Obj("fade", canvas.transform, typeof(Image), typeof(scr_transitionEffect)).GetComponent<scr_transitionEffect>();
		fade.sc_main = Kit.Obj("sc_main", canvas.transform);
		fade.sc_arena = Kit.Obj("sc_arena", canvas.transform);
		fade.sc_store = Kit.Obj("sc_store", canvas.transform);
		fade.sc_settings = Kit.Obj("sc_settings", canvas.transform);
		// sc_main stays at the origin while the other sections sit off it. Host.Screen lists only
		// what lies within half the screen's width and height of the origin, so only the main
		// section shows until the sections move.
		fade.sc_arena.transform.position = new Vector2(0, 801);
		fade.sc_store.transform.position = new Vector2(-1286, 0);
		fade.sc_settings.transform.position = new Vector2(0, -803);
		var bc = Kit.Add<scr_buttonController>("buttons", canvas.transform);
		bc.gmCtrl = gm;
		bc.transitionEffect = fade;

		var main = fade.sc_main.transform;
		// The login and password fields each get their own script and a child Text as their text
		// component.
		foreach (var (field, script) in new[] { ("login", typeof(scr_inputLogin)), ("password", typeof(scr_inputPassword)) })
		{
			var input = Kit.Obj(field, main, typeof(InputField), script).GetComponent<InputField>();
			input.textComponent = Kit.Text("text", input.transform);
		}
		// Each button is named after the scr_buttonController method it calls.
		foreach (var method in new[] { "GoToArena", "GoToStore", "GoToSettings", "StartServer", "StartClient", "StartGame" })
			Kit.Button(method, main, bc, method);

		var items = fade.sc_store.AddComponent<scr_storeItemsSelection>();
		items.gmCtrl = gm;
		// Each preview renderer is shared by the button controller and the store selection.
		bc.menuPlayerHead = items.Head = Kit.Obj("Head", fade.sc_store.transform, typeof(SpriteRenderer));
		bc.menuPlayerCollar = items.Collar = Kit.Obj("Collar", fade.sc_store.transform, typeof(SpriteRenderer));
		bc.menuPlayerShoe = items.Shoe = Kit.Obj("Shoe", fade.sc_store.transform, typeof(SpriteRenderer));
		// The store loads 18 head, 17 collar and 16 shoe sprites from Resources by name, starting
		// at index 0.
		items.heads = Enumerable.Range(0, 18).Select(i => Resources.Load<Sprite>("spr_head" + i)).ToArray();
		items.collars = Enumerable.Range(0, 17).Select(i => Resources.Load<Sprite>("spr_collar" + i)).ToArray();
		items.shoes = Enumerable.Range(0, 16).Select(i => Resources.Load<Sprite>("spr_shoe" + i)).ToArray();
		foreach (var method in new[] { "HeadsLeft", "HeadsRight", "CollarLeft", "CollarRight", "ShoesLeft", "ShoesRight" })
			Kit.Button(method, fade.sc_store.transform, items, method);
		Kit.Button("GoToMenuFromShop", fade.sc_store.transform, bc, "GoToMenuFromShop");

		var arena = fade.sc_arena.transform;
		// The three bonus texts take the controller's bonus1 to bonus3 values as they are at build
		// time.
		bc.Bonus1 = Kit.Text("Bonus1", arena, gm.bonus1);
		bc.Bonus2 = Kit.Text("Bonus2", arena, gm.bonus2);
		bc.Bonus3 = Kit.Text("Bonus3", arena, gm.bonus3);
		// This adds six buttons: BonusChangeLeft1 and BonusChangeRight1 up to BonusChangeLeft3 and
		// BonusChangeRight3.
		for (int i = 1; i <= 3; i++)
			foreach (var method in new[] { "BonusChangeLeft" + i, "BonusChangeRight" + i })
				Kit.Button(method, arena, bc, method);
		Kit.Button("GoToMenu", arena, bc, "GoToMenu");
		Kit.Button("GoToMenu", fade.sc_settings.transform, bc, "GoToMenu");
		Kit.Button("ExitToMenu", fade.sc_settings.transform, bc, "ExitToMenu");

		// The menu ball and player sit at the scene root, outside the canvas.
		var ball = Kit.Obj("menuBall", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(scr_ballControllerMenu)).GetComponent<scr_ballControllerMenu>();
		var player = Kit.Obj("menuPlayer", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(scr_playerControllerMenu)).GetComponent<scr_playerControllerMenu>();
		player.tag = "playerMenu";
		player.rb = player.GetComponent<Rigidbody2D>();
		player.ball = ball.GetComponent<Rigidbody2D>();
		player.moveSpeed = 300;
		player.jumpSpeed = 1;
		player.kickForce = 500;
		// Wire leaves rb and ball alone because they are already set. It creates the hitBox child,
		// which then gets a BoxCollider2D tagged "HitBox".
		Kit.Wire(player).hitBox.AddComponent<BoxCollider2D>().tag = "HitBox";
		ball.menuPlayer = player;
		ball.Hit = Kit.Prefab("hit");
		Kit.Wire(ball);
		// The floor and the menu gate are found only by their tags.
		Kit.Add<BoxCollider2D>("floor", null).tag = "floor";
		Kit.Add<BoxCollider2D>("menuGate", null).tag = "menuGate";
		canvas.SetActive(true);
	}

	static void PrototypeGame()
	{
		// The four texts all start as "-".
		var init = Kit.Add<scr_netInit>("netInit", null);
		foreach (var text in new[] { "leftPlayerName", "rightPlayerName", "goalsLeft", "goalsRight" })
			Kit.Text(text, null, "-");
		var timer = Kit.Wire(Kit.Add<scr_timer>("timer", null));
		// The ball is a scene object with its own BoltEntity, not a registered prefab.
		init.ball = Kit.Obj("obj_ball_game", null, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(BoltEntity), typeof(scr_ball_game)).GetComponent<scr_ball_game>();
		var gates = new GameObject("gates");
		// The gates are found by name under "gates", at x -8 and 8, y -1.
		Kit.Obj("leftGate", gates.transform).transform.position = new Vector3(-8, -1);
		Kit.Obj("rightGate", gates.transform).transform.position = new Vector3(8, -1);
		Kit.Obj("obj_bonusActivator", null, typeof(SpriteRenderer), typeof(scr_bonusActivator));

		// In this mode the counter and both players are registered when the Game scene is built.
		// The left player uses scr_playerController and the right one scr_player2Controller.
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_counter, Kit.Prefab("obj_counter", typeof(scr_inGame)));
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_player_left, PrototypePlayer("obj_player_left", typeof(scr_playerController), gates, init.ball, timer));
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_player_right, PrototypePlayer("obj_player_right", typeof(scr_player2Controller), gates, init.ball, timer));
		// The bonus and defence prefabs are registered by name with EngineHost rather than with
		// Bolt.
		for (int i = 1; i <= 3; i++)
			EngineHost.RegisterPrefab("obj_bonus" + i, Kit.Prefab("obj_bonus" + i, typeof(SpriteRenderer), typeof(scr_bonus)));
		EngineHost.RegisterPrefab("obj_leftDef", Kit.Prefab("obj_leftDef"));
		EngineHost.RegisterPrefab("obj_rightDef", Kit.Prefab("obj_rightDef"));
	}

	// A player prefab (scr_playerController or scr_player2Controller): its parts, the scene's gates, ball and timer.
	static GameObject PrototypePlayer(string name, Type script, GameObject gates, scr_ball_game ball, scr_timer timer)
	{
		// The fields are set by reflection on their names. Both scripts must declare public
		// instance fields head, collar, shoe, legBase, leftGate, rightGate, ballrb and timer, or
		// GetField returns null and SetValue throws.
		var go = Kit.Prefab(name, typeof(Rigidbody2D), typeof(BoltEntity), script);
		var player = go.GetComponent(script);
		foreach (var part in new[] { "head", "collar", "shoe", "legBase" })
		{
			var renderer = Kit.Add<SpriteRenderer>(part, go.transform);
			renderer.sprite = Resources.Load<Sprite>("spr_" + part);
			script.GetField(part).SetValue(player, renderer.gameObject);
		}
		// Each gate is found by child name under the gates object.
		script.GetField("leftGate").SetValue(player, gates.transform.Find("leftGate").gameObject);
		script.GetField("rightGate").SetValue(player, gates.transform.Find("rightGate").gameObject);
		script.GetField("ballrb").SetValue(player, ball.GetComponent<Rigidbody2D>());
		script.GetField("timer").SetValue(player, timer);
		// Only scr_playerController gets the ball component and a trace prefab.
		if (player is scr_playerController left)
		{
			left.ball = ball;
			left.trace = Kit.Prefab("trace", typeof(Trace));
		}
		// The cast is needed because GetComponent(Type) returns a Component. Wire skips leftGoals
		// and rightGoals, so those fields stay unset.
		Kit.Wire((MonoBehaviour)player, "leftGoals", "rightGoals");
		return go;
	}
}

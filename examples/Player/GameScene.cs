// Host example: the match's scenes — Server (starts the game server) and Game (server and client alike) — and the
// Bolt prefabs the match spawns (players, ball, gates, counter, kick syncer), registered on both sides.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds one prefab for each Bolt prefab id and registers it. Host.Start calls this before
	/// loading the first scene, so every mode holds the same registrations. The ball, both gates
	/// and the trace are built once here, and both player prefabs refer to these same objects.
	/// </summary>
	public static void RegisterBoltPrefabs()
	{
		var ball = Kit.Prefab("obj_ball_game", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(scr_ball_game), typeof(BallEvents));
		var left = Kit.Prefab("obj_gate_left", typeof(BoxCollider2D));
		var right = Kit.Prefab("obj_gate_right", typeof(BoxCollider2D));
		// The two gate prefabs differ only in name and tag; each holds just a BoxCollider2D.
		left.tag = "leftGate";
		right.tag = "rightGate";
		// The trace goes only into the player prefabs; it is not registered with Bolt itself.
		var trace = Kit.Prefab("trace", typeof(SpriteRenderer), typeof(Trace));
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_ball_game, ball);
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_gate_left, left);
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_gate_right, right);
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_player_left, PlayerPrefab("obj_player_left", ball, left, right, trace));
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_player_right, PlayerPrefab("obj_player_right", ball, left, right, trace));
		// With no component types given, the counter prefab holds only its Transform.
		BoltNetwork.RegisterPrefab(BoltPrefabs.obj_counter, Kit.Prefab("obj_counter"));
		BoltNetwork.RegisterPrefab(BoltPrefabs.FootballPlayerSyncer, Kit.Prefab("FootballPlayerSyncer", typeof(FootballPlayerSyncer)));
	}

	// The player refers to the ball and gate prefabs, as a prefab asset refers to other assets.
	static GameObject PlayerPrefab(string name, GameObject ball, GameObject leftGate, GameObject rightGate, GameObject trace)
	{
		var go = Kit.Prefab(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator), typeof(scr_playerController), typeof(PlayerEvents));
		var p = go.GetComponent<scr_playerController>();
		// Each body part becomes a child of the player with its own SpriteRenderer, so each part
		// draws on its own.
		Func<string, GameObject> part = n => Kit.Obj(n, go.transform, typeof(SpriteRenderer));
		p.head = part("head");
		p.collar = part("collar");
		p.legBase = part("legBase");
		p.shoe = part("shoe");
		p.foot = part("foot");
		p.freeze = part("freeze");
		// Unlike the other parts, freeze starts inactive.
		p.freeze.SetActive(false);
		// The hit box has its own CircleCollider2D. Contacts finds this collider through the
		// hitBox field and tests it against the ball.
		p.hitBox = Kit.Obj("hitBox", go.transform, typeof(CircleCollider2D), typeof(HitBoxDetect));
		p.objWithColliders = new List<GameObject> { p.hitBox };
		// This gives six wear slots, named wear0 to wear5, kept in index order 0 to 5.
		p.wearsPlaces = Enumerable.Range(0, 6).Select(i => part("wear" + i).GetComponent<SpriteRenderer>()).ToList();
		// This is the component on the ball prefab, not on a ball in a scene.
		p.ball = ball.GetComponent<scr_ball_game>();
		p.leftGate = leftGate;
		p.rightGate = rightGate;
		p.trace = trace;
		return go;
	}

	/// <summary>
	/// The Server scene holds only one root object with StartServer.
	/// </summary>
	static partial void Server()
	{
		Kit.Obj("StartServer", null, typeof(StartServer));
	}

	static partial void Game()
	{
		// The root stays inactive while it is built. Its children's components then wake only
		// after every field below is set, when the last line activates the root.
		var root = new GameObject("Game");
		root.SetActive(false);
		var gameplay = Kit.Obj("gameplay", root.transform);
		Kit.Obj("physics", root.transform, typeof(Contacts));
		// Wire fills each empty engine-typed field of the timer with a new child.
		var timer = Kit.Wire(Kit.Obj("timer", root.transform, typeof(scr_timer)).GetComponent<scr_timer>());

		var online = Kit.Obj("OnlineGameController", root.transform, typeof(OnlineGameController)).GetComponent<OnlineGameController>();
		online.timer = timer;
		// The results panel holds both result texts and the back button. It is hidden before the
		// root is activated.
		online.mainMenuField = Kit.Obj("results", root.transform);
		online.resultsLabel = Kit.Text("resultsLabel", online.mainMenuField.transform);
		online.resultsText = Kit.Text("resultsText", online.mainMenuField.transform);
		Kit.Button("mainMenu", online.mainMenuField.transform, online, "BackToMainMenu");
		// Both goal counts start as the text "0".
		online.leftGoals = Kit.Text("leftGoals", root.transform, "0");
		online.rightGoals = Kit.Text("rightGoals", root.transform, "0");

		var server = Kit.Obj("ServerCallbacks", root.transform, typeof(ServerCallbacks)).GetComponent<ServerCallbacks>();
		server.OnlineGC = online;
		server.gameplay = gameplay;
		server.playerList = Kit.Text("playerList", root.transform);
		// Each array is ordered left then right. The places are children of gameplay, so the
		// positions are local to it: spawns at x -5 and 5, y -3; gates at x -9 and 9, y -2.
		server.spawnPlaces = new[] { Place("spawnLeft", gameplay, -5, -3), Place("spawnRight", gameplay, 5, -3) };
		server.gameGatesPlaces = new[] { Place("gateLeft", gameplay, -9, -2), Place("gateRight", gameplay, 9, -2) };

		var controls = Kit.Obj("ControlButtons", root.transform, typeof(ControlButtons)).GetComponent<ControlButtons>();
		// Pressing left sets the move value to -1 and pressing right sets it to 1. Releasing
		// either one sets it back to 0.
		Hold("left", controls, down => ButtonsInput.SetMoveValue(down ? -1 : 0));
		Hold("right", controls, down => ButtonsInput.SetMoveValue(down ? 1 : 0));
		// The pressed state passes straight through: true on pointer down, false on pointer up.
		Hold("jump", controls, ButtonsInput.SetJumpBool);
		// Kick and kickUp are plain clicks that only ever set true. ControlSettings is added as it
		// is to the held controls.
		Kit.Button("kick", controls.transform, () => ButtonsInput.SetKickBool(true)).gameObject.AddComponent<ControlSettings>();
		Kit.Button("kickUp", controls.transform, () => ButtonsInput.SetKickUpBool(true)).gameObject.AddComponent<ControlSettings>();
		// Six bonus slots are built, bonus1 to bonus6, and each starts inactive.
		for (int i = 1; i <= 6; i++)
		{
			var bonus = Kit.Obj("bonus" + i, controls.transform, typeof(Image), typeof(Bonus1)).GetComponent<Bonus1>();
			// The icon is a child Image. The background is the slot's own Image.
			bonus.settings = new Bonus { bonusSprite = Kit.Add<Image>("icon", bonus.transform), background = bonus.GetComponent<Image>() };
			bonus.gameObject.AddComponent<Button>().onClick.AddPersistentListener(bonus, "Use");
			Kit.Text("label", bonus.transform, "Bonus");
			controls.bonusButtons.Add(bonus);
			bonus.gameObject.SetActive(false);
		}

		// A SoundManager is built only when SoundManager.instance is null. It has no parent, so it
		// sits outside the Game root.
		if (SoundManager.instance == null)
		{
			var sounds = Kit.Obj("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
			foreach (var name in new[] { "Game", "fans" })
			{
				var controller = Kit.Obj(name, sounds.transform, typeof(AudioSource), typeof(SoundController)).GetComponent<SoundController>();
				// Each controller's name is also its load folder, either "Game" or "fans".
				// LoadTracks runs before the controller joins the manager's list.
				controller.controllerName = controller.loadFolder = name;
				controller.LoadTracks();
				sounds.listOfControllers.Add(controller);
			}
		}
		Kit.Hide(online.mainMenuField);
		root.SetActive(true);
	}

	/// <summary>
	/// The position is local to the parent. Only x and y are set, so z is 0.
	/// </summary>
	static Transform Place(string name, GameObject parent, float x, float y)
	{
		var t = Kit.Obj(name, parent.transform).transform;
		t.localPosition = new Vector3(x, y);
		return t;
	}

	// A control held down while pressed (an EventTrigger's pointer down/up), which ControlSettings can drag.
	static void Hold(string name, ControlButtons controls, Action<bool> set)
	{
		var trigger = Kit.Obj(name, controls.transform, typeof(Image), typeof(EventTrigger), typeof(ControlSettings)).GetComponent<EventTrigger>();
		// This adds two entries: pointer down calls set(true) and pointer up calls set(false).
		// Each lambda keeps its own copy of down.
		foreach (var down in new[] { true, false })
		{
			var entry = new EventTrigger.Entry { eventID = down ? EventTriggerType.PointerDown : EventTriggerType.PointerUp };
			entry.callback.AddListener(data => set(down));
			trigger.triggers.Add(entry);
		}
	}
}

// Host example: the physics engine's trigger calls of a match on the server, which the Unity stand-in does not detect:
// a player's hit box and the ball within reach of each other, the ball past a gate's line.
class Contacts : MonoBehaviour
{
	/// <summary>
	/// This holds the ordered collider pairs now in contact. (a, b) and (b, a) count as different
	/// pairs, so each check must always pass its pair in the same order.
	/// </summary>
	readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

	void Update()
	{
		// Contacts are detected only on the server.
		if (!BoltNetwork.isServer)
			return;
		// Only balls whose room is set and whose room has a left gate are checked.
		foreach (var ball in FindObjectsOfType<scr_ball_game>().Where(b => b.room != null && b.room.leftGate != null))
		{
			var collider = ball.GetComponent<Collider2D>();
			var x = ball.transform.position.x;
			foreach (var p in ball.room.players.Where(p => p.player))
			{
				var hitBox = p.player.GetComponent<scr_playerController>().hitBox;
				// "Within reach" means a horizontal distance under 1; y is ignored. For example, a
				// hit box at x 2.5 and a ball at x 3.2 are 0.7 apart, so they touch.
				Touch(hitBox.GetComponent<Collider2D>(), collider, Mathf.Abs(hitBox.transform.position.x - x) < 1);
			}
			// The ball counts as past the left gate when its x is less than the gate's x. It
			// counts as past the right gate when its x is greater.
			Touch(collider, ball.room.leftGate.GetComponent<Collider2D>(), x < ball.room.leftGate.transform.position.x);
			Touch(collider, ball.room.rightGate.GetComponent<Collider2D>(), x > ball.room.rightGate.transform.position.x);
		}
	}

	void Touch(Collider2D a, Collider2D b, bool now)
	{
		// A message goes out only when the state changes, so a pair that stays in contact gets
		// just one enter call.
		if (now == touching.Contains((a, b)))
			return;
		if (now)
			touching.Add((a, b));
		else
			touching.Remove((a, b));
		var message = now ? "OnTriggerEnter2D" : "OnTriggerExit2D";
		// Both colliders get the message, each with the other as its argument. DontRequireReceiver
		// keeps objects without a handler from raising an error.
		a.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
		b.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
	}
}

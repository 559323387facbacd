/*
 * Configures a spawned bonus pickup. Awake finds both players, the game controller and the bonus
 * activator by object name. It then picks one of the controller's three bonus strings from this
 * object's own clone name. Start swaps the sprite to match that string. Unity calls Awake before
 * Start on the same object, so bonus is already filled when Start reads it.
 */
using UnityEngine;

public class scr_bonus : MonoBehaviour {

	public scr_playerController Player;
	public scr_player2Controller Player2;

	public scr_gameController gmCtrl;
	public scr_bonusActivator Bonus;

	public string bonus;
	public bool bonusUsed;

    // Use this for initialization
    void Awake () {
		// Only the left player is looked up as an instantiated clone; the right player is found by
		// its plain scene name.
		Player = GameObject.Find ("obj_player_left(Clone)").GetComponent<scr_playerController> ();
		Player2 = GameObject.Find ("obj_player_right").GetComponent<scr_player2Controller> ();
		gmCtrl = GameObject.Find("GameController").GetComponent<scr_gameController>();
		this.Bonus = GameObject.Find("obj_bonusActivator").GetComponent<scr_bonusActivator>();
		// Instantiate appends "(Clone)" to the copied object's name, so a copy of obj_bonus2 reads
		// gmCtrl.bonus2. Any other name leaves bonus unset.
		switch (name) 
		{
		case "obj_bonus1(Clone)":
			bonus = gmCtrl.bonus1;
            // When no bonus is assigned to this slot, the pickup removes itself.
            if (bonus == null)
            {
                Destroy(gameObject);
            }
            break;
		case "obj_bonus2(Clone)":
			bonus = gmCtrl.bonus2;
            if (bonus == null)
            {
                Destroy(gameObject);
            }
            break;
		case "obj_bonus3(Clone)":
			bonus = gmCtrl.bonus3;
            if (bonus == null)
            {
                Destroy(gameObject);
            }
            break;
		}
	}
	
	void Start()
    {
		// A null or unknown bonus string matches no case, so the sprite stays unchanged. Each
		// known string loads a sprite by name from a Resources folder.
		switch (bonus) {
		case "grow":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_player_grow");
			break;
		case "freeze":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_ice_opponent");
			break;
		case "smallGoal":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_goal_small");
			break;
		case "bigGoal":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_goal_big");
			break;
		case "freezeBall":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_freeze_ball");
			break;
		case "invisibility":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_player_invisibility");
			break;
		case "movereverse":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_movereverse");
			break;
		case "powershot":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_powershot");
			break;
		case "def":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_cloneGoalie");
			break;
		case "addTime":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_time");
			break;
		case "ballIncrease":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_common_ball_big");
			break;
		case "ballDecrease":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_common_ball_small");
			break;
		case "ballBounce":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("spr_ball_bouncy");
			break;
		case "injury":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load <Sprite>("spr_injury");
			break;
		case "speed":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load <Sprite>("spr_speed_up");
			break;
		case "slow_enemy":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load <Sprite>("spr_speed_down");
			break;
		case "shrink":
			gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load <Sprite>("spr_player_shrink");
			break;
		}
	}
}

/*
 * Sets up the score display for a Bolt entity that carries ICounterState. Awake renames the object
 * to obj_counter and finds the two player name labels. Start finds the game controller and both
 * goal counters and clears their text.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_inGame : Bolt.EntityBehaviour<ICounterState>
{
    public Text counter1;
    public Text counter2;
    public Text name1;
    public Text name2;

    public scr_playerController Player1;
    public scr_playerController Player2;
    public scr_gameController gmCtrl;

    void Awake()
    {
        name = "obj_counter";
        name1 = GameObject.Find("leftPlayerName").GetComponent<Text>();
        name2 = GameObject.Find("rightPlayerName").GetComponent<Text>();
    }

    // Use this for initialization
    void Start()
    {
        gmCtrl = GameObject.Find("GameController").GetComponent<scr_gameController>();
        counter1 = GameObject.Find("goalsLeft").GetComponent<Text>();
        counter2 = GameObject.Find("goalsRight").GetComponent<Text>();
        counter1.text = string.Empty;
        counter2.text = string.Empty;
    }

    /// <summary>
    /// Does nothing when Bolt attaches the entity.
    /// </summary>
    public override void Attached()
    {

    }
}

/*
 * Holds state that several scenes share: login details, network side and server flag, the chosen
 * outfit sprites and the bonus choices, with n1 to n3 as indexes into BonusList. Awake keeps this
 * object alive across scene loads, so the menu, store and input scripts all write into one
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_gameController : Bolt.GlobalEventListener {

	public string section = "menu";
	public string playerName = "Bobchan";
	public string password;
	public int score = 0;
	public int rating = 0;
	public string player2Name = "Asdadas";

	public int playerSide;
	public bool passwordEntered = false;
	public bool loginEntered = false;
	public bool isServer;
	public Text netMSG;
	public GameObject start_up;

    public Sprite head;
    public Sprite collar;
    public Sprite shoe;

    public string bonus1 = "grow";
    public string bonus2 = "freeze";
    public string bonus3 = "smallGoal";

    /// <summary>
    /// There are seventeen slots, so valid indexes for n1 to n3 are 0 to 16. Each index starts at
    /// 16, the last slot.
    /// </summary>
    public string[] BonusList = new string[17];

    public int n1 = 16;
    public int n2 = 16;
    public int n3 = 16;

    public scr_ball_game ball;

    public UdpKit.Map<System.Guid, UdpKit.UdpSession> SessionsList;

    // Use this for initialization
    void Awake () {
		DontDestroyOnLoad(transform.gameObject);
	}
	void Start(){
		start_up = GameObject.Find ("sc_startup");
		// netMSG is optional, and this check lets the controller start in scenes that lack that
		// text.
		if (netMSG != null) {
			netMSG.text = "";
		}
	}

	public void CloseInputField(){
		Destroy (start_up);
	}
}

/*
 * Keeps a static reference to the first instance that starts and uses it to show player names in
 * the left or right Text field.
 */
using UnityEngine;
using UnityEngine.UI;
using Bolt;
using UdpKit;

public class scr_timer : Bolt.GlobalEventListener
{
    public float timeLeftF = 60;
    public int timeLeft = 45;
    public bool timeGoes, displayResults;
    public int timesCount;
    public Text timer, leftName, rightName;
	public static scr_timer instance;
	void Start ()
    {
		if(instance == null)
		{
			instance = this;
		}
    }
    void Update()
    {
        
    }
	/// <summary>
	/// Needs an instance to have run Start first, since it writes through the static instance.
	/// </summary>
	public static void SetNames(string name,bool isLeft)
	{
		if(isLeft)
		{
			instance.leftName.text = name;
		}
		else
		{
			instance.rightName.text = name;
		}
	}
    void GameOver()
    {
        displayResults = true;
        timeGoes = false;
    }
}

/*
 * Handles menu buttons. Scene methods write a section name to gmCtrl, set
 * transitionEffect.nextLevel and then set sceneEnd. Bonus methods step an index through
 * gmCtrl.BonusList with wrap-around and show the chosen entry in the matching Text. Network
 * methods start Bolt as a server or a client and record the player's side in gmCtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_buttonController : Bolt.GlobalEventListener {

	public scr_gameController gmCtrl;
	public scr_transitionEffect transitionEffect;
    public scr_playerController player1;

    public Text Bonus1;
    public Text Bonus2;
    public Text Bonus3;

    public GameObject menuPlayerHead;
    public GameObject menuPlayerCollar;
    public GameObject menuPlayerShoe;

    public void GoToArena(){
		// Every scene change uses the same order: the section, then the target scene name, then
		// sceneEnd = true.
		gmCtrl.section = "arena";
		transitionEffect.nextLevel = "sc_arena";
		transitionEffect.sceneEnd = true;
	}
	public void GoToStore(){
		gmCtrl.section = "store";
		transitionEffect.nextLevel = "sc_store";
		transitionEffect.sceneEnd = true;
	}
	public void GoToSettings(){
		gmCtrl.section = "settings";
		transitionEffect.nextLevel = "sc_settings";
		transitionEffect.sceneEnd = true;
	}
	public void GoToMenu(){
		gmCtrl.section = "main";
		transitionEffect.nextLevel = "sc_main";
		transitionEffect.sceneEnd = true;
	}
	public void GoToMenuFromShop(){
		gmCtrl.section = "main";
		transitionEffect.nextLevel = "sc_main";
		transitionEffect.sceneEnd = true;
		// Copies the sprites shown on the menu player's parts into gmCtrl. gmCtrl survives scene
		// loads, so the outfit carries into the main menu.
		gmCtrl.head = menuPlayerHead.GetComponent<SpriteRenderer>().sprite;
		gmCtrl.collar = menuPlayerCollar.GetComponent<SpriteRenderer>().sprite;
		gmCtrl.shoe = menuPlayerShoe.GetComponent<SpriteRenderer>().sprite;
	}

    /// <summary>
    /// Left buttons advance the index. n1 runs from 0 to 16 to match the 17 slots of BonusList, and
    /// 16 wraps to 0 and shows BonusList[0].
    /// </summary>
    public void  BonusChangeLeft1()
    {
        if (gmCtrl.n1 < 16)
        {
            gmCtrl.n1++;
        }
        else if (gmCtrl.n1 == 16)
        {
            gmCtrl.n1 = 0;
        }
        gmCtrl.bonus1 = gmCtrl.BonusList[gmCtrl.n1];
        Bonus1.text = "" + gmCtrl.bonus1;
    }
    public void BonusChangeLeft2()
    {
        if (gmCtrl.n2 < 16)
        {
            gmCtrl.n2++;
        }
        else if (gmCtrl.n2 == 16)
        {
            gmCtrl.n2 = 0;
        }
        gmCtrl.bonus2 = gmCtrl.BonusList[gmCtrl.n2];
        Bonus2.text = "" + gmCtrl.bonus2;
    }
    public void BonusChangeLeft3()
    {
        if (gmCtrl.n3 < 16)
        {
            gmCtrl.n3++;
        }
        else if (gmCtrl.n3 == 16)
        {
            gmCtrl.n3 = 0;
        }
        gmCtrl.bonus3 = gmCtrl.BonusList[gmCtrl.n3];
        Bonus3.text = "" + gmCtrl.bonus3;
    }
    /// <summary>
    /// Right buttons step back. When n1 is 0 it wraps to 16 and shows BonusList[16], the last slot.
    /// </summary>
    public void BonusChangeRight1()
    {
        if (gmCtrl.n1 > 0)
        {
            gmCtrl.n1--;
        }
        else if (gmCtrl.n1 == 0)
        {
            gmCtrl.n1 = 16;
        }
        gmCtrl.bonus1 = gmCtrl.BonusList[gmCtrl.n1];
        Bonus1.text = "" + gmCtrl.bonus1;
    }
    public void BonusChangeRight2()
    {
        if (gmCtrl.n2 > 0)
        {
            gmCtrl.n2--;
        }
        else if (gmCtrl.n2 == 0)
        {
            gmCtrl.n2 = 16;
        }
        gmCtrl.bonus2 = gmCtrl.BonusList[gmCtrl.n2];
        Bonus2.text = "" + gmCtrl.bonus2;
    }
   public void BonusChangeRight3()
    {
        if (gmCtrl.n3 > 0)
        {
            gmCtrl.n3--;
        }
        else if (gmCtrl.n3 == 0)
        {
            gmCtrl.n3 = 16;
        }
        gmCtrl.bonus3 = gmCtrl.BonusList[gmCtrl.n3];
        Bonus3.text = "" + gmCtrl.bonus3;
    }
    public void StartGame()
    {
        gmCtrl.section = "Game";
        transitionEffect.nextLevel = "Game";
        transitionEffect.sceneEnd = true;
       
    }
    /// <summary>
    /// Unlike the other scene changes, this leaves gmCtrl.section unchanged.
    /// </summary>
    public void ExitToMenu()
    {

        transitionEffect.nextLevel = "Menu";
        transitionEffect.sceneEnd = true;
    }    

    public void StartServer()
    {
        // Hosts on port 27000 as side 1 and sets isServer. StartClient takes side 2 and leaves
        // isServer as it is.
        BoltLauncher.StartServer(27000);
        gmCtrl.playerSide = 1;
        gmCtrl.isServer = true;

    }
    public void StartClient()
    {
        BoltLauncher.StartClient();
        gmCtrl.playerSide = 2;

    }
}

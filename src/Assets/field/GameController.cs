/*
 * Tracks the player's money label, the volume setting and the items the player wears. Worn items
 * come from the shop's list, are stored in PlayerPrefs as "<type>_wear" keys plus a comma-joined
 * id string, and are drawn onto image slots indexed directly by each wear's type. Slot 0 takes the
 * hair sprite of the type-2 wear, while the separate hair image is switched on or off from the
 * type-1 and type-3 wears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameController : Bolt.GlobalEventListener
{
	public AudioSource sounds;
	public Slider slider;
	public int Money;
	public Text MoneyCount;

	public Image hat;
	public Image head;
	public Image mask;
	public Image collar;
	public Image shoe;

	public Image hair;

	public ShopController shop;

	public List<Image> wearsPlaces;

	public List<ShopController.Wear> playerWears; 

	public List<int> bonuses = new List<int>();

	public void SetVolume()
	{
		PlayerPrefs.SetFloat("Volume", slider.value);
	}

	public List<int> CheckWears()
	{
		List<int> wears = new List<int>();

		// Reads types 1 through 5, and a missing key yields 0, so the result always has five
		// entries with index 0 holding type 1.
		for (int w = 1; w < 6; w++)
		{
			wears.Add(PlayerPrefs.GetInt(w + "_wear", 0));
		}

		return wears;
	}

	[Serializable]
	public class Wear
	{
		public int type;
		public int id;
		public int costumeId;
		public Sprite Sprite;
		public Sprite hair;
		public Sprite foot;
		public bool hideHair;
		public bool hideHat;		
		public bool isCostume;
		public bool visibleLeg;
	}

	public void LoadBonuses(string[] bns)
	{
		bonuses.Clear();
	
		// A non-numeric entry, such as the empty string left by a trailing comma, makes int.Parse
		// throw and leaves only the entries before it in bonuses.
		for (int i = 0; i < bns.Length; i++)
		{
			bonuses.Add(int.Parse(bns[i]));
		}
	}

	public void LoadWears()
	{
		playerWears.Clear();

		// Only worn items that are not bonuses are copied, so bonus items never reach playerWears
		// and are never written by SaveWears.
		foreach (var wr in shop.wears.FindAll(wr => wr.isWearing && !wr.isBonus))
		{
			playerWears.Add(wr);
		}		
	}

	public void SaveWears()
	{
		// When any worn item belongs to a costume, all five type keys are deleted first, so types
		// not worn read back as 0. Otherwise keys for types not worn keep their earlier values.
		if (playerWears.Find(wr => wr.costumeId > 0) != null)
		{
			for (int w = 1; w < 6; w++)
			{
				PlayerPrefs.DeleteKey(w + "_wear");
			}
		}

		for (int w = 0; w < playerWears.Count; w++)
		{
			// The key is the wear's type and the value its id, so two worn items of one type leave
			// only the later id stored.
			PlayerPrefs.SetInt(playerWears[w].type + "_wear", playerWears[w].id);
		}
	}

	private void SetDefault()
	{
		// Replaces the list object instead of clearing it, so any other holder of the old list
		// keeps the old contents.
		playerWears = shop.wears.FindAll(wr => wr.isDefault == true);
		
	}

	void Awake()
	{

	}

	public void LoadVolume()
	{
		// Defaults to 1 when nothing was saved. Writing slider.value afterwards may raise the
		// slider's change handler.
		float volume = PlayerPrefs.GetFloat("Volume", 1f);
		SoundManager.instance.SetVolumeForAllControllers();
		slider.value = volume;	
	}

	public void SetWears()
	{
		// Builds ids with a trailing comma, e.g. ids 4 and 9 give "4,9,".
		string wears = string.Empty;

		for (int w = 0; w < playerWears.Count; w++)
		{
			wears += playerWears[w].id + ",";
		}

		PlayerPrefs.SetString("wears", wears);

		// Clears slots 0 to 5, so wearsPlaces needs at least six entries. Because a wear's type
		// indexes it directly, types must stay within 0 to 5.
		for (int i = 0; i < 6; i++)
		{		
			wearsPlaces[i].sprite = null;
		}

		// The hair image starts hidden whenever a type-1 or type-3 wear is worn, and is shown
		// otherwise.
		hair.enabled = playerWears.Find(wr => wr.type == 1) != null || playerWears.Find(wear => wear.type == 3) != null ? false : true;

		for (int i = 0; i < playerWears.Count; i++)
		{			
			wearsPlaces[playerWears[i].type].sprite = playerWears[i].Sprite;		
			wearsPlaces[playerWears[i].type].enabled = true;
		}

		if (playerWears.Find(wr => wr.type == 1) != null)
		{			
			if (!playerWears.Find(wr => wr.type == 1).hideHair)
			{
				// Requires a type-2 wear to be worn, since its hair sprite is read without a null
				// check.
				wearsPlaces[0].sprite = playerWears.Find(wr => wr.type == 2).hair;
				hair.enabled = true;
			}			
		}

		// A type-3 wear that hides hair stops here, leaving slot 0 empty and the hair image
		// hidden.
		if (playerWears.Find(wr => wr.type == 3) != null && playerWears.Find(wr => wr.type == 3).hideHair)
		{
			return;
		}

		wearsPlaces[0].sprite = playerWears.Find(wr => wr.type == 2).hair;

		// Example: a type-3 wear with costumeId 0 and no type-1 wear shows the hair, while a
		// type-3 wear with costumeId 5 hides it.
		if (playerWears.Find(wear => wear.type == 3) != null)
			hair.enabled = playerWears.Find(wear => wear.type == 3).costumeId <= 0 && playerWears.Find(wear => wear.type == 1) == null ? true : false;
	}	

	public void ResetMoneyInfo()
	{
		MoneyCount.text = Money.ToString();
	}

	public void AddMoney(int aMoney)
	{
		// A negative amount subtracts, and the label refreshes straight away.
		Money += aMoney;
		ResetMoneyInfo();
	}

}

/*
 * Stores a wear type, a costume id and a legendary flag for a menu button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
	public int wearType;
	public int costumeId;
	public bool legendary;

	public MenuButton(int type, int Id, bool leg)
	{
		wearType = type;
		costumeId = Id;
		legendary = leg;
	}
}

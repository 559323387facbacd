/*
 * Holds the UI references for one friend-list entry and updates its online icon and whether its
 * friendly-match button can be pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Friend : MonoBehaviour
{
	public Text friendName;
	public Text friendRank;
	public Image friendStatus;
	public Button friendlyMatch;
	public Button deleteFriend;
	public Button add;
	public List<Sprite> statusIcons;

	public void ChangeStatus(bool online)
	{
		// Index 1 is the online icon and index 0 the offline one.
		friendStatus.sprite = online ? statusIcons[1] : statusIcons[0];
	}

	public void ButtonActive(bool active)
	{
		friendlyMatch.interactable = active;
	}
}

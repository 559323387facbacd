/*
 * Shows one unlock condition as a UI row: either a wear item to own or a rank value to reach, plus
 * a status icon for completed or not. Init fills the row and activates it, or hides it when the
 * wear has a positive costumeId.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCondition : MonoBehaviour
{
	public bool item_required; 
	public int value;
	public bool isComplete;
	public Sprite rankSprite;
	public Sprite complete, noComplete;
	public Image conditionImage; // item image
	public Image conditionHairImage;
	public Image conditionStatus;
	public Text conditionText;

	private ShopController.Wear wear;

	public void Init(int condition_value, bool completed, ShopController.Wear selected_wear)
	{
		if (selected_wear != null && selected_wear.costumeId > 0)
		{
			gameObject.SetActive(false);
			return;
		}

		if (selected_wear != null)
		{
			wear = selected_wear;
			conditionImage.sprite = wear.Sprite;
			// The hair overlay is shown only when the wear has a hair sprite.
			conditionHairImage.enabled = wear.hair == null ? false : true;
			conditionHairImage.sprite = wear.hair;
			conditionText.text = LocManager.GetLoc(60) + " " + wear.label_ru;
		}
		else
		{
			conditionHairImage.enabled = false;
			conditionImage.sprite = rankSprite;
			conditionText.text = LocManager.GetLoc(64) + " " + condition_value;
		}
		conditionStatus.sprite = completed ? complete : noComplete;

		isComplete = completed;
		gameObject.SetActive(true);
	}
}

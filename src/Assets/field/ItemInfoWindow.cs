/*
 * Fills the shop's item detail window for the first item chosen on the current buy button. It
 * shows a preview, name and description, lists up to two required items plus an optional rank
 * requirement, and hides the unused condition rows. The single buy button is then rewired to
 * regular buy, buy with keys, or equip, depending on whether the item is owned, whether it is a
 * bonus and whether every shown condition is met.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoWindow : MonoBehaviour
{
	private ShopController.Wear wear;
	public List<ItemCondition> conditions;

	public Button buyButton;
	public Image itemImage;
	public Image itemCollar;
	public Image itemFoot;
	public Image itemHair;
	public Text label;
	public Text desc;
	public Text noConditions;
	public Text keysTipText;

	void DisableWindow()
	{
		gameObject.SetActive(false);
	}

	public void Init()
	{		 
		gameObject.SetActive(true);

		ShopController.Wear selected_wear = ShopController.instance.FindWearById(ShopController.instance.currentBuyButton.choosedItems[0]);
		wear = selected_wear;

		itemFoot.enabled = wear.isCostume;
		itemCollar.enabled = wear.isCostume;
		itemHair.enabled = wear.isCostume;

		label.text = wear.label_ru;
		// An empty or null description falls back to a localized text.
		desc.text = string.IsNullOrEmpty(wear.description_ru) ? LocManager.GetLoc(66) : wear.description_ru;

		if (wear.costumeId == 0)
		{
			if (wear.type == 2)
			{
				itemHair.enabled = wear.hair != null;
				itemHair.sprite = wear.hair;
			}
			else
			{
				itemHair.enabled = false;
			}
			
			itemImage.sprite = wear.Sprite;
		}
		else
		{
			// A costume is previewed from its type 2, 4 and 5 pieces. If any of these pieces is
			// missing, reading its Sprite throws.
			List<ShopController.Wear> costumePath = ShopController.instance.wears.FindAll(o => o.costumeId == wear.costumeId);

			itemImage.sprite = costumePath.Find(o => o.type == 2).Sprite;
			itemCollar.sprite = costumePath.Find(o => o.type == 4).Sprite;
			itemFoot.sprite = costumePath.Find(o => o.type == 5).Sprite;

			itemHair.enabled = false;
		}
		
		int conditionsCount = 0;
		// Counts positive ids and caps the count at two, e.g. req_items {12, 30, 41} shows two
		// rows. The loop then reads the first entries of req_items by index.
		conditionsCount += wear.req_items.FindAll(o => o > 0).Count > 2 ? 2 : wear.req_items.FindAll(o => o > 0).Count;

		for (int i = 0; i < conditionsCount; i++)
		{
			conditions[i].gameObject.SetActive(true);
			ShopController.Wear selectedWear = ShopController.instance.wears.Find(o => o.id == selected_wear.req_items[i]);
			conditions[i].Init(0, selectedWear.bought, selectedWear);
		}

		if (wear.req_rank > 0)
		{
			// The rank row takes the next free slot, so conditions needs three entries when two
			// items and a rank are required.
			conditions[conditionsCount].gameObject.SetActive(true);
			conditions[conditionsCount].Init(selected_wear.req_rank, UIController.instance.rank >= selected_wear.req_rank, null);
			conditionsCount++;
		}

		for (int i = conditionsCount; i < conditions.Count; i++)
		{
			conditions[i].gameObject.SetActive(false);
		}

		noConditions.gameObject.SetActive(conditionsCount == 0);

		if (!selected_wear.bought)
		{
			// Hidden rows count as met, so an item with no conditions takes the regular buy path.
			// Any unmet row switches the button to buying with keys.
			if (conditions.TrueForAll(o => o.isComplete || !o.gameObject.activeInHierarchy))
			{
				// Listeners are removed first so that handlers from earlier openings do not stack
				// up on the button.
				buyButton.onClick.RemoveAllListeners();
				buyButton.GetComponentInChildren<Text>().text = LocManager.GetLoc(60);
				buyButton.onClick.AddListener(ShopController.instance.BuyWear);
				buyButton.onClick.AddListener(DisableWindow);
			}
			else 
			{
				buyButton.onClick.RemoveAllListeners();
				buyButton.GetComponentInChildren<Text>().text = LocManager.GetLoc(61);
				buyButton.onClick.AddListener(ShopController.instance.BuyWearKey);
				buyButton.onClick.AddListener(DisableWindow);
			}
		}
		else if (selected_wear.bought)
		{
			// Owned bonus items can be bought again. Owned regular items are equipped instead.
			if (selected_wear.isBonus)
			{
				buyButton.onClick.RemoveAllListeners();
				buyButton.GetComponentInChildren<Text>().text = LocManager.GetLoc(60);
				buyButton.onClick.AddListener(ShopController.instance.BuyWear);
				buyButton.onClick.AddListener(DisableWindow);
			}
			else 
			{
				buyButton.onClick.RemoveAllListeners();
				buyButton.GetComponentInChildren<Text>().text = LocManager.GetLoc(58);
				buyButton.onClick.AddListener(ShopController.instance.SetWear);
				buyButton.onClick.AddListener(DisableWindow);
			}
		}

		// The tip combines the price and the current key count over three lines.
		keysTipText.text = LocManager.GetLoc(86) + selected_wear.price + "\r\n" + LocManager.GetLoc(63) + " " + UIController.instance.keys_count + "\r\n" + LocManager.GetLoc(73);

		
	}
}

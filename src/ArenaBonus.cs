/*
 * One row of the bonus list: Init copies a wear's sprite, label, price and amount into the UI and
 * sets the price, count and selection marks from its bought and wearing flags. Click checks
 * legendary slots and gold, toggles the mark for a bought bonus or sends a purchase request, then
 * hands the bonus to ArenaAnotherBonuses.instance.TryAddBonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaBonus : MonoBehaviour
{
    public Image itemSprite;
    public Image itemPriceIcon;

    public Text itemLabel;
    public Text itemPriceText;
    public Text itemCountText;

    public GameObject itemPrice;
    public GameObject selectedObj;
    public GameObject countObj;

    bool _selected = false;
    ShopController.Wear _bonus;

    /// <summary>
    /// Read-only access used by the list to sort rows and match them by id.
    /// </summary>
    public ShopController.Wear bonus
    {
        get
        {
            return _bonus;
        }
    }

    public void Init(ShopController.Wear item)
    {
        _bonus = item;
        itemSprite.sprite = item.Sprite;

        itemLabel.text = item.label_ru;

        itemPriceText.text = item.price.ToString();
        itemCountText.text = item.amount.ToString();

        // An unbought bonus shows its price; a bought one shows its count instead.
        itemPrice.SetActive(!item.bought);
        selectedObj.SetActive(item.isWearing);
        countObj.SetActive(item.bought);
    }

    public void Click()
    {

        // With no legendary slot, shows a message in the shared exception window and returns
        // before any selection change.
        if (_bonus.isLegendary && ShopController.instance.legendaryCount < 1)
        {

            UIController.instance.exeption.GetComponent<ExeptionWindow>().exeptionText.text = "Нет доступных легендарных слотов";
            UIController.instance.exeption.GetComponent<Animator>().SetTrigger("Show");
            return;
        }
        if (_bonus.bought)
        {
            // Toggles the mark directly; TryAddBonus then redraws the marks from the selection
            // list.
            selectedObj.SetActive(!selectedObj.activeInHierarchy);
            _selected = selectedObj.activeSelf;
            ArenaAnotherBonuses.selected_count += _selected ? 1 : -1;
            Debug.Log(ArenaAnotherBonuses.selected_count);
        }
        else if (UIController.instance.money<_bonus.price)
        {
            UIController.instance.exeption.GetComponent<ExeptionWindow>().exeptionText.text = "Недостаточно золота";
            UIController.instance.exeption.GetComponent<Animator>().SetTrigger("Show");
            return;
        }
        else
        {
            // The purchase passes ReInit as the callback to rebuild the rows, while the price and
            // count are swapped locally right away.
            ArenaAnotherBonuses.instance.shop.Send("/buyitem?token=" + PlayerPrefs.GetString("token") + "&item_id=" + _bonus.id, ArenaAnotherBonuses.instance.ReInit);
            itemPrice.SetActive(false);
            countObj.SetActive(true);
        }

        ArenaAnotherBonuses.instance.TryAddBonus(_bonus);
    }
}

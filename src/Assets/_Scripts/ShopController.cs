/*
 * Runs the in-game wear shop: it keeps the catalogue of Wear records, shows a page of them at a
 * time in the ShopItem previews, and sends buy, equip and slot requests to the server.
 * SetCurrentTabItems opens a tab and fills the first page, while NextWears, driven by horizontal
 * swipes in Update, moves forward or back using currentIndex as the catalogue cursor. Each
 * BuyButton collects the ids of what its preview shows, and SetItemToButton turns the selected
 * button's first id into a Wear, equip or info action. Server replies return through SendCor to
 * ParceJson, which uses the private state to tell a slot purchase from other requests, then
 * redraws the page through BoughtCheck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    /// <summary>
    /// One catalogue entry, either a single piece of wear, a piece of a costume (costumeId above
    /// zero) or a bonus (isBonus). Lookups below match it on id, type and these flags, so ids are
    /// expected to be unique and nonzero.
    /// </summary>
    [Serializable]
    public class Wear {
        public int type;
        public int id;
        public int amount;
        /// <summary>
        /// Zero or below marks a standalone piece. Pieces sharing a positive costumeId make one
        /// costume, and FindByCostumeIdAndType picks a piece out of it by type.
        /// </summary>
        public int costumeId;
        public Sprite Sprite;
        public Sprite hair;
        public Sprite foot;
        /// <summary>
        /// Checked when rendering and equipping: hideHair hides the preview hair in EnableWear, and
        /// a type 3 wear with hideHat takes off any type 1 wear in SetWear, and the reverse.
        /// </summary>
        public bool hideHair;
        public bool hideHat;
        public bool isCostume;
        public bool hideLeg;

        //Label
        public string label_ru;
        public string label_en;
        public string description_ru;
        public string description_en;
        public float price;
        public bool bought;
        public bool isDefault;
        public bool isLegendary;
        public bool isBonus;
        public bool isWearing;
        public int bonusId;
        public Bonus.BonusType BonusType;
        public string url;
        /// <summary>
        /// SetItemToButton offers a purchase only when UIController.instance.rank is at least this
        /// value and every id in req_items is already bought.
        /// </summary>
        public int req_rank;
        /// <summary>
        /// Ids of other wears that must be bought first. Each id has to exist in wears, because
        /// SetItemToButton reads bought from the lookup result without a null check.
        /// </summary>
        public List<int> req_items = new List<int>();
    }

    /// <summary>
    /// Wrapper that gives JsonUtility an object to serialize, because it does not serialize a bare
    /// list at the top level. ToJsonCor uses it through wrs.
    /// </summary>
    [Serializable]
    public class ListHolder {
        public List<Wear> wears;
    }

    /// <summary>
    /// Type filter for the editor-only Search context action, which fills foundWears.
    /// </summary>
    public int searchType;
    public UIController UIcontroller;
    public ItemInfoWindow infoWindow;
    public List<Wear> foundWears = new List<Wear>();
    public List<ShopItem> shopItems = new List<ShopItem>();
    /// <summary>
    /// Filled by SetSets with the set sprites for heads, collars and shoes, in that order.
    /// </summary>
    public List<List<Sprite>> sets = new List<List<Sprite>>();
    public List<BuyButton> buyButtons = new List<BuyButton>();
    public Text tip;

    /// <summary>
    /// The button whose first chosen id is read by BuyWear, BuyWearKey and SetWear. SetItemToButton
    /// sets it.
    /// </summary>
    public BuyButton currentBuyButton;

    public GameController GC;

    public GameObject swipeObj;
    public GameObject errorWindow;
    public GameObject slotWindow;

    public GameObject swipeLeft;
    public GameObject swipeRight;
    public Button[] UpDownButtons;
    public Button ConfirmBuy;
    public Button ConfirmWear;
    public Button buyItem;
    public Button infoItem;

    public List<Image> slotLock;
    public List<SpriteRenderer> playerWear;

    /// <summary>
    /// Maps a wear type key from 1 to 5 to its sprite list. SetWearDictionary fills it.
    /// </summary>
    public Dictionary<int, List<Sprite>> allWears = new Dictionary<int, List<Sprite>>();
    public List<ShopItem> items;
    public List<BonusSlot> slots;

    //Wears
    public List<Sprite> hats;
    public List<Sprite> heads;
    public List<Sprite> collars;
    public List<Sprite> shoes;
    public List<Sprite> masks;
    public List<Sprite> setHeads;
    public List<Sprite> setShoes;
    public List<Sprite> setCollars;

    public GameObject tabButtons;
    public Vector2 tapPosition;
    
    /// <summary>
    /// Catalogue cursor: the position in the current tab's filtered list of the next wear to show.
    /// After a page is drawn it points just past that page, and the paging arithmetic in NextWears
    /// and BoughtCheck depends on that.
    /// </summary>
    public int currentIndex;
    /// <summary>
    /// Preview index passed to EnableWear. It counts only the previews that received a wear on the
    /// current page.
    /// </summary>
    public int currentItem;

    private ShopController.SlotsCount _slotsCount;

    /// <summary>
    /// Set by EnableItems(false) while the slot window is open, so Update ignores swipes.
    /// </summary>
    bool _block_swipe;


    /// <summary>
    /// Bonus slot counts split from the server's total. The field name is used as it stands
    /// throughout.
    /// </summary>
    public struct SlotsCount {
        public int legengary;
        public int specific;
    }

    public int legendaryCount {
        get
        {
            return _slotsCount.legengary;
        }
    }

    public int specificCount {
        get
        {
            return _slotsCount.specific;
        }
    }

    /// <summary>
    /// Splits the server's slot total, and negative totals are ignored. Totals up to 2 become all
    /// specific slots. From 3 on, specific stays at 3 and the rest count as legendary: 5 gives
    /// specific 3 and legendary 2, and 3 gives specific 3 and legendary 0.
    /// </summary>
    public int slotsCount {
        set
        {
            if(value < 0)
            {
                return;
            }

            if(value > 2)
            {
                _slotsCount.legengary = value - 3;
                _slotsCount.specific = 3;
            } else
            {
                _slotsCount.legengary = 0;
                _slotsCount.specific = value;
            }
        }
    }

    public MenuButton currentButton;
    public Button buySlotButton;

    /// <summary>
    /// Server base address taken from SingInManager. Send puts it in front of every request path.
    /// </summary>
    private string _url
    {
        get
        {
            return SingInManager.url;
        }
    }

    /// <summary>
    /// Editor context action that collects every catalogue wear whose type equals searchType into
    /// foundWears for inspection.
    /// </summary>
    [ContextMenu("FindWears")]
    public void Search()
    {
        foundWears = wears.FindAll(o => o.type == searchType);
    }

    public List<Wear> wears;

    [ContextMenu("AddToJSON")]
    public void ToJson()
    {
        StartCoroutine(ToJsonCor());
    }

    /// <summary>
    /// Editor context action: each bonus wear is flagged legendary and gets a non-legendary copy
    /// appended to wears. The bonus list is taken before the loop, so the copies are not visited
    /// again. Only the fields set below are copied.
    /// </summary>
    [ContextMenu("SetParameters")]
    public void SetParameters()
    {
        List<Wear> bonuses = wears.FindAll(w => w.isBonus == true);
        int amount = wears.Count;
        foreach(Wear wr in bonuses)
        {
            wears.Find(w => w == wr).isLegendary = true;
            Wear w = new Wear();
            w.type = wr.type;
            // Computed from the list as it grows. With 10 wears and 2 bonuses, the copies get ids
            // 11 and then 12.
            w.id = wears.Count + 1;
            w.costumeId = 0;
            w.Sprite = wr.Sprite;
            w.price = wr.price;
            w.isLegendary = false;
            w.isBonus = true;
            w.bonusId = wr.bonusId;
            w.BonusType = wr.BonusType;
            wears.Add(w);
        }
    }

    public static ShopController instance;

    /// <summary>
    /// The first ShopController to wake becomes the static instance. Any later one is left running
    /// but never replaces it.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Returns the index-th standalone wear of a type, with costume pieces (costumeId above zero)
    /// excluded. An index past the end makes the indexing throw, and the catch turns that into
    /// null, as it does for any other exception.
    /// </summary>
    public Wear FindWearByType(int type, int index)
    {
        try
        {
           return index <= wears.FindAll(wear => wear.type == type && wear.costumeId <= 0).Count ? wears.FindAll(wear => wear.type == type && wear.costumeId <= 0)[index] : null;
        }
        catch
        {
            return null;
        }
    }

    public List<Wear> FindWearsByType(int type)
    {
        return wears.FindAll(wear => wear.type == type && wear.costumeId <= 0);
    }

    public Wear FindWearById(int id)
    {
        return wears.Find(wear => wear.id == id);
    }

    public int FindWearIndex(Wear item)
    {
        return wears.FindIndex(wear => wear.id == item.id);
    }

    public Wear FindByCostumeIdAndType(int costumeId, int type)
    {
        return wears.Find(wear => wear.costumeId == costumeId && wear.type == type);
    }

    /// <summary>
    /// Returns the index-th bonus whose legendary flag matches, or null once index goes past the
    /// end of that filtered list.
    /// </summary>
    public Wear FindBonus(int index, bool legendary)
    {
        return index <= wears.FindAll(wear => wear.isLegendary == legendary && wear.isBonus).Count - 1 ? wears.FindAll(wear => wear.isLegendary == legendary && wear.isBonus)[index] : null;
    }

    /// <summary>
    /// Unlike FindBonus, this also requires a positive bonusId, so its count, used for rightEnded
    /// in NextWears, can be smaller than the list FindBonus pages through.
    /// </summary>
    public List<Wear> FindAllBonuses(bool legendary)
    {
        return wears.FindAll(wear => wear.isLegendary == legendary && wear.isBonus && wear.bonusId > 0);
    }

    /// <summary>
    /// Puts the scrolling menu back at origPos, which is the top, and matches the two scroll button
    /// states to that position.
    /// </summary>
    public void GoMenuUp()
    {
        swipeObj.GetComponent<RectTransform>().anchoredPosition = origPos;
        UpDownButtons[0].interactable = false;
        UpDownButtons[1].interactable = true;
    }

    /// <summary>
    /// Closes the item info window whenever the shop is disabled, so it is not still open when the
    /// shop is next shown.
    /// </summary>
    void OnDisable()
    {
        infoWindow.gameObject.SetActive(false);
    }

    //wearTypes - 1:Голова 2:Шапка 3:Воротник 4:Обувь 5:Маска

    public void SetSets()
    {
        // List.Add does not check for duplicates, so calling this again adds the same three lists
        // again.
        sets.Add(setHeads);
        sets.Add(setCollars);
        sets.Add(setShoes);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this can run only once for each dictionary.
    /// </summary>
    public void SetWearDictionary()
    {
        allWears.Add(1, heads);
        allWears.Add(2, hats);
        allWears.Add(3, collars);
        allWears.Add(4, shoes);
        allWears.Add(5, masks);
    }

    public void BuySlot()
    {
        // The state has to be set before sending, because ParceJson reads it to handle the reply
        // as a slot purchase.
        state = ShopController.State.BuySlot;
        string url = "/buyslot?token=" + PlayerPrefs.GetString("token");
        Send(url);
    }

    public void UpdateSlots()
    {
        // A slot can be bought while fewer than 3 legendary slots exist. The price label is fixed
        // text.
        buySlotButton.interactable = legendaryCount < 3 ? true : false;
        buySlotButton.GetComponentInChildren<Text>().text = "1000";
        
        // Locks every slot first, then unlocks the first specificCount (at most 3), so slots needs
        // at least that many entries.
        foreach (BonusSlot s in slots)
        {
            s.SetLockState(true);
        }

        for (int i = 0; i < specificCount; i++)
        {
            slots[i].SetLockState(false);
        }

        
    }

    /// <summary>
    /// Redraws the base body on every preview from what the player wears, before a page layers the
    /// shown wear on top. It expects GC.playerWears to hold a type 2 and a type 5 wear, and each
    /// preview to have slots 1 through 5.
    /// </summary>
    public void UpdateShopsItem()
    {
        // When the worn type 2 wear belongs to a costume, its hair is taken from the default type
        // 2 catalogue wear instead.
        Wear hairWear = GC.playerWears.Find(o => o.type == 2).costumeId > 0 ? wears.Find(o => o.type == 2 && o.isDefault) : GC.playerWears.Find(o => o.type == 2);
        Wear footWear = GC.playerWears.Find(o => o.type == 5);
        foreach (ShopItem s in items)
        {
            print(FindWearsByType(2).Find(wr => wr.isDefault == true).id);
            // No costume piece is worn, so each slot from 1 to 5 shows the sprite of the worn
            // catalogue wear of that type. A type with nothing worn makes Find return null, and
            // the catch hides that slot.
            if(wears.Find(o => o.costumeId > 0 && o.isWearing) == null)
            {
                for (int i = 1; i < 6; i++)
                {
                    try
                    {
                        s.slots[i].sprite = wears.Find(o => o.type == i && o.isWearing).Sprite;
                        s.slots[i].enabled = s.slots[i].sprite == null ? false : true;
                    }
                    catch
                    {
                        s.slots[i].enabled = false;
                    }
                }
            } else
            {
                // A costume is worn, so the previews fall back to the default wear of each type. A
                // type whose first standalone wear is not the default shows nothing.
                for (int i = 1; i < 6; i++)
                {
                    s.slots[i].sprite = FindWearByType(i, 0).isDefault ? FindWearByType(i, 0).Sprite : null;
                    s.slots[i].enabled = s.slots[i].sprite == null ? false : true;
                }
            }
            // Slots 1 and 3 are always hidden here. The page code fills in the slot of the tab's
            // type afterwards.
            s.foot.enabled = !footWear.hideLeg;
            s.slots[1].enabled = false;
            if (hairWear.hair != null)
            {
                s.hair.sprite = hairWear.hair;
                s.hair.enabled = true;
            } else
            {
                s.hair.enabled = false;
            }
            s.slots[3].enabled = false;
        }
    }

    /// <summary>
    /// Shows the hat overlay only for type 1 and the mask overlay only for type 3. Hair is hidden
    /// when the wear hides it or when it is a type 2 wear without a hair sprite.
    /// </summary>
    public void EnableWear(Wear wear, int index)
    {
        items[index].hat.enabled = wear.type == 1 ? true : false;
        items[index].mask.enabled = wear.type == 3 ? true : false;
        items[index].hair.enabled = wear.hideHair || (wear.type == 2 && wear.hair == null) ? false : true;
        
    }
    

    /// <summary>
    /// Switches between the item previews and the slot window: true shows the previews, tip,
    /// buttons and arrows and allows swipes, false shows only the slot window. The tab buttons are
    /// always hidden here, and SetCurrentTabItems turns them back on for the bonus tab.
    /// </summary>
    public void EnableItems(bool enable)
    {
        foreach (ShopItem item in items)
        {
            item.gameObject.SetActive(enable);
            item.bought.enabled = enable;
            item.weared.enabled = enable;
        }
        tip.gameObject.SetActive(enable);
        slotWindow.SetActive(!enable);
        buyItem.gameObject.SetActive(enable);
        infoItem.gameObject.SetActive(enable);
        swipeLeft.SetActive(enable);
        swipeRight.SetActive(enable);
        _block_swipe = !enable;
        tabButtons.SetActive(false);
    }

    /// <summary>
    /// Opens a tab and draws its first page. wearType 6 is the bonus tab. The button's costumeId
    /// picks costume mode when above zero. The page ends on currentIndex just past the last shown
    /// wear, ready for NextWears, and rightEnded is cleared whatever the list length.
    /// </summary>
    public void SetCurrentTabItems(MenuButton button)
    {
        EnableItems(true);
        tabButtons.SetActive(button.wearType == 6);
        tip.gameObject.SetActive(button.wearType == 6 ? false : true);
        foreach (BuyButton b in buyButtons)
        {
            b.choosedItems.Clear();
        }
        leftEnded = true;
        rightEnded = false;
        swipeLeft.SetActive(!leftEnded);
        swipeRight.SetActive(!rightEnded);
        currentItem = 0;
        currentIndex = 0;
        currentButton = button;
        // First pass: sets each preview's slot visibility and bought or worn marks, using a cursor
        // that runs from 0. The last slot of each preview is left untouched. The cursor is reset
        // after the pass so the second pass draws the same wears.
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < items[i].slots.Count - 1; j++)
            {
                items[i].slots[j].enabled = button.wearType == 6 ? false : true;
            }
            if (currentButton.wearType != 6)
            {
                items[i].bonusPlace.SetActive(currentButton.wearType == 6 ? true : false);

                items[i].bought.enabled = FindWearByType(currentButton.wearType, currentIndex).bought ? true : false;
                items[i].weared.enabled = FindWearByType(currentButton.wearType, currentIndex).isWearing ? true : false;
                items[i].foot.enabled = FindWearByType(currentButton.wearType, 0).isBonus ? false : true;
               items[i].itemCount.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                items[i].bonusPlace.SetActive(currentButton.wearType == 6 ? true : false);
                items[i].bought.enabled = FindBonus(currentIndex, currentButton.legendary).bought ? true : false;
                items[i].weared.enabled = FindBonus(currentIndex, currentButton.legendary).isWearing ? true : false;
                items[i].foot.enabled = FindBonus(currentIndex, currentButton.legendary).isBonus ? false : true;
                items[i].count = FindBonus(currentIndex, currentButton.legendary).amount;
                items[i].itemCount.transform.parent.gameObject.SetActive(true);
            }
            currentIndex++;
        }
        currentIndex = 0;
        // The branch depends on whether the first standalone wear of this type is a bonus, not on
        // the wearType of 6 itself.
        if(FindWearByType(button.wearType, 0).isBonus == false)
        {
            UpdateShopsItem();
            for (int i = 0; i < items.Count; i++)
            {
                // Standalone mode: preview i shows the i-th standalone wear of the tab's type, and
                // its buy button gets that one id.
                if (button.costumeId == 0)
                {
                    items[i].slots[button.wearType].sprite = FindWearByType(button.wearType, currentIndex).Sprite;
                    buyButtons[i].choosedItems.Add(FindWearByType(button.wearType, currentIndex).id);
                    if (FindWearByType(button.wearType, currentIndex).hair != null && items[i].hair.sprite != null)
                    {
                        items[i].hair.sprite = FindWearByType(button.wearType, currentIndex).hair;
                    }
                    items[i].foot.enabled = FindWearByType(button.wearType, currentIndex).hideLeg ? false : true;
                    items[i].label.text = FindWearByType(button.wearType, currentIndex).label_ru;
                    items[i].bought.enabled = FindWearByType(button.wearType, currentIndex).bought ? true : false;
                    items[i].weared.enabled = FindWearByType(button.wearType, currentIndex).isWearing ? true : false;
                    items[i].labelObject.SetActive(true);
                    EnableWear(FindWearByType(button.wearType, currentIndex), currentIndex);

                    currentIndex++;
                }
                else
                {
                    // Costume mode: the costume id is the tab's base costumeId plus the cursor,
                    // and the pieces of types wearType, wearType+2 and wearType+3 are drawn. For
                    // base 100 and wearType 1, preview 0 shows costume 100's pieces of types 1, 3
                    // and 4. The first id added is the wearType piece, which is the one
                    // SetItemToButton and BuyWear read.
                    items[i].slots[button.wearType].sprite = FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType).Sprite;
                    items[i].slots[button.wearType + 2].sprite = FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType + 2).Sprite;
                    items[i].slots[button.wearType + 3].sprite = FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType + 3).Sprite;
                    buyButtons[i].choosedItems.Add(FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType).id);
                    buyButtons[i].choosedItems.Add(FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType + 2).id);
                    buyButtons[i].choosedItems.Add(FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType + 3).id);
                    items[i].hair.enabled = false;
                    items[i].label.text = FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType).label_ru;
                    items[i].bought.enabled = FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType).bought ? true : false;
                    items[i].weared.enabled = FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType).isWearing ? true : false;
                    items[i].labelObject.SetActive(true);
                    EnableWear(FindByCostumeIdAndType(button.costumeId + currentIndex, button.wearType), currentIndex);

                    currentIndex++;
                }

            }
        } else
        {

            // Bonus mode: preview i shows the i-th bonus with the tab's legendary flag, drawn into
            // the slot of the tab's type.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].bonusPlace.SetActive(true);
                items[i].slots[button.wearType].sprite = FindBonus(currentIndex, button.legendary).Sprite;
                items[i].label.text = FindBonus(currentIndex, button.legendary).label_ru;
                items[i].labelObject.SetActive(true);
                items[i].slots[button.wearType].enabled = true;
                buyButtons[i].choosedItems.Add(FindBonus(currentIndex, button.legendary).id);
                currentIndex++;
            }
        }
        // The second buy button starts out selected, so it must have received at least one id
        // above.
        SetItemToButton(buyButtons[1]);
    }

    /// <summary>
    /// Draws the next page when side is 1 and the previous page when side is -1, then updates the
    /// arrows and the selection. Slots with no wear behind them are blanked and their buy buttons
    /// disabled, but the cursor still advances so that each page moves the cursor by the number of
    /// previews.
    /// </summary>
    public void NextWears(int side)
    {
        if (currentButton.wearType != 6)
        {
            foreach (BuyButton b in buyButtons)
            {
                b.choosedItems.Clear();
            }
            print(FindWearsByType(currentButton.wearType).Count);
            UpdateShopsItem();
            if (side == -1)
            {
                // Steps back past the page just shown and the one before it. With three previews
                // and a cursor at 6 after showing 3 to 5, this gives 0, and the page redraws 0 to
                // 2.
                currentIndex -= 6;
            }
            currentItem = 0;
            for (int i = 0; i <= items.Count - 1; i++)
            {
                if (currentButton.costumeId == 0)
                {
                    if (FindWearByType(currentButton.wearType, currentIndex) != null)
                    {
                        buyButtons[i].GetComponent<Button>().interactable = true;
                        items[i].slots[currentButton.wearType].sprite = FindWearByType(currentButton.wearType, currentIndex).Sprite;
                        buyButtons[i].choosedItems.Add(FindWearByType(currentButton.wearType, currentIndex).id);
                        // Whenever the wear carries a hair sprite, it replaces the preview hair.
                        // Otherwise the hair is hidden.
                        if ((FindWearByType(currentButton.wearType, currentIndex).hair != null && items[i].hair.sprite != null) || (FindWearByType(currentButton.wearType, currentIndex).hair != null))
                        {
                            items[i].hair.sprite = FindWearByType(currentButton.wearType, currentIndex).hair;
                        }
                        else
                        {
                            items[i].hair.enabled = false;
                        }
                        items[i].foot.enabled = FindWearByType(currentButton.wearType, currentIndex).hideLeg ? false : true;
                        items[i].label.text = FindWearByType(currentButton.wearType, currentIndex).label_ru;
                        items[i].bought.enabled = FindWearByType(currentButton.wearType, currentIndex).bought ? true : false;
                        items[i].weared.enabled = FindWearByType(currentButton.wearType, currentIndex).isWearing ? true : false;
                        items[i].labelObject.SetActive(true);
                        EnableWear(FindWearByType(currentButton.wearType, currentIndex), currentItem);
                        
                        currentIndex++;
                        currentItem++;
                    }
                    else
                    {
                        // Past the end of the list: everything on this preview is cleared and its
                        // buy button disabled.
                        items[i].foot.enabled = false;
                        for (int j = 0; j < items[i].slots.Count; j++)
                        {
                            items[i].slots[j].enabled = false;
                            items[i].label.text = string.Empty;
                            items[i].bought.enabled = false;
                            buyButtons[i].GetComponent<Button>().interactable = false;
                            items[i].labelObject.SetActive(false);
                        }
                        currentIndex++;
                    }
                }
                else
                {
                    // Costume paging: it goes by whether a piece of the tab's type exists for the
                    // costume id, then draws that costume's three pieces the same way
                    // SetCurrentTabItems does.
                    if (FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType) != null)
                    {
                        items[i].slots[currentButton.wearType].sprite = FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType).Sprite;
                        items[i].slots[currentButton.wearType + 2].sprite = FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType + 2).Sprite;
                        items[i].slots[currentButton.wearType + 3].sprite = FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType + 3).Sprite;
                        buyButtons[i].choosedItems.Add(FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType).id);
                        buyButtons[i].choosedItems.Add(FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType + 2).id);
                        buyButtons[i].choosedItems.Add(FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType + 3).id);
                        items[i].hair.enabled = false;
                        EnableWear(FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType), currentItem);
                        items[i].label.text = FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType).label_ru;
                        items[i].bought.enabled = FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType).bought ? true : false;
                        items[i].weared.enabled = FindByCostumeIdAndType(currentButton.costumeId + currentIndex, currentButton.wearType).isWearing ? true : false;
                        items[i].labelObject.SetActive(true);
                        currentItem++;
                        currentIndex++;
                    }
                    else
                    {
                        items[i].foot.enabled = false;
                        for (int j = 0; j < items[i].slots.Count; j++)
                        {
                            items[i].slots[j].enabled = false;
                            items[i].label.text = string.Empty;
                            items[i].bought.enabled = false;
                            buyButtons[i].GetComponent<Button>().interactable = false;
                            items[i].labelObject.SetActive(false);
                        }
                        currentIndex++;
                    }
                }
            }
            
        }
        else
        {
            foreach (ShopItem item in items)
            {
                item.bonusPlace.SetActive(true);
            }
            foreach (BuyButton b in buyButtons)
            {
                b.choosedItems.Clear();
            }
            if (side == -1)
            {
                currentIndex -= 6;
            }
            for (int i = 0; i <= items.Count - 1; i++)
            {
                Wear w = FindBonus(currentIndex, currentButton.legendary);
                if (w != null)
                {
                    buyButtons[i].GetComponent<Button>().interactable = true;
                    items[i].bonus.sprite = FindBonus(currentIndex, currentButton.legendary).Sprite;
                    items[i].label.text = FindBonus(currentIndex, currentButton.legendary).label_ru;
                    items[i].labelObject.SetActive(true);
                    buyButtons[i].choosedItems.Add(FindBonus(currentIndex, currentButton.legendary).id);
                    items[i].bought.enabled = FindBonus(currentIndex, currentButton.legendary).bought ? true : false;
                    items[i].weared.enabled = FindBonus(currentIndex, currentButton.legendary).isWearing ? true : false;
                    items[i].count = FindBonus(currentIndex, currentButton.legendary).amount;
                    items[i].itemCount.transform.parent.gameObject.SetActive(true);
                    currentIndex++;
                }
                else
                {
                    items[i].itemCount.transform.parent.gameObject.SetActive(false);
                    items[i].bonusPlace.SetActive(false);
                    items[i].label.text = string.Empty;
                    buyButtons[i].GetComponent<Button>().interactable = false;
                    currentIndex++;
                    items[i].labelObject.SetActive(false);
                }
            }
        }
        // The page is the first when the cursor is at 3 or less, which with three previews means
        // the page that started at 0. It is the last when the cursor has passed the final index of
        // the type's standalone wears, or of the tab's bonuses that have a positive bonusId.
        leftEnded = currentIndex > 3 ? false : true;
        if(currentButton.wearType != 6)
        {
            rightEnded = currentIndex > FindWearsByType(currentButton.wearType).Count - 1 ? true : false;
        } else
        {
            rightEnded = currentIndex > FindAllBonuses(currentButton.legendary).Count - 1 ? true : false;
        }
        swipeLeft.SetActive(!leftEnded);
        swipeRight.SetActive(!rightEnded);
        // Selects the second buy button when it got an item on this page, otherwise falls back to
        // the first.
        if (buyButtons[1].choosedItems.Count < 1)
        {
            SetItemToButton(buyButtons[0]);
        }
        else
        {
            SetItemToButton(buyButtons[1]);
        }
    }

    /// <summary>
    /// Scrolls the menu by 96 units per step along y. The sign of index gives the direction. The up
    /// button turns off at y of -160 or below, and the down button at 170 or above.
    /// </summary>
    public void MoveSwipeObj(int index)
    {
        swipeObj.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 96 * index);
        print(swipeObj.GetComponent<RectTransform>().anchoredPosition);
        if (swipeObj.GetComponent<RectTransform>().anchoredPosition.y <= -160)
        {
            UpDownButtons[0].interactable = false;
        }
        else
        {
            UpDownButtons[0].interactable = true;
        }
        if (swipeObj.GetComponent<RectTransform>().anchoredPosition.y >= 170)
        {
            UpDownButtons[1].interactable = false;
        }
        else
        {
            UpDownButtons[1].interactable = true;
        }
    }


    /// <summary>
    /// Fades an image in: alpha starts at 0 and grows by the frame time, with a wait of a third of
    /// a frame between steps, until it exceeds 1.
    /// </summary>
    IEnumerator Wanish(Image item)
     {
        item.color = new Color(1, 1, 1, 0);
        float a = 0;
        while (item.color.a <= 1)
        {
            a += Time.deltaTime;
            item.color = new Color(1, 1, 1, a);
            yield return new WaitForSeconds(Time.deltaTime / 3);
        }
    }


    /// <summary>
    /// Top position of the scrolling menu that GoMenuUp returns to.
    /// </summary>
    public Vector2 origPos;

    /// <summary>
    /// Highlight moved next to the selected buy button by SetItemToButton.
    /// </summary>
    public GameObject itemLight;


    /// <summary>
    /// Turns a press and release more than 50 pixels apart into paging. Only the sign of the
    /// horizontal difference picks the direction, so any drag longer than 50 with some sideways
    /// movement turns the page. A drag to the left goes forward unless rightEnded, and a drag to
    /// the right goes back unless leftEnded.
    /// </summary>
    void Update()
    {
        if (_block_swipe)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            tapPosition = Input.mousePosition;
        }
        Vector2 touchPos = new Vector2(0, 0);
        if (Input.GetMouseButtonUp(0))
        {
            touchPos = Input.mousePosition;
            if(Vector2.Distance(tapPosition, touchPos) > 50)
            {
                if (!rightEnded && tapPosition.x > touchPos.x)
                {
                    print(Vector2.Distance(tapPosition, touchPos));
                    NextWears(1);
                }
                else if (!leftEnded && tapPosition.x < touchPos.x)
                {
                    NextWears(-1);
                }
            }
        }

    }

    /// <summary>
    /// Selects a buy button and binds the main action button to what its first chosen wear allows.
    /// The button must hold at least one id that exists in wears.
    /// </summary>
    public void SetItemToButton(BuyButton button)
    {
        currentBuyButton = button;

        Wear wear = FindWearById(button.choosedItems[0]);
        // Places the highlight 0.8 units left of the button, keeping its y. The two-argument
        // Vector3 sets z to 0.
        itemLight.transform.position = new Vector3(button.transform.position.x - 0.8f, itemLight.transform.position.y);
        // Stays true only if every required item is bought and the player's rank reaches req_rank.
        bool w = true;
        for (int i = 0; i < wear.req_items.Count; i++)
        {
            Wear needWear = FindWearById(wear.req_items[i]);
            if (!needWear.bought)
            {
                w = false;
            }
        }
        if(wear.req_rank > UIController.instance.rank)
        {
            w = false;
        }

        // There are three outcomes. A bought wear that is not a bonus gets the equip action. Any
        // bonus, or an unbought wear whose requirements are met, gets the purchase action.
        // Anything else opens the info window. Listeners are cleared each time so only one action
        // stays bound.
        if(wear.bought && !wear.isBonus)
        {
            buyItem.onClick.RemoveAllListeners();
            buyItem.onClick.AddListener(SetWear);
            buyItem.GetComponentInChildren<Text>().text = LocManager.GetLoc(58);
        } else if ((!wear.bought && w) || wear.isBonus) 
        {
            buyItem.onClick.RemoveAllListeners();
            buyItem.onClick.AddListener(BuyWear);
            buyItem.GetComponentInChildren<Text>().text = LocManager.GetLoc(60);
        }
        else 
        {
            buyItem.onClick.RemoveAllListeners();
            buyItem.onClick.AddListener(infoWindow.Init);
            buyItem.GetComponentInChildren<Text>().text = LocManager.GetLoc(61);
        }
    }

    /// <summary>
    /// Shows the wait screen for the whole request and hides it once the reply arrives. A non-empty
    /// reply goes to ParceJson, and then the callback runs. It runs for error replies too, because
    /// ParceJson reports those without throwing. Only a NullReferenceException is caught, and it is
    /// logged.
    /// </summary>
    private IEnumerator SendCor(string url, Action action = null)
    {
        UIcontroller.GetComponent<SingInManager>().waitScreen.SetActive(true);
        WWW www = new WWW(url);
        yield return www;
        while (!www.isDone)
        {
            yield return null;
        }

        string s = www.text;
        UIcontroller.GetComponent<SingInManager>().waitScreen.SetActive(false);
        if (!string.IsNullOrEmpty(s))
        {
            try
            {
                ParceJson(s);
                if(action != null)
                {
                    action();
                }
            }
            catch (NullReferenceException error)
            {
                Debug.Log(error.Message);
            }
        }
    }

    /// <summary>
    /// Puts the server base address in front of the request path and logs the full address before
    /// starting the request.
    /// </summary>
    public void Send(string url, Action action = null)
    {
        string urlForSend = _url + url;
        Debug.Log(urlForSend);
        StartCoroutine(SendCor(urlForSend, action));
    }

    /// <summary>
    /// Handles a reply in the ServerAnswer format, where success is compared as the string "true".
    /// A slot purchase updates the slot counts and money. Any other successful reply is stored on
    /// SingInManager, refreshes the stats and redraws the current page. A failure shows errortext
    /// in the exception window. Either way, state ends as Buy.
    /// </summary>
    private void ParceJson(string json)
    {
        Debug.Log(json);
        try
        {
            
            var parsed = JsonUtility.FromJson<SingInManager.ServerAnswer>(json);


            if (parsed.response.success == "true")
            {
                switch(state)
                {
                    case State.BuySlot:
                        // The slot counts must be updated before UpdateSlots, which reads them to
                        // unlock slots.
                        slotsCount = parsed.response.data.slots;
                        UpdateSlots();
                        UIcontroller.money = parsed.response.data.money;
                        state = State.Buy;
                        break;
                    default:
                        UIcontroller.GetComponent<SingInManager>().serverAnswer = parsed;
                        UIcontroller.UpdateStats(false);
                        // Redraws the current page to show new bought or worn marks. Any failure
                        // in the redraw is ignored.
                        try
                        {
                            BoughtCheck();
                        }
                        catch
                        {
                        }
                        break;
                }
                
            }
            else
            {
                // Reset here as well, so a failed slot purchase does not leave later replies
                // handled as slot purchases.
                state = State.Buy;
                UIcontroller.GetComponent<UIController>().exeption.GetComponent<ExeptionWindow>().exeptionText.text = parsed.response.errortext;
                UIcontroller.GetComponent<UIController>().exeption.GetComponent<Animator>().SetTrigger("Show");
            }
        }
        catch (NullReferenceException error)
        {
            Debug.Log(error.Message);
        }

    }

    void CheckWear()
    {

    }

    /// <summary>
    /// Sends a purchase of the selected button's first id. For a costume, that is its wearType
    /// piece.
    /// </summary>
    public void BuyWear()
    {
        Send("/buyitem?token=" + PlayerPrefs.GetString("token") + "&item_id=" + FindWearById(currentBuyButton.choosedItems[0]).id);
    }

    /// <summary>
    /// Purchase that spends a key. It stops with a localized error when the player has no keys.
    /// </summary>
    public void BuyWearKey()
    {
        if(UIController.instance.keys_count < 1)
        {
            UIController.callError(LocManager.GetLoc(72));
            return;
        }

        Send("/buyitem?token=" + PlayerPrefs.GetString("token") + "&item_id=" + FindWearById(currentBuyButton.choosedItems[0]).id + "&key=true");
    }

    public void DonateBuyWear()
    {
    }

    /// <summary>
    /// Equips the selected wear on the player and tells the server. For non-bonus wears,
    /// GC.playerWears is rebuilt and the isWearing flags across the catalogue are made to match it.
    /// For bonuses, GC.bonuses is updated within specificCount. It ends by redrawing the page.
    /// </summary>
    public void SetWear()
    {
        if (!FindWearById(currentBuyButton.choosedItems[0]).isBonus)
        {
            if (FindWearById(currentBuyButton.choosedItems[0]).costumeId < 1)
            {
                // A costume is worn, so it is first replaced with the default standalone wear of
                // each type from 1 to 5 before the single piece goes on.
                if (GC.playerWears[0].costumeId > 0)
                {
                    GC.playerWears.Clear();
                    for (int i = 1; i < 6; i++)
                    {
                        Wear w = FindWearByType(i, 0).isDefault ? FindWearByType(i, 0) : null;
                        if (w != null)
                        {
                            GC.playerWears.Add(w);
                        }
                    }
                }
                // A hat and a type 3 wear with hideHat cannot be worn together. Whichever goes on
                // takes the other off.
                if (FindWearById(currentBuyButton.choosedItems[0]).type == 1)
                {
                    if (GC.playerWears.Find(wr => wr.type == 3 && wr.hideHat) != null)
                    {
                        GC.playerWears.Remove(GC.playerWears.Find(wr => wr.type == 3));
                    }
                }
                if(FindWearById(currentBuyButton.choosedItems[0]).type == 3 && FindWearById(currentBuyButton.choosedItems[0]).hideHat)
                {
                    if (GC.playerWears.Find(wr => wr.type == 1) != null)
                    {
                        GC.playerWears.Remove(GC.playerWears.Find(wr => wr.type == 1));
                    }
                }
                // Swaps out the worn wear of the same type, if there is one, for the new one.
                GC.playerWears.Remove(GC.playerWears.Find(wr => wr.type == FindWearById(currentBuyButton.choosedItems[0]).type));
                GC.playerWears.Add(FindWearById(currentBuyButton.choosedItems[0]));
                FindWearById(currentBuyButton.choosedItems[0]).isWearing = true;
                GC.SetWears();
            }
            else
            {
                // A costume replaces everything worn with all its chosen pieces.
                GC.playerWears.Clear();
                for (int i = 0; i < currentBuyButton.choosedItems.Count; i++)
                {
                    GC.playerWears.Add(FindWearById(currentBuyButton.choosedItems[i]));
                    FindWearById(currentBuyButton.choosedItems[i]).isWearing = true;
                }
                GC.SetWears();
            }
            // Clears isWearing on every catalogue wear that is no longer in playerWears, so the
            // flags match what is worn.
            foreach (Wear wr in wears.FindAll(wr => wr.isWearing == true))
            {
                if (GC.playerWears.Find(w => w.id == wr.id) == null)
                {
                    wr.isWearing = false;
                }
            }
            // Builds the id list with a trailing comma, for example 3,7,12, for the server.
            string items = string.Empty;
            foreach (Wear itm in GC.playerWears)
            {
                items += itm.id + ",";
            }
            Send("/wearedWears?token=" + PlayerPrefs.GetString("token") + "&itemsId=" + items);
        } else
        {
            // List<int>.Find returns 0 when nothing matches, so 0 means this bonus is not
            // equipped. An already equipped bonus is left as it is. Below specificCount the bonus
            // is appended.
            if(GC.bonuses.Count < specificCount)
            {
                int wornId = GC.bonuses.Find(bn => bn == FindWearById(currentBuyButton.choosedItems[0]).id);
                if(wornId == 0)
                {
                    GC.bonuses.Add(FindWearById(currentBuyButton.choosedItems[0]).id);
                    FindWearById(currentBuyButton.choosedItems[0]).isWearing = true;
                }
            } else
            {
                // When full, the oldest bonus is dropped. With 3 slots holding 4, 9 and 15,
                // equipping 20 leaves 9, 15 and 20, and 4 is no longer marked worn.
                int wornId = GC.bonuses.Find(bn => bn == FindWearById(currentBuyButton.choosedItems[0]).id);
                if (wornId == 0)
                {
                    FindWearById(GC.bonuses[0]).isWearing = false;
                    GC.bonuses.RemoveAt(0);
                    GC.bonuses.Add(FindWearById(currentBuyButton.choosedItems[0]).id);
                    FindWearById(currentBuyButton.choosedItems[0]).isWearing = true;
                }
            }
            string items = string.Empty;
            foreach (int itm in GC.bonuses)
            {
                items += itm + ",";
            }
            Send("/wearedBonuses?token=" + PlayerPrefs.GetString("token") + "&itemsId=" + items);
            UIcontroller.UpdateArenaSlots();
        }
        // Redraws the page at once to show the new worn mark. The server reply later redraws it
        // again through ParceJson.
        BoughtCheck();
    }

    /// <summary>
    /// Redraws the page being shown. With three previews, a cursor at 6 after showing 3 to 5 goes
    /// back to 3, and NextWears(1) draws 3 to 5 again.
    /// </summary>
    public void BoughtCheck()
    {
        currentIndex -= 3;
        NextWears(1);
    }

    /// <summary>
    /// Writes the whole catalogue as JSON through the wrs holder. The work finishes before the
    /// single yield.
    /// </summary>
    IEnumerator ToJsonCor()
    {
        wrs.wears = wears;
        var json = JsonUtility.ToJson(wrs);
        SaveData(json);

        yield return null;
    }

    /// <summary>
    /// Overwrites the file at a fixed local path each time it is called.
    /// </summary>
    public void SaveData(string json)
    {
        string path = "C:/work/Data.json";
        File.WriteAllText(path, json);
    }
    public ListHolder wrs;

    /// <summary>
    /// Tells ParceJson how to handle a reply. Buy is the default value and the general path.
    /// </summary>
    enum State
    {
        Buy,
        Wear,
        BuySlot
    }

    /// <summary>
    /// Set to BuySlot only by BuySlot, and set back to Buy by ParceJson.
    /// </summary>
    private State state;

    public string msg;
    /// <summary>
    /// Set by SetCurrentTabItems and NextWears. They hide the swipe arrows and stop Update from
    /// paging past either end.
    /// </summary>
    public bool leftEnded;
    public bool rightEnded;
    public Text confirmText;
}

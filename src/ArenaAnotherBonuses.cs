/*
 * Builds a pooled list of bonus rows under content, showing either the legendary or the ordinary
 * bonuses from the shop's wear list, and tracks which bonuses the player has selected. OnEnable
 * loads the selections from shop.GC.bonuses, reuses the existing child rows, creates more through
 * AddRows, then initialises the rows and orders them by id. ReInit and OnDisable return shown rows
 * to the inactive pool. TryAddBonus enforces slot limits, Refresh redraws selection marks and
 * saves the ids to PlayerPrefs, and ConfirmSet sends the ordered list through the shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaAnotherBonuses : MonoBehaviour
{
    public Transform content;
    public ShopController shop;

    public GameObject bonusPrefab;
    /// <summary>
    /// Rows currently shown; _deactiveBonuses holds hidden pooled rows that can be reused through
    /// Init.
    /// </summary>
    List<ArenaBonus> _activeBonuses = new List<ArenaBonus>();
    List<ArenaBonus> _deactiveBonuses = new List<ArenaBonus>();

    public List<ShopController.Wear> selectedBonuses = new List<ShopController.Wear>();
    /// <summary>
    /// Every shop wear flagged isBonus, filled in OnEnable; ReInit reads it, so OnEnable must have
    /// run first.
    /// </summary>
    List<ShopController.Wear> _bonuses;

    /// <summary>
    /// Which category the list shows, flipped by ChangeType.
    /// </summary>
    bool _isLegendary = false;
    /// <summary>
    /// Static count of worn bonuses, reset in OnEnable and adjusted by ArenaBonus.Click.
    /// </summary>
    public static int selected_count = 0;

    public static ArenaAnotherBonuses instance;
    // Use this for initialization
    void Awake()
    {
        // Only the first instance becomes the static reference that ArenaBonus calls into.
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnEnable()
    { 
        selectedBonuses.Clear();

        for (int i = 0; i < shop.GC.bonuses.Count; i++)
        {
            selectedBonuses.Add(shop.wears.Find(o => (o.id == shop.GC.bonuses[i])));
        }
        _bonuses = shop.wears.FindAll(o => (o.isBonus));

        // On first enable the pool is empty, so the rows already placed under content are
        // collected; later enables keep the pool refilled by OnDisable.
        if (_deactiveBonuses.Count < content.childCount)
        {
            _deactiveBonuses.Clear();
            for (int i = 0; i < content.childCount; i++)
            {
                _deactiveBonuses.Add(content.GetChild(i).GetComponent<ArenaBonus>());
            }
        }

        List<ShopController.Wear> b = _bonuses.FindAll(o => (o.isLegendary == _isLegendary));
        // Example: 7 bonuses of the shown type and 5 pooled rows give dif 2, so two new rows are
        // instantiated.
        int dif = b.Count - _deactiveBonuses.Count;
        if (dif > 0)
        {
            AddRows(dif);
        }

        ArenaBonus tempLB;
        for (int i = 0; i < b.Count; i++)
        {
            // Takes the last pooled row for each bonus, so the pool shrinks by one per bonus
            // shown.
            tempLB = _deactiveBonuses[_deactiveBonuses.Count - 1];
            tempLB.Init(b[i]);
            _deactiveBonuses.Remove(tempLB);
            _activeBonuses.Add(tempLB);
        }
        // Sorting by id and then setting sibling indexes makes the screen order follow ids, e.g.
        // ids 5, 2, 9 are laid out as 2, 5, 9.
        _activeBonuses = _activeBonuses.OrderBy(o => o.bonus.id).ToList();

        for (int i = 0; i < _activeBonuses.Count; i++)
        {
            _activeBonuses[i].transform.SetSiblingIndex(i);
            _activeBonuses[i].gameObject.SetActive(true);
        }

        Refresh();

        // Counts worn bonuses of both types, not just the shown one.
        selected_count = _bonuses.FindAll(o => o.isWearing).Count;
    }

    public void ReInit()
    {
        // Returns every shown row to the pool before rebuilding for the current _isLegendary
        // value.
        for (int i = 0; i < _activeBonuses.Count; i++)
        {
            _activeBonuses[i].gameObject.SetActive(false);
            _deactiveBonuses.Add(_activeBonuses[i]);
        }
        _activeBonuses.Clear();

        List<ShopController.Wear> b = _bonuses.FindAll(o => (o.isLegendary == _isLegendary));
        // A zero or negative difference makes the AddRows loop run no times.
        AddRows(b.Count - _deactiveBonuses.Count);
        ArenaBonus tempLB;
        for (int i = 0; i < b.Count; i++)
        {
            tempLB = _deactiveBonuses[_deactiveBonuses.Count - 1];
            tempLB.Init(b[i]);
            _deactiveBonuses.Remove(tempLB);
            _activeBonuses.Add(tempLB);
        }
        _activeBonuses = _activeBonuses.OrderBy(o => o.bonus.id).ToList();

        for (int i = 0; i < _activeBonuses.Count; i++)
        {
            _activeBonuses[i].transform.SetSiblingIndex(i);
            _activeBonuses[i].gameObject.SetActive(true);
        }

        Refresh();
    }

    void AddRows(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(bonusPrefab, content);
            // Resets the scale after parenting under content.
            go.transform.localScale = Vector3.one;
            _deactiveBonuses.Add(go.GetComponent<ArenaBonus>());
        }
    }

    public void ChangeType()
    {
        _isLegendary = !_isLegendary;
        ReInit();
    }

    void OnDisable()
    {
        for (int i = 0; i < _activeBonuses.Count; i++)
        {
            _activeBonuses[i].gameObject.SetActive(false);
            _deactiveBonuses.Add(_activeBonuses[i]);
        }
        _activeBonuses.Clear();
    }

    public bool TryAddBonus(ShopController.Wear wear)
    {
        // Choosing a bonus that is already selected deselects it, so a second click toggles it
        // off.
        if (selectedBonuses.Exists(o => (o.id == wear.id)))
        {
            selectedBonuses.Remove(wear);
            Refresh();
            return true;
        }

        // A legendary bonus needs at least one legendary slot; otherwise nothing changes and false
        // is returned.
        if (wear.isLegendary && shop.legendaryCount < 1)
        {
            return false;
        }
        else
        {
            selectedBonuses.Add(wear);
        }

        // If this type now exceeds its limit, the earliest selected bonus of that type is dropped.
        // Example: specificCount 3 with ordinary ids 4, 6, 8 selected; adding 9 removes 4.
        if (selectedBonuses.FindAll(o => (o.isLegendary == wear.isLegendary)).Count > (wear.isLegendary?shop.legendaryCount:shop.specificCount))
        {
            selectedBonuses.Remove(selectedBonuses.Find(o => (o.isLegendary == wear.isLegendary)));
        }
        // The total is also capped at specificCount by dropping the oldest entry.
        if (selectedBonuses.Count > shop.specificCount)
        {
            selectedBonuses.RemoveAt(0);
        }

        for (int i = 0; i < _activeBonuses.Count; i++)
        {
            _activeBonuses[i].selectedObj.SetActive(false);
        }
        Refresh();
        return true;
    }

    public void Refresh()
    {
        // Only selections of the shown type get a mark, since rows of the other type are inactive.
        List<ShopController.Wear> temp = selectedBonuses.FindAll(o => (o.isLegendary == _isLegendary));
        for (int j = 0; j < _activeBonuses.Count; j++)
        {
            _activeBonuses[j].selectedObj.SetActive(false);
        }
        for (int i = 0; i < temp.Count; i++)
        {
            _activeBonuses.Find(o => o.bonus.id == temp[i].id).selectedObj.SetActive(true);
        }
        string s = string.Empty;
        for (int i = 0; i < selectedBonuses.Count; i++)
        {
            // The saved string is each id followed by a comma, e.g. "4,6,9,".
            s += selectedBonuses[i].id + ",";
        }
        PlayerPrefs.SetString("bonuses", s);
    }
    

    public void ConfirmSet()
    {
        string ids = string.Empty;
        // Ordering by !isLegendary puts legendary bonuses first because false sorts before true;
        // OrderBy is stable, so order within each group is kept.
        selectedBonuses = selectedBonuses.OrderBy(o => !o.isLegendary).ToList();
        for (int i = 0; i < selectedBonuses.Count; i++)
        {
            ids += selectedBonuses[i].id+",";
        }
        // Sends the ids with no callback.
        shop.Send("/wearedBonuses?token=" + PlayerPrefs.GetString("token")+"&itemsId="+ids, null);
    }

}

/*
 * Keeps a shop entry's price, bonus flag, unlock requirements and UI references, and on Awake maps
 * slot numbers 0 to 6 to outfit images so a slot number can pick its image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {

    int _count;
    /// <summary>
    /// Each write also refreshes the itemCount text, so itemCount must be assigned first.
    /// </summary>
    public int count { get { return _count; } set { _count = value; itemCount.text = _count.ToString(); } }

    public Image itemIcon;
    public Text itemCount;

    public bool isBonus;

    public float price;

    public Image hat;
    public Image head;
    public Image collar;
    public Image shoe;
    public Image mask;
    public Image hair;
    public Image foot;
    public GameObject bonusPlace;
    public Image bonus;

    public Image bought;
    public Text label;
    public Text weared;
    public GameObject labelObject;

    public int required_rank;
    public List<int> required_items;

    public Dictionary<int,Image> slots = new Dictionary<int, Image>();

    void Awake()
    {
        // Foot and bonusPlace get no slot number.
        slots.Add(0, hair);
        slots.Add(1, hat);
        slots.Add(2, head);
        slots.Add(3, mask);
        slots.Add(4, collar);
        slots.Add(5, shoe);
        slots.Add(6, bonus);
    }



}

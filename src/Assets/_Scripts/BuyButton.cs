// The project's own class: a shop item's button; holds the ids of the item (or the
// costume's parts) it shows. Its Button's onClick calls ShopController.SetItemToButton with it.
using System.Collections.Generic;
using UnityEngine;

public class BuyButton : MonoBehaviour
{
    /// <summary>
    /// Starts empty rather than null; it holds one id, or several for a costume.
    /// </summary>
    public List<int> choosedItems = new List<int>();
}

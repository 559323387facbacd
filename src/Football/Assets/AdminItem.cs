/*
 * Holds one editable item row and hands itself to adminUI.AddItemToSendList whenever ValueChange
 * is invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdminItem : MonoBehaviour
{
    public InputField itemName;
    public InputField price;
    public Text id;
    public AdminAppUiController adminUI;

    public void ValueChange()
    {
        adminUI.AddItemToSendList(this);
    }
    
}

/*
 * Hooks SubmitName to this object's InputField onEndEdit. When an edit ends, the typed text
 * becomes gmCtrl.playerName and loginEntered is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_inputLogin : MonoBehaviour
{
    public scr_gameController gmCtrl;
    // Use this for initialization
    void Start()
    {
        InputField loginInput = gameObject.GetComponent<InputField>();
        gmCtrl = GameObject.Find("GameController").GetComponent<scr_gameController>();

        /*добавляем обработчик события ввода текса в поле*/
        InputField.SubmitEvent se = new InputField.SubmitEvent();
        se.AddListener(SubmitName);
        // Assigning a new event replaces any onEndEdit listeners set in the Inspector.
        loginInput.onEndEdit = se;
    }
    void SubmitName(string arg0)
    {
            gmCtrl.playerName = arg0;
            gmCtrl.loginEntered = true;
            Debug.Log("Login: " + arg0);
    }
    public void openKeyBoard()
    {
            TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
    }
}

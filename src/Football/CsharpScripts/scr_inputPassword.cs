/*
 * Works like the login field. When an edit ends, the text goes into gmCtrl.password and
 * passwordEntered is set, and the log records only that a password was entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_inputPassword : MonoBehaviour
{
    public scr_gameController gmCtrl;
    // Use this for initialization
    void Start()
    {
        InputField passInput = gameObject.GetComponent<InputField>();
        // The scene needs an object named GameController that carries scr_gameController, or Start
        // fails here.
        gmCtrl = GameObject.Find("GameController").GetComponent<scr_gameController>();

        /*добавляем обработчик события ввода текса в поле*/
        InputField.SubmitEvent se = new InputField.SubmitEvent();
        se.AddListener(SubmitName);
        passInput.onEndEdit = se;
    }
    void SubmitName(string arg0)
    {
        gmCtrl.password = arg0;
        gmCtrl.passwordEntered = true;
        Debug.Log("password entered");
    }
    public void openKeyBoard()
    {
        TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
    }
}

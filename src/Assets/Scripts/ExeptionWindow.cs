/*
 * Registers Show as UIController.callError on Start; Show resets the Animator, sets the message
 * text, then fires the "Show" trigger.
 */
using UnityEngine;
using UnityEngine.UI;
public class ExeptionWindow : MonoBehaviour
{
    public Text exeptionText;

    void Start()
    {
        UIController.callError = Show;
    }
    public void Show(string text)
    {
        GetComponent<Animator>().Rebind();
        exeptionText.text = text;
        GetComponent<Animator>().SetTrigger("Show"); 
    }
}

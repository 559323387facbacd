/*
 * Makes a group of buttons act like a radio set: clicking one disables that button and re-enables
 * every button in its buttons list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ToggleButtons : MonoBehaviour {
    /// <summary>
    /// Cached in Awake from the Button component that RequireComponent guarantees.
    /// </summary>
    private Button button;

    public List<ToggleButtons> buttons = new List<ToggleButtons>();
    // Use this for initialization
    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void Click()
    {
        button.interactable = false;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetActiveButton();
        }
    }

    public void SetActiveButton()
    {
        button.interactable = true;
    }
}

// The project's own class: the Game scene's control panel; holds the bonus buttons
// the player's weared bonuses fill, and the "edit layout" switch (buttonSettings) under which ControlSettings drags buttons.
using System.Collections.Generic;
using UnityEngine;

public class ControlButtons : MonoBehaviour
{
    public static ControlButtons instance;
    /// <summary>
    /// Static, so the edit mode survives a reload of the panel until it is reset.
    /// </summary>
    public static bool buttonSettings;
    public List<Bonus1> bonusButtons = new List<Bonus1>();

    void Awake()
    {
        // The last ControlButtons to wake replaces instance.
        instance = this;
    }
}

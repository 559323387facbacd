// The project's own class: the fortune wheel's widgets that UIController spins and
// fills (spin buttons, sectors, prize window).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FortuneWheel : MonoBehaviour
{
    public Button free;
    public Button donate;
    /// <summary>
    /// MenuShop adds them in sector order, so index i holds sector i+1.
    /// </summary>
    public List<GameObject> sectors = new List<GameObject>();
    public GameObject prizeWindow;
    public Text prizeLabel;
    public Image prizeImage;
}

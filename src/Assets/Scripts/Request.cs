/*
 * Holds accept and reject Button references for other code to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class Request : MonoBehaviour
{
    public Button accept;
    public Button reject;
}

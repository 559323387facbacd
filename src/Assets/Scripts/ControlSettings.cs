/*
 * Lets a UI element be dragged sideways while the static ControlButtons.buttonSettings flag is
 * set, and switches off its EventTrigger, or else its Button, from press to release so a drag does
 * not also fire the control.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class ControlSettings : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    bool isDragged;
    public float startPos = 0;
    public void ResetPosition()
    {
        // Only x returns to startPos; y is kept as it is.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(startPos, GetComponent<RectTransform>().anchoredPosition.y);
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (ControlButtons.buttonSettings)
        {
            // Horizontal delta is scaled by 800/Screen.width: on a 1600-pixel-wide screen a
            // 10-pixel drag moves it 5 units, and vertical motion is ignored.
            GetComponent<RectTransform>().anchoredPosition += new Vector2(eventData.delta.x / (Screen.width / 800f), 0);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (ControlButtons.buttonSettings)
        {
            Debug.Log(GetComponent<RectTransform>().anchoredPosition);
            if (GetComponent<EventTrigger>())
            {
                GetComponent<EventTrigger>().enabled = false;
            }
            else
            {
                GetComponent<Button>().interactable = false;
            }
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (ControlButtons.buttonSettings)
        {
            if (GetComponent<EventTrigger>())
            {
                GetComponent<EventTrigger>().enabled = true;
            }
            else
            {
                GetComponent<Button>().interactable = true;
            }
        }
    }
}

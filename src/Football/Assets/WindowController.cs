/*
 * Tracks the open UI windows as a stack in `openedWindows`, with the most recently opened window
 * last. Opening a window that is already in the list acts as navigating back to it: every window
 * opened after it is hidden and dropped. `CLoseLastWindow` pops the top window and re-shows the
 * one beneath it. Windows that carry a `Window` component get its `OpenWindow` called when they
 * are opened or revealed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowController : MonoBehaviour
{
    public List<GameObject> openedWindows = new List<GameObject>();

    public void OpenWindow(GameObject window)
    {
        window.SetActive(true);
        if (window.GetComponent<Window>())
            window.GetComponent<Window>().OpenWindow();
        if (openedWindows.Find(wnd => wnd == window) == null)
            openedWindows.Add(window);
        else
        {
            
            // Example: with [A, B, C], `OpenWindow(B)` runs x = 2 while x > 1, which hides and
            // removes C and leaves [A, B]. B's index does not change during the loop, because only
            // later entries are removed.
            for (int x = openedWindows.Count - 1; x > openedWindows.FindIndex(wnd => wnd == window); x--)
            {
                openedWindows[x].SetActive(false);
                openedWindows.Remove(openedWindows[x]);
            }
        }
    }

    public void OpenWindowWithCloseLast(GameObject window)
    {
        
        CloseAllOpenedWindows();
        OpenWindow(window);
    }

    /// <summary>
    /// No duplicate check is made, so the same window can be pushed twice. The child is shown but
    /// not tracked.
    /// </summary>
    public void OpenWindowWithChild(GameObject window, GameObject child)
    {
        window.SetActive(true);
        openedWindows.Add(window);
        child.SetActive(true);
    }

    public void CloseWindow(GameObject window)
    {
        if (window.GetComponent<Window>())
            window.GetComponent<Window>().OpenWindow();
        window.SetActive(false);
        openedWindows.Remove(window);
    }

    public void CloseAllOpenedWindows()
    {
        foreach (GameObject wnd in openedWindows)
        {
            wnd.SetActive(false);
        }
        openedWindows.Clear();
    }

    /// <summary>
    /// Example: with [A, B], B is hidden, A is re-activated, B is removed, and then A's
    /// `Window.OpenWindow` runs.
    /// </summary>
    public void CLoseLastWindow()
    {
        if (openedWindows.Count == 0) return;
        openedWindows[openedWindows.Count - 1].SetActive(false);
        if (openedWindows.Count > 1)
            openedWindows[openedWindows.Count - 2].SetActive(true);
        openedWindows.Remove(openedWindows[openedWindows.Count - 1]);
        if (openedWindows.Count > 0)
            if (openedWindows[openedWindows.Count - 1].GetComponent<Window>())
                openedWindows[openedWindows.Count - 1].GetComponent<Window>().OpenWindow();
    }

    /// <summary>
    /// Only direct children that are in `openedWindows` are hidden, not deeper descendants. The
    /// window itself is hidden even if it was never tracked.
    /// </summary>
    public void CloseWindowAndChilds(GameObject window)
    {
        for (int x = 0; x < window.transform.childCount; x++)
        {
            if(openedWindows.Find(wnd => wnd == window.transform.GetChild(x).gameObject)!= null)
            {
                window.transform.GetChild(x).gameObject.SetActive(false);
                openedWindows.Remove(window.transform.GetChild(x).gameObject);
            }
        }
        window.SetActive(false);
        openedWindows.Remove(window);
        
    }

}

/*
 * Switches a screen by activating every object in visibleObjects and deactivating every object in
 * HiddenObjects when OpenWindow is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class Window : MonoBehaviour
{
  public List<GameObject> visibleObjects;
  public List<GameObject> HiddenObjects;

  public void OpenWindow()
  {
    foreach (GameObject visObj in visibleObjects)
    {
      if (visObj.activeInHierarchy == false)
        visObj.SetActive(true);
    }
    foreach (GameObject hiddenObj in HiddenObjects)
    {
      if (hiddenObj.activeInHierarchy == true)
        hiddenObj.SetActive(false);
    }
  }


}

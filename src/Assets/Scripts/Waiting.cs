/*
 * Controls a waiting panel: activating it starts a 15-second timer that shows the warning object,
 * deactivating it cancels that timer, and ReloadApp returns to the Menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Waiting : MonoBehaviour
{
    public GameObject warning;

    public void SetActive(bool active)
    {
        // The object is activated first because Unity will not start a coroutine on an inactive
        // object.
        gameObject.SetActive(active);
        if (active)
        {
            StartCoroutine(AnswerWait());
        }
        else
        {
            StopAllCoroutines();
        }
    }

    public void ShowWarnig(bool active)
    {
        warning.SetActive(active);
    }

    private IEnumerator AnswerWait()
    {
        yield return new WaitForSeconds(15);
        warning.SetActive(true);
    }

    public void ReloadApp()
    {
        SceneManager.LoadScene("Menu");
    }
}

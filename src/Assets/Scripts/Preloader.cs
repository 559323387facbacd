/*
 * Starts loading the Menu scene in the background but holds back its activation until LocManager
 * reports that localization is parsed. After a parse error the scene is never activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour {

    AsyncOperation async;

	// Use this for initialization
	void Start () {
        async = SceneManager.LoadSceneAsync("Menu");
        async.allowSceneActivation = false;
        StartCoroutine(ParceWait());       
	}

    IEnumerator ParceWait()
    {
        Debug.Log("Загрузка файлов игры");
        LocManager.Init();
        // Checked once per frame; the loop ends when parsing finishes or the error flag is set.
        while (!LocManager.isLocParced)
        {
            if (LocManager.isErrorParce)
            {
                break;
            }
          
                yield return null;        
        }
        if (!LocManager.isErrorParce)
        {
            async.allowSceneActivation = true;
        }
        else
        {
            Debug.Log("Ошибка, локализация не загружена");
        }
        yield return null;
    }
}

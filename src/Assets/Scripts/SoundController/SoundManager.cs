/*
 * Keeps one persistent SoundManager and the SoundControllers registered with it, so other code can
 * find a controller by name, by track name or by a 1-based id, and can set the volume of all of
 * them.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    private float _volume;

    public List<SoundController> listOfControllers = new List<SoundController>();

    public void SetVolumeForAllControllers(Slider slider)
    {
        foreach (SoundController controller in listOfControllers)
        {
            controller.SetVolume(slider.value);
        }
    }

    public void SetVolumeForAllControllers()
    {
        _volume = PlayerPrefs.GetFloat("Volume", 1);
        foreach (SoundController controller in listOfControllers)
        {
            controller.SetVolume(_volume);
        }
    }

    public SoundController GetSoundController(string name)
    {
        return listOfControllers.Find(sc => sc.controllerName == name);
    }
    public SoundController GetSoundControllerByTrackName(string trackName)
    {
        return listOfControllers.Find(sc => sc.playlist.Exists(tr => tr.clipName == trackName));
    }

    /// <summary>
    /// The id is 1-based: id 1 returns listOfControllers[0], and 0 or anything past Count throws.
    /// </summary>
    public SoundController GetSoundController(uint id)
    {
        if (id > 0 && id <= listOfControllers.Count)
        {
            return listOfControllers[(int)(id - 1)];
        }
        else
        {
            throw new SoundController.SoundControllerException("Wrong id");
        }
    }

    public bool Exists(SoundController controller)
    {
        return listOfControllers.Exists(cntrl => cntrl == controller);
    }

    public void Awake()
    {
        // The first instance becomes the singleton and survives scene loads; any later copy
        // destroys its own GameObject.
        if (instance == null) { instance = this; }
        else if (instance != this) { Destroy(gameObject); return; }
        DontDestroyOnLoad(gameObject);
    }

    public void AddController(SoundController controller)
    {
        // Unity's == treats destroyed controllers as null, so entries from unloaded scenes are
        // removed, with i-- so the shifted element is still checked.
        for(int i = 0; i < listOfControllers.Count; i++)
        {
            if(listOfControllers[i] == null)
            {
                listOfControllers.Remove(listOfControllers[i]);
                i--;
            }
        }
        listOfControllers.Add(controller);
        // Applies the value last read from PlayerPrefs by the parameterless
        // SetVolumeForAllControllers; the Slider overload does not update it.
        controller.SetVolume(_volume);
    }


}

/*
 * Keeps one scene-surviving instance that takes its wear list from the shop; any later copy
 * destroys itself before reading the shop.
 */
using System.Collections.Generic;
using UnityEngine;

public class WearStock : MonoBehaviour {
    public ShopController shop;
    public List<ShopController.Wear> wears;

    public static WearStock instance;
	// Use this for initialization
	void Awake () {
		if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        wears = shop.wears;
        DontDestroyOnLoad(gameObject);
	}
}

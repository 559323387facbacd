/*
 * Sends a GET to url plus the message in a coroutine. When the response body is not empty, it
 * overwrites the passed object's fields from JSON.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	public string url;
	public static NetworkManager instance;

	private void Awake()
	{
		// Only the first instance becomes the shared one. Later copies stay alive but are not
		// stored.
		if (instance == null)
			instance = this;
	}

	public void SendRequest<T>(string message, ref T data)
	{
		string urlForCoroutine = url + message;
		
		// Returns before the response arrives, so the object is filled in a later frame.
		StartCoroutine(Send<T>(urlForCoroutine, data));
	}

	IEnumerator Send<T>(string urlForSend, T data)
	{
		//sending
		WWW www = new WWW(urlForSend);

		Debug.Log("Sending request: " + urlForSend);
		
		yield return www; 

		while (!www.isDone)
		{
			yield return null; 
		}

		Debug.Log(www.text);

		if (!string.IsNullOrEmpty(www.text))
		{
			try
			{
				JsonUtility.FromJsonOverwrite(www.text, data); // fills the caller's object: a coroutine cannot set its ref variable
			}
			catch (System.Exception e)
			{
				// Parse failures are only logged, leaving the object partly or wholly unchanged.
				Debug.Log(e.Message + " " + e.StackTrace);
			}
		}
	}
}

/*
 * Drives a match request dialog by switching between the waiting and rejected texts and putting a
 * player's name into the request and rejection messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestWindow : MonoBehaviour
{

	public Text answerWaitText;
	public Text requestRejectedText;
	public Text requestText;

	public void SetActiveWindow(bool wait)
	{
		answerWaitText.gameObject.SetActive(wait);
		// The two texts never show together: true shows the waiting text, false shows the
		// rejection.
		requestRejectedText.gameObject.SetActive(!wait);
	}

	public void SetRejectText(string name)
	{
		requestRejectedText.text = "Игрок "+name+" отклонил матч";
	}

	public void SetRequestText(string name)
	{
		requestText.text = "Игрок "+name+" хочет сыграть с вами матч, хотите сыграть?";
	}
}

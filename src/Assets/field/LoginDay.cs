/*
 * Marks a login-reward day tile by swapping its background: backs[1] when active, backs[0] when
 * inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginDay : MonoBehaviour
{
	public Image dayBack;
	public Sprite[] backs;

	public void SetDayDeactive()
	{
		dayBack.sprite = backs[0];
	}

	public void SetDayActive()
	{
		dayBack.sprite = backs[1];
	}
}

/*
 * Fills a news item's icon, title and body. The type is 1-based, so type 1 uses typeSprites[0].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class News : MonoBehaviour
{
	public List<Sprite> typeSprites;
	public Image newsType;
	public Text newsTitle;
	public Text newsText;

	public void SetNewsInfo(int type, string title, string text)
	{
		newsType.sprite = typeSprites[type - 1];
		newsTitle.text = title;
		newsText.text = text;
	}
}

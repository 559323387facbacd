/*
 * Holds the Text fields that show a player's position, nickname and scores.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTop : MonoBehaviour
{
	public Text position;
	public Text nickname;
	public Text scores;
}

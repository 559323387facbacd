// The project's own class: one message line of the chat (text, author, rank,
// add-friend and info buttons), plus the phrases and names the offline chat filler picks from.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatMessage : MonoBehaviour
{
    public UIController UIC;
    public Text messageText;
    public Text nickname;
    public Text rank;
    public Button addFriend;
    public GameObject infoButton;
    /// <summary>
    /// Both start empty, so the filler never meets a null list.
    /// </summary>
    public List<string> phrases = new List<string>();
    public List<string> names = new List<string>();
}

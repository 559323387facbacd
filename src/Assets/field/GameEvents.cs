/*
 * Listens for the Bolt GameReadyEvent, logs it to the Bolt console, then loads the Game scene.
 */
using Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEvents : GlobalEventListener
{
    public override void OnEvent(GameReadyEvent evnt)
    {
        BoltConsole.Write("LoadingScene");
        SceneManager.LoadScene("Game");
    }
}

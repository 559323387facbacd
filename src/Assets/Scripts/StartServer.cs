/*
 * Starts a Bolt server on UDP port 27000 and loads the Game scene once startup completes.
 */
using Bolt;
using UdpKit;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartServer : GlobalEventListener
{
    // Use this for initialization
    void Start()
    {
        BoltLauncher.StartServer(27000);
    }

    public override void BoltStartDone()
    {
        SceneManager.LoadScene("Game");
    }
}

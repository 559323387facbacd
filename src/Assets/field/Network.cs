/*
 * Starts a Bolt client for matchmaking and connects it to the server, carrying player data in a
 * PlayerProtocolToken. StartClient or StartFriendlyMatch fills the token from PlayerPrefs and
 * shows the wait screen. BoltStartBegin then registers the token class, and BoltStartDone attaches
 * GameEvents and connects. A failed connection or a disconnect hides the wait screen and shows a
 * warning.
 */
using Bolt;
using UdpKit;
using UnityEngine;
using UnityEngine.UI;

public class Network : GlobalEventListener
{
	public GameObject gameEvents;
	public GameObject waitScreen;

	public static Network instance;

	PlayerProtocolToken gameToken;

	public Text warningText;

	private void Start()
	{
		gameToken = new PlayerProtocolToken();
	}

	public void SearchOpponent()
	{
		waitScreen.SetActive(true);
	}

	public override void ConnectFailed(UdpEndPoint endpoint, IProtocolToken token)
	{
		BoltLauncher.Shutdown();
		warningText.text = "Проблемы с интернет-соединением, пожалуйста, проверьте соединение и перезагрузите приложение";
		GetComponent<UIController>().WarningScreen.SetActive(true);
		waitScreen.SetActive(false);
	}

	public override void BoltStartBegin()
	{
		// The token class must be registered before the token is sent in Connect.
		BoltNetwork.RegisterTokenClass<PlayerProtocolToken>();
	}

	public void Disconnect()
	{
		BoltLauncher.Shutdown();
		waitScreen.SetActive(false);
	}

	public override void Disconnected(BoltConnection connection)
	{
		warningText.text = "Сервер на техническом обслуживании, попробуйте подключиться позже";
		GetComponent<UIController>().WarningScreen.SetActive(true);
		waitScreen.SetActive(false);
	}

	public void StartClient()
	{
		Debug.Log(gameToken.playerName + " " + gameToken.gameToken);
		gameToken.wears = PlayerPrefs.GetString("wears");
		gameToken.bonuses = PlayerPrefs.GetString("bonuses");
		gameToken.playerName = PlayerPrefs.GetString("name");

		SearchOpponent();

		BoltLauncher.StartClient();
	}

	public void StartFriendlyMatch(string token)
	{
		gameToken.gameToken = token;
		StartClient();
	}

	public override void BoltStartDone()
	{

		gameEvents.AddComponent<GameEvents>();
		
		// Resolves the host of SingInManager.url, takes the first address returned and connects to
		// it on port 27000.
		BoltNetwork.Connect(UdpEndPoint.Parse(System.Net.Dns.GetHostAddresses(new System.Uri(SingInManager.url).Host)[0] + ":27000"), gameToken);		

	}
}

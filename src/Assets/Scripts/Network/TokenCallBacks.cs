/*
 * Registers the player token type when Bolt starts and screens incoming connections. A request is
 * accepted only if it carries a PlayerProtocolToken, and its fields are copied into a
 * LocalPlayerToken.
 */
using Bolt;
using UdpKit;
using UnityEngine;

/// <summary>
/// Bolt creates this global listener by itself, so no scene object is needed.
/// </summary>
[BoltGlobalBehaviour]
public class TokenCallBacks : GlobalEventListener
{
    public override void BoltStartBegin()
    {
        // If registration throws, the error is caught and only logged, so startup goes on.
        try
        {
            BoltNetwork.RegisterTokenClass<PlayerProtocolToken>();
        }
        catch
        {
            BoltConsole.Write("Token already registered");
        }
    }

    public override void ConnectRequest(UdpEndPoint endpoint, IProtocolToken token)
    {
        var playerToken = token as PlayerProtocolToken;
        // A request with no token, or a token of another type, is refused.
        if (playerToken == null)
        {
            BoltNetwork.Refuse(endpoint);
            return;
        }
        Debug.Log(playerToken.gameToken);
        var localToken = new LocalPlayerToken(playerToken);
        BoltNetwork.Accept(endpoint, localToken as IProtocolToken);
    }

    /// <summary>
    /// Holds a field-by-field copy of the client's PlayerProtocolToken.
    /// </summary>
    public class LocalPlayerToken
    {
        public string gameToken;
        public string playerName;
        public string wears;
        public string bonuses;
        public int version;
        public string lang;

        public LocalPlayerToken(PlayerProtocolToken token)
        {
            gameToken = token.gameToken;
            playerName = token.playerName;
            wears = token.wears;
            bonuses = token.bonuses;
            version = token.version;
            lang = token.lang;
        }
    }
}

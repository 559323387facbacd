using Bolt;
using UdpKit;
using UnityEngine;

[BoltGlobalBehaviour]
public class TokenCallBacks : GlobalEventListener
{
    public override void BoltStartBegin()
    {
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
        var _LocalPlayerToken = token as PlayerProtocolToken;
        if (_LocalPlayerToken == null)
        {
            BoltNetwork.Refuse(endpoint);
            return;
        }
        Debug.Log(_LocalPlayerToken.gameToken);
        var _toStart = new LocalPlayerToken(_LocalPlayerToken);
        BoltNetwork.Accept(endpoint, _toStart as IProtocolToken);
    }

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

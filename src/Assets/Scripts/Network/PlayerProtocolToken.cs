/*
 * Carries a player's game token, name, wears, bonuses, version and system language in Bolt
 * connection packets. Both constructors take version from UIController.version and lang from the
 * system language. The parameterless one sets the token to "0" and the other strings to empty.
 */
using Bolt;
using UdpKit;
using UnityEngine;

public class PlayerProtocolToken : IProtocolToken
{
    public string gameToken;
    public string playerName;
    public string wears;
    public string bonuses;
    public int version;
    public string lang;
    public PlayerProtocolToken(string nick, string wears, string bonuses, string token = "0")
    {
        gameToken = token;
        playerName = nick;
        this.wears = wears;
        this.bonuses = bonuses;
        version = UIController.version;
        lang = Application.systemLanguage.ToString();
    }

    public PlayerProtocolToken()
    {
        gameToken = "0";
        playerName = string.Empty;
        wears = string.Empty;
        bonuses = string.Empty;
        version = UIController.version;
        lang = Application.systemLanguage.ToString();
    }

    public void Write(UdpPacket packet)
    {
        // Read must take the fields back in exactly this order and type, or each field after the
        // first mismatch is misread.
        packet.WriteString(gameToken);
        packet.WriteString(playerName);
        packet.WriteString(wears);
        packet.WriteString(bonuses);
        packet.WriteInt(version);
        packet.WriteString(lang);
    }

    public void Read(UdpPacket packet)
    {
        gameToken = packet.ReadString();
        playerName = packet.ReadString();
        wears = packet.ReadString();
        bonuses = packet.ReadString();
        version = packet.ReadInt();
        lang = packet.ReadString();
    }
}

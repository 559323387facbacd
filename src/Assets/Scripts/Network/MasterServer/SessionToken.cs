/*
 * Carries one integer session identifier as a Bolt protocol token, written to and read from a UDP
 * packet as a single int.
 */
using Bolt;
using UdpKit;

public class SessionToken : IProtocolToken
{
    public int sessionID;

    public SessionToken(int sessionID)
    {
        this.sessionID = sessionID;
    }

    public SessionToken()
    {
        this.sessionID = 0;
    }

    public void Write(UdpPacket packet)
    {
        packet.WriteInt(sessionID);
    }

    /// <summary>
    /// Reads back the single int that Write puts in the packet, so the two methods must stay in
    /// step.
    /// </summary>
    public void Read(UdpPacket packet)
    {
        sessionID = packet.ReadInt();
    }
}

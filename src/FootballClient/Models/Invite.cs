// FootballClient: the project's own matchmaking client library — the invite and player models.
namespace FootballClient.Models
{
    public class Player
    {
        public string Token; // the player's name

        public Player(string token)
        {
            Token = token;
        }
    }

    public class Invite
    {
        public string Token; // the invite's id
        public Player Sender;
        public Player Receiver;
    }
}

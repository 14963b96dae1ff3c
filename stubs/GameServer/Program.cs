// Stand-in for the game's servers (owned by part 05b; the match server of part 04 lives in MatchServer.cs).
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}

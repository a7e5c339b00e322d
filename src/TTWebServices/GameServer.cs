namespace TTWebServices
{
    /// <summary>
    /// The game server's address, such as "http://127.0.0.1:8080", set by whoever starts the game.
    /// </summary>
    public static class GameServer
    {
        public static string Url;
    }
}

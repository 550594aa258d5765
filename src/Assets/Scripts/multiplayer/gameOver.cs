namespace Assets.Scripts.multiplayer
{
    /// <summary>
    /// One player's card on the result page: who, how the race ended for them (type) and how far
    /// they got.
    /// </summary>
    public class gameOver
    {
        public int playerId;
        public string playerName;
        public string avatar;
        public int distance;
        public int type;
    }
}

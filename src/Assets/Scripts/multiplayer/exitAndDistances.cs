using System.Collections.Generic;

namespace Assets.Scripts.multiplayer
{
    /// <summary>
    /// The room server's ExitedPlayer event: the player who left, whether their car blew up, and
    /// the distances of the players still racing.
    /// </summary>
    public class exitAndDistances
    {
        public exitedPlayerClass playerData;
        public bool blowUP;
        public List<int> deployedPlayer = new List<int>();
        public List<string> IDs = new List<string>();
        public List<int> distances = new List<int>();
    }
}

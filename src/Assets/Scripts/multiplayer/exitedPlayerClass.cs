using System.Collections.Generic;

namespace Assets.Scripts.multiplayer
{
    /// <summary>
    /// A player who left the race: who, how it ended (type), how far they got, and the room's
    /// players after them.
    /// </summary>
    public class exitedPlayerClass
    {
        public string id;
        public string name;
        public int type;
        public int distance;
        public string avatar;
        public List<player> players = new List<player>();
    }
}

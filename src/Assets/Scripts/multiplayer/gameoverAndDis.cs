using System.Collections.Generic;

namespace Assets.Scripts.multiplayer
{
    /// <summary>
    /// What a player who lost sends the room: their card, whether the car blew up, and the
    /// distances of every player by id.
    /// </summary>
    public class gameoverAndDis
    {
        public gameOver gm;
        public bool blowUP;
        public List<string> iDs = new List<string>();
        public List<int> distances = new List<int>();
    }
}

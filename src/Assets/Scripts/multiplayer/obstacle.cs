using System.Collections.Generic;

namespace Assets.Scripts.multiplayer
{
    /// <summary>
    /// The room server's chunk wave: when, over which range, and which chunk prefabs.
    /// </summary>
    public class obstacle
    {
        public float time;
        public int rang;
        public List<int> prefabIndex = new List<int>();
    }
}

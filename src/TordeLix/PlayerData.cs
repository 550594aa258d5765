using Newtonsoft.Json;

namespace TordeLix
{
    /// <summary>
    /// The game's cloud save.
    /// </summary>
    public class PlayerData
    {
        [JsonProperty("GV")]
        public string GameVersion;
    }
}

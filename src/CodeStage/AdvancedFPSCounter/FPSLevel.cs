namespace CodeStage.AdvancedFPSCounter
{
    /// <summary>
    /// Represents different FPS detection states.
    /// </summary>
    public enum FPSLevel : byte
    {
        /// <summary>
        /// FPS values are higher than Warning threshold.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// FPS values are lower than Warning threshold.
        /// </summary>
        Warning = 1,

        /// <summary>
        /// FPS values are lower than Critical threshold.
        /// </summary>
        Critical = 2
    }
}

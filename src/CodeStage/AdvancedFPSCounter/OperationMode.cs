namespace CodeStage.AdvancedFPSCounter
{
    /// <summary>
    /// Represents AFPSCounter initial operation mode.
    /// </summary>
    public enum OperationMode : byte
    {
        /// <summary>
        /// Shows nothing and does nothing to avoid any performance overhead.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Shows nothing but keep detecting FPS changes in the background (f.e. to count average FPS).
        /// </summary>
        Background = 1,

        /// <summary>
        /// Operates in normal mode and shows any FPS information.
        /// </summary>
        Normal = 2
    }
}

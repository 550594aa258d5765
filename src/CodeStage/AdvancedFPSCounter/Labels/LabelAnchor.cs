namespace CodeStage.AdvancedFPSCounter.Labels
{
    /// <summary>
    /// Represents possible label anchors.
    /// </summary>
    public enum LabelAnchor : byte
    {
        /// <summary>
        /// Anchors to the upper left corner.
        /// </summary>
        UpperLeft = 0,

        /// <summary>
        /// Anchors to the upper right corner.
        /// </summary>
        UpperRight = 1,

        /// <summary>
        /// Anchors to the lower left corner.
        /// </summary>
        LowerLeft = 2,

        /// <summary>
        /// Anchors to the lower right corner.
        /// </summary>
        LowerRight = 3,

        /// <summary>
        /// Anchors to the upper center.
        /// </summary>
        UpperCenter = 4,

        /// <summary>
        ///  Anchors to the lower center.
        /// </summary>
        LowerCenter = 5
    }
}
